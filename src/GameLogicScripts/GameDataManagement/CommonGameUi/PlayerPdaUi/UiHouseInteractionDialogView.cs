/*
 * Dialog shown for one realty house. Show parameters choose which of four button groups is visible
 * and which house fills the icon, texts and prices. Every button, and the background, starts one
 * animated close that carries an option string. After the hide animation's delay, that string goes
 * to OnWindowClosedAction and the dialog closes, so the opener acts on the player's choice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using CoreScripts.SoundManagement;
using UnityEngine;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi
{
    public class UiHouseInteractionDialogView : UiBaseDialogView
    {
        [SerializeField] private UISprite _houseIconSprite;
        [SerializeField] private UILabel _houseNameLabel;
        [SerializeField] private UILabel _houseDescriptionLabel;

        [SerializeField] private UIWidget _emptyUiWidget;
        [SerializeField] private UIWidget _onlyGoUiWidget;
        [SerializeField] private UIWidget _goOrSellUiWidget;
        [SerializeField] private UIWidget _onlyBuyUiWidget;

        [SerializeField] private GameObject _closingBackground;
        [SerializeField] private GameObject _goToHouseButton;
        [SerializeField] private GameObject _goToHouseOnSellWidgetButton;
        [SerializeField] private GameObject _sellHouseButton;
        [SerializeField] private GameObject _buyHouseButton;

        [SerializeField] private UILabel _buyHousePriceLabel;
        [SerializeField] private UILabel _sellHousePriceLabel;

        public Action<string> OnWindowClosedAction;

        protected Animation _dialogAnimation;

        protected bool _hideAnimationPlaying;

        private void Awake()
        {
            _dialogAnimation = GetComponent<Animation>();
            // Moves the root far below the visible area before initialization, which then starts
            // the show animation.
            MainRoot.transform.position = new Vector3(0, -2000, 0);
        }

        protected override void OnInitialize(Dictionary<string, object> showParams)
        {
            // showParams must hold "dialog_type" as a HouseInteractionDialogType and
            // "house_controller" as a RealtyHouseController. A missing key throws
            // KeyNotFoundException, and a value of the wrong type throws InvalidCastException.
            var dialogType = (HouseInteractionDialogType) showParams["dialog_type"];
            SetDialogType(dialogType);

            // buttons handlers
            UIEventListener.Get(_goToHouseButton).onClick += GoToHouseClicked;
            // The sell group has its own go button, so both go buttons share one handler and
            // report the same option.
            UIEventListener.Get(_goToHouseOnSellWidgetButton).onClick += GoToHouseClicked;
            UIEventListener.Get(_sellHouseButton).onClick += SellHouseClicked;
            UIEventListener.Get(_buyHouseButton).onClick += BuyHouseClicked;
            // A click on the background counts as a plain "close".
            UIEventListener.Get(_closingBackground).onClick += CloseClicked;
            
            var houseController =
                (GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.
                    PlayerLocationManagement.RealtyManagement.RealtyHouseController) showParams["house_controller"];

            GameHelper.SetSprite(_houseIconSprite, houseController.GetTemplate().IconName);
            GameHelper.SetSpriteSizeByHeight(_houseIconSprite, 328, 1000);

            _houseNameLabel.text = Localization.Get(houseController.GetTemplate().LocalizedName);
            _houseDescriptionLabel.text = Localization.Get(houseController.GetTemplate().LocalizedDescription);
            // The buy label shows the template's start price, while the sell label asks the
            // controller for its current sale price.
            _buyHousePriceLabel.text = houseController.GetTemplate().StartPrice.ToString();
            _sellHousePriceLabel.text = houseController.GetCurrentPriceForSale().ToString();

            _dialogAnimation.Play("DialogShowAnimation");
            SoundManager.Instance.PlayUiSound("ui_slide_2", 0, 1f, false);
        }

        /// <summary>
        /// Each click handler only maps its button to an option string: "go_to_house",
        /// "sell_house", "buy_house" or "close".
        /// </summary>
        private void GoToHouseClicked(GameObject go)
        {
            StartAnimatedClose("go_to_house");
        }

        private void SellHouseClicked(GameObject go)
        {
            StartAnimatedClose("sell_house");
        }

        private void BuyHouseClicked(GameObject go)
        {
            StartAnimatedClose("buy_house");
        }

        private void CloseClicked(GameObject go)
        {
            StartAnimatedClose("close");
        }

        /// <summary>
        /// Turns off all four groups first so exactly one is visible for the listed types. An enum
        /// value outside the switch leaves every group hidden.
        /// </summary>
        private void SetDialogType(HouseInteractionDialogType dialogType)
        {
            // first disable all if some enabled
            DisableAllWidgets();

            switch (dialogType)
            {
                case HouseInteractionDialogType.Empty:
                {
                    _emptyUiWidget.gameObject.SetActive(true);
                    break;
                }
                case HouseInteractionDialogType.OnlyGo:
                {
                    _onlyGoUiWidget.gameObject.SetActive(true);
                    break;
                }
                case HouseInteractionDialogType.GoOrSell:
                {
                    _goOrSellUiWidget.gameObject.SetActive(true);
                    break;
                }
                case HouseInteractionDialogType.OnlyBuy:
                {
                    _onlyBuyUiWidget.gameObject.SetActive(true);
                    break;
                }
            }
        }

        private void DisableAllWidgets()
        {
            _emptyUiWidget.gameObject.SetActive(false);
            _onlyGoUiWidget.gameObject.SetActive(false);
            _goOrSellUiWidget.gameObject.SetActive(false);
            _onlyBuyUiWidget.gameObject.SetActive(false);
        }

        protected void StartAnimatedClose(string closeParam)
        {
            // Only the first close request starts the hide, so a second click during the animation
            // cannot report a different option. Nothing in this class resets the flag.
            if (_hideAnimationPlaying) return;

            _hideAnimationPlaying = true;

            SoundManager.Instance.PlayUiSound("ui_slide_1", 0, 0.3f, false);
            _dialogAnimation.Play("DialogHideAnimation");

            StartCoroutine(CloseAnimationCoroutine(closeParam));
        }

        private IEnumerator CloseAnimationCoroutine(string closeParam)
        {
            yield return new WaitForSeconds(0.7f);
            // The option is reported before Close() runs.
            OnWindowClosedAction?.Invoke(closeParam);
            Close();
        }
    }
}
