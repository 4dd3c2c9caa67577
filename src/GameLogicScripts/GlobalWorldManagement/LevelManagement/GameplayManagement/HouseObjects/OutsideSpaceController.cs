/*
 * Scatters garbage prefabs over an outdoor area, keeps a list of live garbage, and saves or
 * restores that list under UniqueId. GenerateDirt places new pieces by raycasting down through
 * Bounds, and RestoreFromSaveModel rebuilds saved ones. Both add to the same list, which
 * GetSaveModel turns into save models. Initialize or RestoreFromSaveModel subscribes to house
 * events so that destroyed garbage is dropped from the list; ManualDestory unsubscribes.
 */
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.SurfacePlacingItems;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects
{
	public class OutsideSpaceController : MonoBehaviour, ISubscriber
	{
		public string UniqueId;
		public Bounds Bounds;
		private OutsideSpaceSaveModel _saveModel;

		/// <summary>
		/// Pieces of garbage per square unit of the bounds' horizontal area at a coefficient of 1.
		/// </summary>
		private const float MaxGarbagePerSquare = 0.09f;

		private readonly List<GarbageInteractive> _allGarbages = new List<GarbageInteractive>();

		public void Initialize()
		{
			SubscribeToTopics();
		}

		public void RestoreFromSaveModel(OutsideSpaceSaveModel saveModel)
		{
			SubscribeToTopics();
			_saveModel = saveModel;

			foreach (var sModel in _saveModel.GarbageSaveModels)
			{
				CreateGarbage(sModel);
			}
		}

		public OutsideSpaceSaveModel GetSaveModel()
		{
			if (_saveModel == null)
			{
				_saveModel = new OutsideSpaceSaveModel();
				_saveModel.UniqueId = UniqueId;
			}

			// The list is rebuilt on each call, so the model reflects only the garbage still
			// tracked.
			_saveModel.GarbageSaveModels.Clear();
			for (int i = 0, max = _allGarbages.Count; i < max; i++)
			{
				_saveModel.GarbageSaveModels.Add(_allGarbages[i].GetSaveModel());
			}
			
			return _saveModel;
		}

		public void ManualDestory()
		{
			UnsubscribeFromTopics();
		}

		public void GenerateDirt(float garbageCoefficient)
		{
			if (garbageCoefficient <= 0)
				return;
			
			// Example: bounds of 10 by 10 give an area of 100, so a coefficient of 1 yields
			// floor(9) = 9 pieces; a coefficient of 0.05 yields floor(0.45) = 0, which is raised
			// to 1.
			var square = Bounds.size.x * Bounds.size.z;
			var quantity = Mathf.FloorToInt(square * MaxGarbagePerSquare * garbageCoefficient);
			quantity = Mathf.Max(1, quantity);
			
			// Rays start at the top face of the bounds, offset by the object's position, and reach
			// down the full bounds height.
			var zeroPos = transform.position + Bounds.center;
			var firstPos = zeroPos + new Vector3(0, Bounds.extents.y, 0);
			var maxRayDistance = Bounds.size.y;
			var r = new RaycastHit();
			
			for (int i = 0; i < quantity; i++)
			{
				// Each piece gets up to 10 random rays and is placed only if a ray hits an
				// OutsideSurfacePlacementZone. Otherwise it is skipped, so fewer than quantity
				// pieces can appear. r keeps the successful hit for the placement below.
				var tryQuantity = 10;

				while (tryQuantity > 0)
				{
					if (Physics.Raycast(new Ray(firstPos + new Vector3(Random.Range(-1f, 1f) * Bounds.extents.x, 0.0f, Random.Range(-1f, 1f) * Bounds.extents.z), Vector3.down), out r, maxRayDistance, -5, QueryTriggerInteraction.Ignore))
					{
						if (r.transform.GetComponent<OutsideSurfacePlacementZone>() != null)
						{
							break;
						}
					}

					--tryQuantity;
				}

				if (tryQuantity == 0)
					continue;

				var prefabName = GetPhysicsGarbagePrefabName();
				var garbage = AssetResourcesManager.InstantiateFromReferenceScaleSaving(prefabName, gameObject);
				garbage.transform.position = r.point;
				garbage.transform.up = r.normal;
				// Aligns the piece with the hit surface's normal, then spins it randomly about its
				// new up axis.
				garbage.transform.Rotate(Vector3.up, Random.Range(0, 360));
				
				var garbageInt = garbage.GetComponent<GarbageInteractive>();
				garbageInt.Initialize(prefabName, UniqueId);
				_allGarbages.Add(garbageInt);
			}
		}
		
		/// <summary>
		/// Uses the saved position and rotation directly, with no raycast.
		/// </summary>
		private void CreateGarbage(GarbageSaveModel saveModel)
		{
			var garbage = AssetResourcesManager.InstantiateFromReferenceScaleSaving(saveModel.PrefabName, gameObject);
			garbage.transform.position = saveModel.Position;
			garbage.transform.eulerAngles = saveModel.Rotation;
			
			var garbageInt = garbage.GetComponent<GarbageInteractive>();
			garbageInt.SetSaveModel(saveModel, UniqueId);
			_allGarbages.Add(garbageInt);
		}

		private string GetPhysicsGarbagePrefabName()
		{
			// Random.Range with ints excludes the upper bound, so the three cases are equally
			// likely and the cardboard box number is 1 or 2.
			int randomChoice = Random.Range(0, 3);
			string c;
			switch (randomChoice)
			{
				case 0:
					c = "GarbageBoxPizzaPrefab";
					break;
				case 1:
					c = $"GarbageCardboardBox{Random.Range(1, 3)}Prefab";
					break;
				case 2:
				default:
					c = "GarbageBagePrefab";
					break;
			}

			return c;
		}

		public void ReceiveMessage(BaseEventBusMessage baseMessage)
		{
			if (baseMessage.MessageType == Topic.HouseEvents)
			{
				if (baseMessage.MessageName == "DestroyGarbage")
				{
					// Garbage this area does not track is ignored.
					var garbage = (GarbageInteractive) baseMessage.CustomData;
					if (garbage != null && _allGarbages.Contains(garbage))
					{
						_allGarbages.Remove(garbage);
					}
				}
			}
		}

		private void SubscribeToTopics()
		{
			EventBus.Instance.Subscribe(Topic.HouseEvents, this);
		}

		private void UnsubscribeFromTopics()
		{
			EventBus.Instance.Unsubscribe(Topic.HouseEvents, this);
		}
	}

	public class OutsideSpaceSaveModel
	{
		public string UniqueId;
		public readonly BetterList<GarbageSaveModel> GarbageSaveModels = new BetterList<GarbageSaveModel>();

		public OutsideSpaceSaveModel(JSONObject data = null)
		{
			// A missing garbage_save_models field leaves the list empty.
			GarbageSaveModels.Clear();
			if (data != null)
			{
				UniqueId = MyJsonHelper.GetStringField(data, "unique_id", string.Empty);

				if (data.HasField("garbage_save_models"))
				{
					var list = data["garbage_save_models"].list;
					foreach (var sModel in list)
					{
						GarbageSaveModels.Add(new GarbageSaveModel(sModel));
					}
				}
			}
		}

		public JSONObject GetSerializedJson()
		{
			var json = new JSONObject();
			json.AddField("unique_id", UniqueId);
			
			var sCount = GarbageSaveModels.size;
			// An empty list writes no garbage_save_models field, which the constructor reads back
			// as an empty list.
			if (sCount > 0)
			{
				var sArray = new JSONObject(JSONObject.Type.ARRAY);
				for (int i = 0; i < sCount; i++)
				{
					sArray.Add(GarbageSaveModels[i].GetSerializedJson());
				}
				json.AddField("garbage_save_models", sArray);
			}
			return json;
		}
	}
}
