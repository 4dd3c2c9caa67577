/*
 * Callbacks for a long tap: its start with the duration, its cancellation, and its completion with
 * a GameObject.
 */
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts.LongTap
{
    public interface ICanUiLongTap
    {
        void OnLongTapStart(float longTapDuration );
        void OnLongTapCanceled();
        void OnLongTap(GameObject go);
    }
}
