/*
 * Panel that shows one line of full-screen text. ShowText sets the text, fades it in, holds it,
 * fades it out, then destroys the panel. OnShow keeps the label hidden until ShowText is called.
 */
using System.Collections;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts
{
    public class FullScreenTextController : UiBasePanelView
    {
        public UILabel Text;

        protected override void OnShow()
        {
            Text.enabled = false;
        }

        public void ShowText(string text, float fadeInTime, float showTime, float fadeOutTime)
        {
            Text.text = text;
            Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, 0f);
            Text.enabled = true;
            // With 3, 4 and 2 seconds, the text is fully visible at 3 s, starts fading at 7 s, and
            // the panel is destroyed at 9 s.
            StartCoroutine(ShowAndHideText(text, fadeInTime, showTime, fadeOutTime));
        }

        IEnumerator ShowAndHideText(string text, float fadeInTime, float showTime, float fadeOutTime)
        {
            // Started, not awaited, so the wait below counts from the start of the fade-in.
            StartCoroutine(ChangeAlpha(fadeInTime, 0f, 1f));
            yield return new WaitForSeconds(fadeInTime + showTime);
            StartCoroutine(ChangeAlpha(fadeOutTime, 1f, 0f));
            yield return new WaitForSeconds(fadeOutTime);
            // The panel destroys itself at the end, so each panel shows its text once.
            ManualDestroy();
        }

        IEnumerator ChangeAlpha(float time, float from, float to)
        {
            var timeChange = 0f;
            while (timeChange < time)
            {
                Text.color = new Color(Text.color.r, Text.color.g, Text.color.b, Mathf.Lerp(from, to, timeChange / time));
                timeChange += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
        }

    }
}
