/*
 * Forwards every interaction member to the IBaseWorldInteractiveObject found on ReferenceObject in
 * Awake.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive
{
    using GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
    using UnityEngine;

    // Reference to interactive object, for inspector parenting of childs
    // Works like BaseWorldInteractiveObjectLink, but for named collider
    public class BaseWorldInteractiveReference : MonoBehaviour, IBaseWorldInteractiveObject
    {
        /// <summary>
        /// Looked up once in Awake; later changes are not picked up.
        /// </summary>
        public GameObject ReferenceObject;

        private IBaseWorldInteractiveObject _referenceObject;

        public int InteractiveType
        {
            get
            {
                return _referenceObject.InteractiveType;
            }
        }

        private void Awake()
        {
            // No null check here, so a missing component first shows up as a
            // NullReferenceException on the first forwarded call.
            _referenceObject = ReferenceObject.GetComponent<IBaseWorldInteractiveObject>();
        }

        public string GetHint(int interactionType)
        {
            return _referenceObject.GetHint(interactionType);
        }

        public void StartInteract(float coefficient = 1, int interactionType = 0, ItemBase data = null)
        {
            _referenceObject.StartInteract(coefficient, interactionType, data);
        }

        public void FinishInteract()
        {
            _referenceObject.FinishInteract();
        }

        public void CancelInteract()
        {
            _referenceObject.CancelInteract();
        }

        public float Interact(float deltaTime)
        {
            return _referenceObject.Interact(deltaTime);
        }
    }
}
