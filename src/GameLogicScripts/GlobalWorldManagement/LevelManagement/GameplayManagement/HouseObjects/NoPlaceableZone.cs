/*
 * On start, moves its game object to layer 11 with NGUITools.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.HouseObjects
{
	public class NoPlaceableZone : MonoBehaviour
	{
		private void Start()
		{
			NGUITools.SetLayer(gameObject, 11);
		}
	}
}
