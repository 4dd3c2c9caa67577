/*
 * A button that steps through a list of states on each click and shows each state's icon and
 * label. ButtonStateData carries one state's sprite name, label text and a float payload.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi
{
    public struct ButtonStateData
    {
        [SerializeField] public string SpriteName;
        [SerializeField] public string LabelText;

        [SerializeField] public float Data;

        public ButtonStateData(string spriteName, string labelText, float data)
        {
            SpriteName = spriteName;
            LabelText = labelText;
            Data = data;
        }
    }

    public class StateButtonController : UiButtonController
    {
        public int CurrentState { get; private set; }

        public List<ButtonStateData> StatesList { get; private set; }

        public ButtonStateData GetCurrentStateData()
        {
            return StatesList[CurrentState];
        }

        /// <summary>
        /// Must be called before Initialize, because OnInitialize applies CurrentState, which
        /// indexes this list.
        /// </summary>
        public void SetStates(List<ButtonStateData> newStates)
        {
            StatesList = newStates;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            ApplyState(CurrentState);
        }

        protected override void BeforeButtonClicked()
        {
            base.BeforeButtonClicked();

            // Wraps past the last state to 0; e.g. with 3 states the clicks go 0, 1, 2, 0. The
            // state changes before LinkedView.ButtonClicked runs, so that handler sees the new
            // state.
            if (CurrentState == StatesList.Count - 1)
                CurrentState = 0;
            else
                CurrentState += 1;

            ApplyState(CurrentState);
        }

        public void ApplyState(int stateIdx)
        {
            CurrentState = stateIdx;
            ButtonStateData stateData = StatesList[stateIdx];

            // An empty sprite name keeps the current icon, while the label is always set, even to
            // an empty or null text.
            if (!string.IsNullOrEmpty(stateData.SpriteName))
                SetIconSprite(stateData.SpriteName);
            SetLabelText(stateData.LabelText);
        }
    }
}
