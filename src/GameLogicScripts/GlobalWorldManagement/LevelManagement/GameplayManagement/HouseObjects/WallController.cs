/*
 * Ties a wall object to its InteractiveSurface and forwards initialization, parent-room assignment
 * and save/restore to it. The save model is created on the first GetSaveModel if none was
 * restored, and its surface part is refreshed on every call.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects {
    public class WallController : MonoBehaviour {
		[SerializeField] private InteractiveSurface _interactiveSurface;
		public string UniqueId;

		public InteractiveSurface InteractiveSurface {
			get { return _interactiveSurface; }
		}

		private WallSaveModel _saveModel;
		
		
		public RoomController ParentRoom {
			get; private set;
		}

		public void Initialize() {
			InteractiveSurface.Initialize();
		}

		/// <summary>
		/// Keeps the loaded model, so later saves reuse it and its id.
		/// </summary>
		public void RestoreFromSaveModel(WallSaveModel saveModel) {
			_saveModel = saveModel;
			InteractiveSurface.RestoreFromSaveModel(_saveModel.InteractiveSurfaceSaveModel);
		}

		public WallSaveModel GetSaveModel() {
			if (_saveModel == null) {
				_saveModel = new WallSaveModel();
				_saveModel.UniqueId = UniqueId;
			}

			_saveModel.InteractiveSurfaceSaveModel = InteractiveSurface.GetSaveModel();

			return _saveModel;
		}
	        
		public void SetParentRoom(RoomController parent) {
			ParentRoom = parent;
			_interactiveSurface.SetParentRoom(parent);
		}

		/// <summary>
		/// Unity calls this when the component is added or reset in the editor; it finds or adds a
		/// surface and marks it as a wall.
		/// </summary>
		private void Reset() {
			_interactiveSurface = GetComponent<InteractiveSurface>();
			if (InteractiveSurface == null) {
				_interactiveSurface = gameObject.AddComponent<InteractiveSurface>();
			}

			_interactiveSurface.BuildingPart = BuildingPart.Wall;
		}
	} 
}
