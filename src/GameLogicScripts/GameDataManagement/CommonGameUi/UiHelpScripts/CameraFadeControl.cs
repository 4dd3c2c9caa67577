/*
 * Drives a fade quad and effects for a scripted airplane scene. Awake makes the quad opaque and
 * hides the engine fire. StartFadeIn clears the quad over 3.5 s and starts the engine sound;
 * StartFadeOut darkens it over 4 s and shows a full-screen caption. The engine-failure methods
 * swap the sounds and show the fire. Fades run as coroutines that change only the alpha of the
 * quad's material.
 */
using System.Collections;
using CoreScripts;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts
{
    public class CameraFadeControl : MonoBehaviour
    {
        public Renderer FadeQuadRenderer;
        public GameObject EngineFire;

        private GameManager _gameManager;

        private void Awake()
        {
            _gameManager = FindObjectOfType<GameManager>();
            // Renderer.material gives this renderer its own material instance, so the alpha change
            // does not touch other objects using the shared material.
            var mat = FadeQuadRenderer.material;
            mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, 1f);
            EngineFire.SetActive(false);
        }

        public void StartFadeIn()
        {
            StartCoroutine(ChangeAlpha(3.5f, 1f, 0f));
            _gameManager.SoundManager.PlayAtmoshere("airplane_engine_work", 0.5f, 1f, true);
        }

        public void StartFadeOut()
        {
            StartCoroutine(ChangeAlpha(4f, 0f, 1f));
            _gameManager.DisplayManager.ShowFullScreenText("OCEAN IS HOME", 3f, 4f, 2f);
        }

        IEnumerator ChangeAlpha(float time, float from, float to)
        {
            var mat = FadeQuadRenderer.material;
            var timeChange = 0f;
            while (timeChange < time)
            {
                // Alpha follows elapsed time linearly: 1.75 s into the 3.5 s fade-in, it is 0.5.
                mat.color = new Color(mat.color.r, mat.color.g, mat.color.b, Mathf.Lerp(from, to, timeChange / time));
                timeChange += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }

        public void StartEngineFailureSounds()
        {
            // The engine sound started by StartFadeIn is stopped before the crash sound plays.
            _gameManager.SoundManager.StopAtmosphere("airplane_engine_work", 0f);
            _gameManager.SoundManager.PlayAtmoshere("airplane_crash", 0f, 1f, false);
        }

        public void StartEngineFire()
        {
            EngineFire.SetActive(true);
        }

        public void StartNewGame()
        {

        }
    }
}
