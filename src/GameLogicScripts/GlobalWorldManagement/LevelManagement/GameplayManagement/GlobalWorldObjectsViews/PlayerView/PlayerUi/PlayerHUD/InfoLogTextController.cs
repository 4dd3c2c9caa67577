/*
 * Shows a line of log text with a short hop: the label rises and settles back over about half a
 * second, stays visible, then its widget fades out over about one second.
 */
using System.Collections;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerUi.PlayerHUD
{
    public class InfoLogTextController : MonoBehaviour {

        public UIWidget WidgetToFade;
        public UILabel TextLabel;

        public float TextShowTime;

        private bool _canInterrupt = true;

        public void ShowText(string textToShow)
        {
            // Text that arrives during the hop is dropped; once the hop ends, new text restarts
            // the whole sequence.
            if (_canInterrupt)
            {
                StopAllCoroutines();
                TextLabel.text = textToShow;

                StartCoroutine(ShowTextCoroutine());
            }
        }

        private IEnumerator ShowTextCoroutine()
        {
            _canInterrupt = false;
            WidgetToFade.alpha = 1.0f;

            Vector3 currPosition = Vector3.zero;
            TextLabel.transform.localPosition = currPosition;
            
            const float movementTime = 0.25f;
            var fadeTime = 0.0f;

            while (fadeTime < movementTime)
            {
                fadeTime += Time.deltaTime;
                // At 40 units per second over 0.25 seconds the label rises about 10 units, and the
                // second loop brings it back down at the same rate.
                currPosition.y = fadeTime * 40.0f;
                TextLabel.transform.localPosition = currPosition;

                yield return new WaitForEndOfFrame();
            }

            while (fadeTime > 0.0f)
            {
                fadeTime -= Time.deltaTime;
                currPosition.y = fadeTime * 40.0f;
                TextLabel.transform.localPosition = currPosition;

                yield return new WaitForEndOfFrame();
            }

            TextLabel.transform.localPosition = Vector3.zero;
            _canInterrupt = true;
            // With TextShowTime 4 this waits 2.5 seconds; adding the 0.5-second hop and the
            // 1-second fade, the text is on screen for about 4 seconds in all.
            yield return new WaitForSeconds(TextShowTime - 1.5f);

            fadeTime = 1.0f;
            while (fadeTime > 0.0f)
            {
                fadeTime -= Time.deltaTime;
                WidgetToFade.alpha = fadeTime;

                yield return new WaitForEndOfFrame();
            }
            WidgetToFade.alpha = 0.0f;
        }
    }
}
