/*
 * Empty MonoBehaviour: it declares no fields, methods or behaviour.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects
{
    public class TestWindowsAndDoors : MonoBehaviour
    {
    }
}
