/*
 * Turns the prefab, material and sound path tables from the Paths reference into process-wide
 * lookups, then loads and instantiates assets from Unity Resources by short name. Initialize must
 * run first, because every other static method reads the static dictionaries it fills, and until
 * then each lookup misses. The instantiate variants share one sequence: look up the path, load the
 * prefab, clone it, optionally parent it, then set the transform in a variant-specific way. A name
 * missing from the table makes the Add and Instantiate methods return null, but makes the two Load
 * methods throw, because they index the dictionary directly.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using UnityEngine;

namespace CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers
{
    public class AssetResourcesManager : MonoBehaviour
    {
        /// <summary>
        /// Keyed by prefab short name, valued by a Resources-relative path; static, so every
        /// instance and caller shares one table.
        /// </summary>
        public static Dictionary<string, string> Paths = new Dictionary<string, string>();
        public static Dictionary<string, string> Materials = new Dictionary<string, string>();
        public static Dictionary<string, string> Sounds = new Dictionary<string, string>();

        /// <summary>
        /// Fills the three static tables from the JSON sections prefabs, materials and sounds. Keys
        /// are assigned, not added, so calling it again replaces matching entries and keeps the
        /// rest. A missing section makes the refDic indexer throw before the later sections are
        /// read.
        /// </summary>
        public void Initialize(ReferencesManager referencesManager)
        {            
            string dataRef = referencesManager.GetReference(ReferencesNames.Paths);
            var refDic = MyJsonHelper.ConvertToDictStringObject(new JSONObject(dataRef));
            Dictionary<string, JSONObject> prefabsDic = MyJsonHelper.ConvertToDictStringObject(refDic["prefabs"]);
            foreach (var item in prefabsDic)
                Paths[item.Key] = item.Value.str;
            Dictionary<string, JSONObject> materialsDic = MyJsonHelper.ConvertToDictStringObject(refDic["materials"]);
            foreach (var item in materialsDic)
                Materials[item.Key] = item.Value.str;
            Dictionary<string, JSONObject> soundsDic = MyJsonHelper.ConvertToDictStringObject(refDic["sounds"]);
            foreach (var item in soundsDic)
                Sounds[item.Key] = item.Value.str;
        }

        /// <summary>
        /// Unlike the Instantiate methods, this logs an error for an unknown name before returning
        /// null; the creation itself is done by AddChild.
        /// </summary>
        public static GameObject AddChildFromReference(GameObject parent, string prefabName)
        {
            if (Paths.ContainsKey(prefabName))
                return AddChild(parent, Paths[prefabName]);
            Debug.LogError(prefabName+" not exist in path");
            return null;
        }

        /// <summary>
        /// Parents first and then writes local position, scale and rotation, so the values are
        /// relative to the parent; with a null parent, local values equal world values.
        /// </summary>
        public static GameObject InstantiateFromReferenceLocal(string prefabName, GameObject parent, Vector3 localPosition, Vector3 localScale, Quaternion localRotation)
        {
            if (Paths.ContainsKey(prefabName))
            {
                GameObject originalPrefab = Resources.Load<GameObject>(Paths[prefabName]);
                if (originalPrefab == null)
                {
                    Debug.LogError(prefabName + " not exist");
                    return null;
                }
                var newPrefab = (GameObject)Instantiate(originalPrefab);
                Transform newTransform = newPrefab.transform;
                // Assigning Transform.parent keeps the world pose, so the local values written
                // next replace whatever the reparenting computed.
                if (parent != null)
                    newTransform.parent = parent.transform;
                newTransform.localPosition = localPosition;
                newTransform.localScale = localScale;
                newTransform.localRotation = localRotation;
                return newPrefab;
            }
            return null;
        }

        /// <summary>
        /// Same flow as InstantiateFromReferenceLocal, except position is written in world space
        /// after parenting while scale and rotation stay local. Example: with an unrotated,
        /// unit-scale parent at (10,0,0), a globalPosition of (12,0,0) gives a localPosition of
        /// (2,0,0).
        /// </summary>
        public static GameObject InstantiateFromReferenceGlobal(string prefabName, GameObject parent, Vector3 globalPosition, Vector3 localScale, Quaternion localRotation)
        {
            if (Paths.ContainsKey(prefabName))
            {
                GameObject originalPrefab = Resources.Load<GameObject>(Paths[prefabName]);
                if (originalPrefab == null)
                {
                    Debug.LogError(prefabName + " not exist");
                    return null;
                }
                var newPrefab = (GameObject)Instantiate(originalPrefab);
                Transform newTransform = newPrefab.transform;
                if (parent != null)
                    newTransform.parent = parent.transform;
                newTransform.position = globalPosition;
                newTransform.localScale = localScale;
                newTransform.localRotation = localRotation;
                return newPrefab;
            }
            return null;
        }

        /// <summary>
        /// Without a parent the clone keeps the prefab's own pose. With a parent and
        /// resetTransformData false, the reparent keeps the world pose, so local values are
        /// recomputed against the parent; true snaps the clone to the parent's origin with unit
        /// scale and no rotation.
        /// </summary>
        public static GameObject InstantiateFromReference(string prefabName, GameObject parent = null, bool resetTransformData = false)
        {
            if (Paths.ContainsKey(prefabName))
            {
                GameObject originalPrefab = Resources.Load<GameObject>(Paths[prefabName]);
                if (originalPrefab == null)
                {
                    Debug.LogError(prefabName + " not exist");
                    return null;
                }
                var newPrefab = (GameObject)Instantiate(originalPrefab);
                if (parent != null)
                {
                    Transform newTransform = newPrefab.transform;
                    newTransform.parent = parent.transform;
                    if (resetTransformData)
                    {
                        newTransform.localScale = Vector3.one;
                        newTransform.localPosition = Vector3.zero;
                        newTransform.localRotation = Quaternion.identity;
                    }
                }
                return newPrefab;
            }
            return null;
        }

        /// <summary>
        /// Snaps the clone to the parent's origin and rotation but keeps the prefab's own local
        /// scale, instead of the world-preserving scale the reparent would compute.
        /// </summary>
        public static GameObject InstantiateFromReferenceScaleSaving(string prefabName, GameObject parent = null)
        {
            if (Paths.ContainsKey(prefabName))
            {
                GameObject originalPrefab = Resources.Load<GameObject>(Paths[prefabName]);
                if (originalPrefab == null)
                {
                    Debug.LogError(prefabName + " not exist");
                    return null;
                }
                var newPrefab = (GameObject)Instantiate(originalPrefab);
                if (parent != null)
                {
                    Transform newTransform = newPrefab.transform;
                    // Read before reparenting: the clone is still unparented here, so this is the
                    // prefab's scale. After the parent assignment, localScale would be adjusted to
                    // hold the world scale.
                    var originalScale = newTransform.localScale;
                    newTransform.parent = parent.transform;
                    newTransform.localPosition = Vector3.zero;
                    newTransform.localRotation = Quaternion.identity;
                    newTransform.localScale = originalScale;
                }
                return newPrefab;
            }
            return null;
        }

        /// <summary>
        /// Like the scale-saving variant, but it also restores the prefab asset's local position,
        /// so an offset authored on the prefab root carries over under the new parent; rotation is
        /// still reset.
        /// </summary>
        public static GameObject InstantiateFromReferenceScaleAndPositionSaving(string prefabName, GameObject parent)
        {
            if (Paths.ContainsKey(prefabName))
            {
                GameObject originalPrefab = Resources.Load<GameObject>(Paths[prefabName]);
                if (originalPrefab == null)
                {
                    Debug.LogError(prefabName + " not exist");
                    return null;
                }
                var newPrefab = (GameObject)Instantiate(originalPrefab);
                if (parent != null)
                {
                    Transform newTransform = newPrefab.transform;
                    var originalScale = newTransform.localScale;
                    newTransform.parent = parent.transform;
                    newTransform.localPosition = originalPrefab.transform.localPosition;
                    newTransform.localRotation = Quaternion.identity;
                    newTransform.localScale = originalScale;
                }
                return newPrefab;
            }
            return null;
        }

        /// <summary>
        /// Keeps all three authored local values, position, rotation and scale, relative to the new
        /// parent.
        /// </summary>
        public static GameObject InstantiateFromReferenceTransformSaving(string prefabName, GameObject parent)
        {
            if (Paths.ContainsKey(prefabName))
            {
                GameObject originalPrefab = Resources.Load<GameObject>(Paths[prefabName]);
                if (originalPrefab == null)
                {
                    Debug.LogError(prefabName + " not exist");
                    return null;
                }
                var newPrefab = (GameObject)Instantiate(originalPrefab);
                if (parent != null)
                {
                    Transform newTransform = newPrefab.transform;
                    var originalScale = newTransform.localScale;
                    newTransform.parent = parent.transform;
                    newTransform.localPosition = originalPrefab.transform.localPosition;
                    newTransform.localRotation = originalPrefab.transform.localRotation;
                    newTransform.localScale = originalScale;
                }
                return newPrefab;
            }
            return null;
        }

        /// <summary>
        /// Indexes Paths directly, so an unknown name throws KeyNotFoundException instead of
        /// logging. A known name with no asset at its path logs and returns null. Returns the
        /// loaded asset itself, not a clone.
        /// </summary>
        public static GameObject LoadPrefabFromReference(string prefabName)
        {
			GameObject originalPrefab = Resources.Load<GameObject>(Paths[prefabName]);
			if (originalPrefab == null)
			{
				Debug.LogError(prefabName + " not exist");
				return null;
			}
			return originalPrefab;
		}

		/// <summary>
		/// Same contract for the Materials table: unknown names throw, and paths that fail to load
		/// log and return null.
		/// </summary>
		public static Material LoadMaterialFromReference(string materialName)
		{
			Material originalMaterial = Resources.Load<Material>(Materials[materialName]);
			if (originalMaterial == null)
			{
				Debug.LogError(materialName + " not exist");
				return null;
			}
			return originalMaterial;
		}

        /// <summary>
        /// Takes a full Resources path, not a short name; instantiation and parenting are handed to
        /// NGUITools.AddChild.
        /// </summary>
        private static GameObject AddChild(GameObject parent, string pathToPrefab)
        {
            GameObject originalPrefab = Resources.Load<GameObject>(pathToPrefab);
            if (originalPrefab == null)
            {
                Debug.LogError(pathToPrefab + " not exist");
                return null;
            }
            var newPrefab = NGUITools.AddChild(parent, originalPrefab);
            return newPrefab;
        }

        /// <summary>
        /// A null or empty name leaves Unity's default name. The local transform is reset after
        /// parenting, so the object sits at the parent's origin, or at the world origin when parent
        /// is null.
        /// </summary>
        public static GameObject CreateEmptyGameObject(string nameOfGameObject, Transform parent = null)
        {
            var newGo = new GameObject();
            if (!string.IsNullOrEmpty(nameOfGameObject))
                newGo.name = nameOfGameObject;
            Transform goTransform = newGo.transform;
            if (parent != null)
                goTransform.parent = parent;
            goTransform.localPosition = Vector3.zero;
            goTransform.localScale = Vector3.one;
            goTransform.localEulerAngles = Vector3.zero;
            return newGo;
        }
    }
}
