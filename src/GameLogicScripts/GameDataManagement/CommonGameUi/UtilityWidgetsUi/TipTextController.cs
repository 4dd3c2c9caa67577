/*
 * Shows a random localized tip on each enable. The int Random.Range excludes 11, so keys run from
 * tip_text_0 to tip_text_10.
 */
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UtilityWidgetsUi
{
	public class TipTextController : MonoBehaviour
	{
		public UILabel TipText;
		const int TipsCount = 11;
	
		void OnEnable()
		{
			TipText.text = Localization.Get("tip_text_" + UnityEngine.Random.Range(0, TipsCount));
		}
	}
}
