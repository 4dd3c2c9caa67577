/*
 * Shows a text and fades it out linearly over a given time. A new text restarts the fade, and
 * Disable hides the text at once.
 */
using System.Collections;
using UnityEngine;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement.ShopUi
{
    public class UiFadeOutLabel : MonoBehaviour
    {
        #region Fields

        [SerializeField] private UILabel _textLabel;

        private Coroutine _fadeCoroutine;

        #endregion

        public void SetText(string textToShow, float secondsToFade)
        {
            // Coroutines cannot start on an inactive object, so the call is ignored and the label
            // keeps its old text.
            if (!gameObject.activeInHierarchy) return;
            
            // Stops the running fade so two fades never drive the same alpha.
            if(_fadeCoroutine != null)
                StopCoroutine(_fadeCoroutine);
            
            _textLabel.text = textToShow;
            _textLabel.alpha = 1f;
            _fadeCoroutine = StartCoroutine(FadeTextCoroutine(secondsToFade));
        }

        private IEnumerator FadeTextCoroutine(float secondsToFade)
        {
            // With 2 s to fade, after 0.5 s alpha is 1.5 / 2 = 0.75. Zero or negative time skips
            // the loop and leaves alpha at 1.
            float remainingFadeTime = secondsToFade;
            while (remainingFadeTime > 0)
            {
                remainingFadeTime -= Time.deltaTime;
                yield return new WaitForEndOfFrame();
                _textLabel.alpha = remainingFadeTime / secondsToFade;
            }
            _fadeCoroutine = null;
        }

        public void Disable()
        {
            if(_fadeCoroutine != null)
                StopCoroutine(_fadeCoroutine);
            
            _textLabel.alpha = 0f;
        }
    }
}
