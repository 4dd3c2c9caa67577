/*
 * Base for world objects that carry both a location-relative pose (location, local position, local
 * rotation) and a global pose. Changing the local pose recomputes GlobalPosition through the
 * current location, so a location must be set, via SetCurrentPlace or the three-argument
 * UpdateLocalPosition, before the two-argument overload runs. ManualUpdate and ManualDestroy call
 * the overridable hooks first and then publish a matching event on the object's view broadcaster.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.ModelViewEvent;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalMapPlaceManagement;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities
{
    public class GlobalObjectController
    {
        protected GlobalWorldController _globalWorldController;
        protected GlobalEntityManager _globalEntitiesManager;

        public GlobalObjectController(GlobalWorldController globalWorldController)
        {
            _globalWorldController = globalWorldController;
            _globalEntitiesManager = _globalWorldController.EntityManager;
            ModelViewEventBroadcaster = new ModelViewEventBroadcaster();
        }

        public ModelViewEventBroadcaster ModelViewEventBroadcaster { get; private set; }
        public Vector3 GlobalPosition { get; protected set; }
        public Vector3 GlobalRotation { get; protected set; }

        public GameLocation CurrentLocation { get; protected set; }
        public Vector3 LocalPosition { get; protected set; }
        public Vector3 LocalRotation { get; protected set; }

        public void ManualDestroy()
        {
            OnManualDestroy();
            ModelViewEventBroadcaster.Publish("on_manual_destroy");
        }

        /// <summary>
        /// Writes the global pose with no link to the location; a later UpdateLocalPosition
        /// recomputes GlobalPosition but leaves GlobalRotation as set here.
        /// </summary>
        public void SetGlobalPosition(Vector3 globalPosition, Vector3 globalRotation)
        {
            GlobalPosition = globalPosition;
            GlobalRotation = globalRotation;
        }

        public void UpdateLocalPosition(Vector3 localPosition, Vector3 localRotation)
        {
            // Unity's Vector3 == is an approximate comparison, so very small moves return early
            // and GlobalPosition is not recomputed.
            if (LocalPosition == localPosition && LocalRotation == localRotation)
                return;

            LocalPosition = localPosition;
            // Only the rotation is normalized; the position is kept as given.
            LocalRotation = GameHelper.ConstrainRotationTo180Deg(localRotation);
            GlobalPosition = CurrentLocation.LocalToGlobalPosition(LocalPosition);
        }

        public void UpdateLocalPosition(GameLocation gameLocation, Vector3 localPosition, Vector3 localRotation)
        {
            // Set first, because the inner overload converts through CurrentLocation.
            CurrentLocation = gameLocation;
            UpdateLocalPosition(localPosition, localRotation);
            // A new location with the same local coordinates still moves the global position.
            GlobalPosition = CurrentLocation.LocalToGlobalPosition(LocalPosition);
        }

        public void SetCurrentPlace(GameLocation gameLocation)
        {
            // Changes only the location; both positions keep their old values until the next
            // UpdateLocalPosition.
            CurrentLocation = gameLocation;
        }
        
        public void ManualUpdate(float deltaTime)
        {
            OnManualUpdate(deltaTime);
            ModelViewEventBroadcaster.Publish("on_manual_update", deltaTime);
        }

        protected virtual void OnManualUpdate(float deltaTime)
        {
            
        }

        protected virtual void OnManualDestroy()
        {
        }

        public GlobalWorldController GetWorldController()
        {
            return _globalWorldController;
        }
    }
}
