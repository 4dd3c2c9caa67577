/*
 * Holds the ordered points a car drives along, from first to last.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.EnvironmentManagement.Cars
{
	public class CarPath : MonoBehaviour
	{
		public Transform[] Points;
	}
}
