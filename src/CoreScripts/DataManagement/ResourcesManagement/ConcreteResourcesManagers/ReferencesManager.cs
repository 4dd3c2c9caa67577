/*
 * Reads every text file packed in the zip stored as the data_ref TextAsset into memory once, at
 * construction, and serves each one by a ReferencesNames key. The constructor maps keys to entry
 * file names before loading, then publishes itself as Instance. GetReference resolves a key to a
 * file name and the file name to its text.
 */
using System.Collections.Generic;
using Ionic.Zip;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using System.IO;
using UnityEngine;

namespace CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers
{
    public class ReferencesManager
    {
        /// <summary>
        /// Maps an entry file name to its full text. Names must equal the zip entry's FileName
        /// exactly, so an entry inside a folder carries the folder prefix and would not match the
        /// bare names registered below.
        /// </summary>
        private readonly Dictionary<string, string> _references = new Dictionary<string, string>();
        private readonly Dictionary<ReferencesNames, string> _referenceName = new Dictionary<ReferencesNames, string>();

        public static ReferencesManager Instance { get; private set; }

        public ReferencesManager()
        {
            _referenceName.Add(ReferencesNames.Paths, "Paths.json");
            _referenceName.Add(ReferencesNames.MoneyShop, "MoneyShop.json");
            _referenceName.Add(ReferencesNames.Items, "Items.json");
			_referenceName.Add(ReferencesNames.GameSettingsPresets, "GameSettingsPresets.json");
			_referenceName.Add(ReferencesNames.ScenesData, "ScenesData.json");
			_referenceName.Add(ReferencesNames.SpritesData, "SpritesData.json");
            _referenceName.Add(ReferencesNames.StartGameConfiguration, "StartGameConfiguration.json");
            _referenceName.Add(ReferencesNames.HousesData, "HousesData.json");
            _referenceName.Add(ReferencesNames.WorkQuestsData, "WorkQuestsData.json");
            _referenceName.Add(ReferencesNames.GameLocationsData, "GameLocationsData.json");
            _referenceName.Add(ReferencesNames.GameColorSchemes, "GameColorSchemes.json");

            LoadReferencesFromLocalTextAssets();
            // Set only after loading finishes, so Instance never points at an object with empty
            // tables; an exception during loading leaves Instance unchanged.
            Instance = this;
        }

        private void LoadReferencesFromLocalTextAssets()
        {
            using (ZipFile zip = ZipFile.Read(GetStream()))
            {
                foreach (ZipEntry e in zip)
                {
                    var memoryStream = new MemoryStream();
                    ZipHelper.Extract(e, memoryStream);
                    var reader = new StreamReader(memoryStream);
                    // Rewinds so ReadToEnd starts at the first byte, not wherever extraction left
                    // the position.
                    memoryStream.Position = 0;
                    _references[e.FileName] = reader.ReadToEnd();
                }
            }
        }

        /// <summary>
        /// A key without a registered file name throws from the dictionary indexer. A registered
        /// name that is absent from the zip logs an error and returns null, which callers such as
        /// the JSON parsers receive as it is.
        /// </summary>
        public string GetReference(ReferencesNames name)
        {
            var referenceName = _referenceName[name];
            if (_references.ContainsKey(referenceName))
                return _references[referenceName];            
            UnityEngine.Debug.LogError("Reference not found in loaded files: " + referenceName);
            return null;
        }

        Stream GetStream()
        {
            var textAsset = Resources.Load("data_ref") as TextAsset;
            return new MemoryStream(textAsset.bytes);
        }
    }
}
