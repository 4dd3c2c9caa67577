/*
 * Tags a GameObject with which PlayerPart it represents.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerViewComponents
{
    public class PlayerPartMarker : MonoBehaviour
    {
        public PlayerPart PlayerPart;
    }
}
