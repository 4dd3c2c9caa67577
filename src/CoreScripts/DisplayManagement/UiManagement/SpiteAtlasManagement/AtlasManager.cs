/*
 * Loads the sprite catalogue and the atlas prefabs when constructed. InitSpritesData reads the
 * sprites-data reference as JSON into the static AtlasNames list and SpritesData map. LoadAtlases
 * then loads each listed prefab and indexes its UIAtlas component, and GetAtlasByName reads from
 * that index.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.SpiteAtlasManagement
{
    public class AtlasManager
    {
        /// <summary>
        /// Static, so every instance shares it, and each construction replaces the whole list with
        /// the one read from JSON.
        /// </summary>
        public static List<string> AtlasNames = new List<string>();
        /// <summary>
        /// Shared by all instances and never cleared here: a later construction overwrites entries
        /// with the same key and keeps the rest.
        /// </summary>
        public static Dictionary<string, SpriteData> SpritesData = new Dictionary<string, SpriteData>();

        /// <summary>
        /// Keyed by the atlas object's own name, not by the reference string it was loaded from, so
        /// GetAtlasByName needs that name. A prefab without a UIAtlas is skipped with no log.
        /// </summary>
        private Dictionary<string, UIAtlas> _atlasDictionary = new Dictionary<string, UIAtlas>();

        public AtlasManager()
        {
            InitSpritesData();
            // Must follow InitSpritesData, which fills the AtlasNames list this step walks.
            LoadAtlases();
        }

        private void InitSpritesData()
        {
            JSONObject json = new JSONObject(ReferencesManager.Instance.GetReference(ReferencesNames.SpritesData));

            AtlasNames = MyJsonHelper.GetListStringField(json["atlases_data"], "atlases");
            var spriteDataJson = MyJsonHelper.ConvertToDictStringObject(json, "spritesData");
            foreach (KeyValuePair<string,JSONObject> keyValuePair in spriteDataJson)
            {
                SpritesData[keyValuePair.Key] = new SpriteData(keyValuePair.Value);
            }
        }

        private void LoadAtlases()
        {
            foreach (string atlasReference in AtlasNames)
            {
                GameObject atlasGameObj = AssetResourcesManager.LoadPrefabFromReference(atlasReference);
                if (atlasGameObj != null)
                {
                    UIAtlas atlas = atlasGameObj.GetComponent<UIAtlas>();
                    if (atlas != null) _atlasDictionary[atlas.name] = atlas;
                }
                else Debug.LogError("Atlas " + atlasReference + "can't load");
            }
        } 

        public UIAtlas GetAtlasByName(string atlasName)
        {
            if (_atlasDictionary.ContainsKey(atlasName))
            {
                return _atlasDictionary[atlasName];
            }
            
            Debug.LogError("Atlas " + atlasName + " not found");
            return null;
        }
    }
}
