using System.IO;
using UnityEngine;

namespace CoreScripts.DataManagement.SaveLoadManagement
{
    /// <summary>
    /// Reads and writes keyed save files, one plain file per key under the persistent data path.
    /// The secret each caller passes is not applied: the files are plain text.
    /// </summary>
    public class FileReadWriteSaveHelper
    {
        /// <summary>
        /// The helper created last; the data manager creates it at start.
        /// </summary>
        public static FileReadWriteSaveHelper Instance { get; private set; }

        public FileReadWriteSaveHelper()
        {
            Instance = this;
        }

        /// <summary>
        /// Null when nothing was saved under the key.
        /// </summary>
        public string ReadSync(string key, string secret)
        {
            string path = GetPath(key);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }

        /// <summary>
        /// The file is written before this returns, so a later read sees the data.
        /// </summary>
        public void StartSaveJob(string key, string data, string secret)
        {
            string path = GetPath(key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, data);
        }

        /// <summary>
        /// Save jobs finish within StartSaveJob, so no work is ever pending for a key.
        /// </summary>
        public void CancelAsyncWork(string key)
        {
        }

        private static string GetPath(string key)
        {
            return Path.Combine(Application.persistentDataPath, "keyed", key + ".txt");
        }
    }
}
