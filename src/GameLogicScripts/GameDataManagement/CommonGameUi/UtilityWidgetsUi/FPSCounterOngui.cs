/*
 * Draws frame time and frame rate in the top-left corner with IMGUI, with text height at 2% of
 * screen height.
 */
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UtilityWidgetsUi
{
	public class FPSCounterOngui : MonoBehaviour
	{
		private float _deltaTime = 0.0f;

		void Update()
		{
			// Moving average: each frame moves 10% toward the latest unscaled frame time, so
			// Time.timeScale does not affect it.
			_deltaTime += (Time.unscaledDeltaTime - _deltaTime) * 0.1f;
		}

		void OnGUI()
		{
			int w = Screen.width, h = Screen.height;
			GUIStyle style = new GUIStyle();

			Rect rect = new Rect(0, 0, w, h * 2 / 100);
			style.alignment = TextAnchor.UpperLeft;
			style.fontSize = h * 2 / 100;
			style.normal.textColor = new Color(1.0f, 1.0f, 1.0f, 1);
			float msec = _deltaTime * 1000.0f;
			float fps = 1.0f / _deltaTime;
			string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps);
			GUI.Label(rect, text, style);
		}
	}
}
