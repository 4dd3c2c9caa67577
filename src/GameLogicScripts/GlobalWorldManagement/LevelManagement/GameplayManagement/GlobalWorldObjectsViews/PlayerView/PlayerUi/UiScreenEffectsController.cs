/*
 * Plays a damage flash: it fades a widget's alpha in over a quarter second, holds it, then fades
 * it out over one second. A new flash restarts the effect only outside the fade-in.
 */
using System.Collections;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi
{
    public class UiScreenEffectsController : MonoBehaviour
    {
        #region Public Fields
        public UIWidget WidgetToFade;
        public float WidgetShowTime;
        #endregion Public Fields

        private const float MAX_ALPHA = 0.5f;
        private bool _canInterrupt = true;

        public void ShowDamageEffect()
        {
            if(_canInterrupt)
            {
                StopAllCoroutines();
                StartCoroutine(ShowEffectCoroutine());
            }
        }

        private IEnumerator ShowEffectCoroutine()
        {
            _canInterrupt = false;

            WidgetToFade.alpha = 1f;

            float fadeTime = 0f;

            while (fadeTime < 0.25f)
            {
                fadeTime += Time.deltaTime;

                // Reaches MAX_ALPHA at fadeTime 0.25. A last long frame can go slightly past it,
                // for example fadeTime 0.27 gives alpha 0.54.
                WidgetToFade.alpha = fadeTime * 4f * MAX_ALPHA;

                yield return new WaitForEndOfFrame();
            }

            _canInterrupt = true;

            // For example, WidgetShowTime 2 holds for 1.5 s. During this hold and the fade-out, a
            // new ShowDamageEffect restarts the effect from the start.
            yield return new WaitForSeconds(WidgetShowTime - 0.5f);

            fadeTime = 1f;

            while (fadeTime > 0f)
            {
                fadeTime -= Time.deltaTime;

                WidgetToFade.alpha = fadeTime * MAX_ALPHA;

                yield return new WaitForEndOfFrame();
            }

            WidgetToFade.alpha = 0f;

            yield break;
        }
    }
}
