/*
 * MonoBehaviour exposing two Inspector-assigned ParticleSystem fields and an Emit method that
 * takes an emit-type string.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents
{
	public class WeaponInteractionPoint : MonoBehaviour
	{
		public ParticleSystem BloodFxParticleGen;
		public ParticleSystem SawdustFxParticleGen;

		public void Emit(string emitType)
		{
		}
	}
}
