/*
 * Holds a player's value in one skill and raises it by experience, capped by its template.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerSkills
{
	public class PlayerSkill
	{
		public PlayerSkillTemplate SkillTemplate;
		public float Value;

		public PlayerSkill(PlayerSkillTemplate template, float value = 0)
		{
			SkillTemplate = template;
			Value = value;
		}

		/// <summary>
		/// The cap is the template's MaxSkillPoints if above zero, else 100: with max 0, value 95
		/// plus 10 experience gives 100. Negative experience lowers the value with no floor.
		/// </summary>
		public void AddExperience(float exp)
		{
			Value += exp;
			if (SkillTemplate.MaxSkillPoints > 0)
			{
				Value = Mathf.Min(Value, SkillTemplate.MaxSkillPoints);
			}
			else
			{
				Value = Mathf.Min(Value, 100);
			}
		}
	}
}
