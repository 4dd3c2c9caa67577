using System.Collections.Generic;
using System.IO;

namespace CoreScripts.DataManagement.SaveLoadManagement.SaveSystem
{
    /// <summary>
    /// Saves the components of game locations, one file per location. A component saves to and
    /// reads from the location that was current when it was added, so the save made while leaving
    /// a location still lands in that location's file.
    /// </summary>
    public class SceneComponentSaver
    {
        private const string FilePrefix = "location_";

        private readonly string _folder;
        private readonly Dictionary<ISavingGameLocationComponent, string> _components = new Dictionary<ISavingGameLocationComponent, string>();
        private readonly Dictionary<string, ComponentsSaveFile> _files = new Dictionary<string, ComponentsSaveFile>();

        public SceneComponentSaver(string folder)
        {
            _folder = folder;
        }

        /// <summary>
        /// Name of the game location the player is in; set by whoever changes the current location,
        /// before the location's components are added.
        /// </summary>
        public string GameLocationName { get; set; }

        public void AddComponentToSaveList(ISavingGameLocationComponent component)
        {
            _components[component] = GameLocationName;
        }

        public void RemoveComponentFromSaveList(ISavingGameLocationComponent component)
        {
            _components.Remove(component);
        }

        /// <summary>
        /// The data last saved under the component's name in its location, or null when none was.
        /// </summary>
        public string GetGameLocationComponent(ISavingGameLocationComponent component)
        {
            if (!_components.TryGetValue(component, out string locationName))
            {
                locationName = GameLocationName;
            }
            return GetFile(locationName).Get(component.GetComponentName());
        }

        /// <summary>
        /// Stores the data of each dirty component and clears its flag; only the files of locations
        /// with a dirty component are rewritten.
        /// </summary>
        public void Save()
        {
            var changedFiles = new HashSet<ComponentsSaveFile>();
            foreach (KeyValuePair<ISavingGameLocationComponent, string> pair in _components)
            {
                if (pair.Key.IsDirty())
                {
                    ComponentsSaveFile file = GetFile(pair.Value);
                    file.Set(pair.Key.GetComponentName(), pair.Key.GetSaveData());
                    pair.Key.SetDirty(false);
                    changedFiles.Add(file);
                }
            }

            foreach (ComponentsSaveFile file in changedFiles)
            {
                file.Write();
            }
        }

        /// <summary>
        /// Drops everything saved for one location, e.g. a sold house.
        /// </summary>
        public void ClearGameLocation(string locationName)
        {
            GetFile(locationName).Delete();
        }

        public void ClearAll()
        {
            if (Directory.Exists(_folder))
            {
                foreach (string path in Directory.GetFiles(_folder, FilePrefix + "*.json"))
                {
                    File.Delete(path);
                }
            }
            _files.Clear();
        }

        private ComponentsSaveFile GetFile(string locationName)
        {
            if (!_files.TryGetValue(locationName, out ComponentsSaveFile file))
            {
                _files[locationName] = file = new ComponentsSaveFile(Path.Combine(_folder, FilePrefix + locationName + ".json"));
            }
            return file;
        }
    }
}
