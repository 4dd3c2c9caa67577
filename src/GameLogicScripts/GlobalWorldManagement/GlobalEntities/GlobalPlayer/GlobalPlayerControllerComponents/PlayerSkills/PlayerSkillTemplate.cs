/*
 * Reads one skill's name, localized-name key, icon and point cap from a JSON object.
 */
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions;
using CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles;
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerSkills
{
	public class PlayerSkillTemplate
	{
		public string Name;
		public string LocalizedName;
		public string Icon;
		public int MaxSkillPoints;

		public PlayerSkillTemplate(JSONObject json)
		{
			Name = json.GetStringField("name");
			LocalizedName = json.GetStringField("localized_name");
			Icon = json.GetStringField("icon");
			// A cap of zero or below makes PlayerSkill.AddExperience fall back to a cap of 100.
			MaxSkillPoints = json.GetIntField("max_points");
		}
	}
}
