/*
 * Toggles a serialized Light on each Use, starting switched off; without an assigned Light it logs
 * an error and disables this component in Start.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.CommonInteractiveObjects.ConcreteInteractiveObjects
{
    /// <summary>
    /// Источник света.
    /// </summary>
    public class LightSource : MonoBehaviour, ICommonInteractiveObject
    {
        [SerializeField] private Light _light;

        private void Start()
        {
            if (_light == null)
            {
                Debug.LogError("Can't find Light on " + name);
                enabled = false;
                return;
            }

            // Start forces the light off whatever state it had in the scene.
            _light.enabled = false;
        }

        public void Use()
        {
            _light.enabled = !_light.enabled;
        }
    }
}
