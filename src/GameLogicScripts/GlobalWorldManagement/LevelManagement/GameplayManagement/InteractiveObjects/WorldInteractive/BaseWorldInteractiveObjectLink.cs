/*
 * Lets extra colliders on other objects stand in for one interactive object. Awake finds the
 * IBaseWorldInteractiveObject on LinkedInteractiveObject, and every interface member forwards to
 * it unchanged. If none is found, an error is logged, and each later call dereferences null and
 * throws.
 */
namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive
{
    using GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
    using UnityEngine;

    // link to the BaseWorldInteractiveObject object, for multi colliders interactive objects
    public class BaseWorldInteractiveObjectLink : MonoBehaviour, IBaseWorldInteractiveObject
    {
        /// <summary>
        /// Resolved once in Awake, so reassigning this field afterwards has no effect.
        /// </summary>
        public GameObject LinkedInteractiveObject;

        private IBaseWorldInteractiveObject _linkedInteractiveObject;

        /// <summary>
        /// Reports the linked object's type, so interaction code treats this collider exactly as
        /// the target.
        /// </summary>
        public int InteractiveType
        {
            get
            {
                return _linkedInteractiveObject.InteractiveType;
            }
        }

        private void Awake()
        {
            _linkedInteractiveObject = LinkedInteractiveObject.GetComponent<IBaseWorldInteractiveObject>();

            if (_linkedInteractiveObject == null)
            {
                // The object name in the message is the link's own, which locates the
                // misconfigured collider.
                Debug.LogError($"Can't find IBaseWorldInteractiveObject on {gameObject.name}");
            }
        }

        public string GetHint(int interactionType)
        {
            return _linkedInteractiveObject.GetHint(interactionType);
        }

        public void StartInteract(float coefficient = 1, int interactionType = 0, ItemBase data = null)
        {
            _linkedInteractiveObject.StartInteract(coefficient, interactionType, data);
        }

        public void FinishInteract()
        {
            _linkedInteractiveObject.FinishInteract();
        }

        public void CancelInteract()
        {
            _linkedInteractiveObject.CancelInteract();
        }

        public float Interact(float deltaTime)
        {
            return _linkedInteractiveObject.Interact(deltaTime);
        }
    }
}
