/*
 * One row of the PDA realty list, bound to a house through SetHouseModel. The price line shows one
 * of three states, checked in order: player inside, player owns the house, or buy price. A click
 * opens the house interaction dialog with a button layout chosen from the same state. When the
 * dialog closes, its option is carried out: go, sell or buy. Going while a quest is active first
 * asks, through a leaving-work dialog, whether to end the quest.
 */
using CoreScripts.DisplayManagement;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.RealtyManagement;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi
{
    public class UiRealtyItemView : UiBaseWidgetView
    {
        [SerializeField] private UISprite _houseIconSprite;
        [SerializeField] private UILabel _houseNameLabel;
        [SerializeField] private UILabel _houseDescriptionLabel;
        [SerializeField] private UILabel _housePriceLabel;
        [SerializeField] private UISprite _moneyIcon;

        [SerializeField] private Color _playerInsideColor;
        [SerializeField] private Color _playerPropertyColor;
        [SerializeField] private Color _defaultColor;

        /// <summary>
        /// Assigned by SetHouseModel; the price view and click handling read it, so a row must be
        /// bound before it is clicked.
        /// </summary>
        public RealtyHouseController RealtyHouseController;

        /// <summary>
        /// Kept so the close handler can unsubscribe from the dialog it opened.
        /// </summary>
        private UiHouseInteractionDialogView _houseInteractionDialog;

        protected override void OnInitialize()
        {
            // The money icon starts hidden, and every branch of UpdatePriceView also keeps it
            // hidden.
            _moneyIcon.enabled = false;
            UIEventListener.Get(gameObject).onClick += OnItemClicked;
        }

        public void SetHouseModel(RealtyHouseController realtyHouseController)
        {
            RealtyHouseController = realtyHouseController;

            GameHelper.SetSprite(_houseIconSprite, realtyHouseController.GetTemplate().IconName);
            GameHelper.SetSpriteSizeByHeight(_houseIconSprite, 328, 1000);

            _houseNameLabel.text = Localization.Get(realtyHouseController.GetTemplate().LocalizedName);
            _houseDescriptionLabel.text = Localization.Get(realtyHouseController.GetTemplate().LocalizedDescription);

            UpdatePriceView();
        }

        private void UpdatePriceView()
        {
            // Being inside takes priority over ownership. A house the player owns and stands in
            // shows "you_are_in_this_house", not "your_property".
            if (RealtyHouseController.IsPlayerInside())
            {
                _housePriceLabel.text = Localization.Get("you_are_in_this_house");
                _housePriceLabel.color = _playerInsideColor;
                _moneyIcon.enabled = false;
            }
            else
            {
                if (RealtyHouseController.IsPlayerOwner())
                {
                    _housePriceLabel.text = Localization.Get("your_property");
                    _housePriceLabel.color = _playerPropertyColor;
                    _moneyIcon.enabled = false;
                }
                else
                {
                    _moneyIcon.enabled = false;
                    _housePriceLabel.text =
                        $"{Localization.Get("buy_this_house_for")} {RealtyHouseController.GetTemplate().StartPrice}$";
                    _housePriceLabel.color = _defaultColor;
                }
            }
        }

        private void OnItemClicked(GameObject go)
        {
            // Picks the dialog layout: inside gives Empty, not owned gives OnlyBuy, owned but not
            // sellable gives OnlyGo, and owned and sellable gives GoOrSell. For example, an owned
            // house the player is away from and may sell opens with the go and sell buttons.
            var interactionDialogType = HouseInteractionDialogType.OnlyGo;

            if (RealtyHouseController.IsPlayerInside())
            {
                interactionDialogType = HouseInteractionDialogType.Empty;
            }
            else if (!RealtyHouseController.IsPlayerOwner())
            {
                interactionDialogType = HouseInteractionDialogType.OnlyBuy;
            }
            else if (RealtyHouseController.IsPlayerOwner() && !RealtyHouseController.IsPlayerCanSellIt())
            {
                interactionDialogType = HouseInteractionDialogType.OnlyGo;
            }
            else if (RealtyHouseController.IsPlayerOwner())
            {
                interactionDialogType = HouseInteractionDialogType.GoOrSell;
            }

            // Of these, the house dialog itself reads "dialog_type" and "house_controller".
            var showParams = new System.Collections.Generic.Dictionary<string, object>(){
                { "text", "ui-confirm_delete_progress" },
                { "title", "ui-warning" },
                { "depth", 5002 },
                { "dialog_type", interactionDialogType },
                { "house_controller", RealtyHouseController }
            };

            _houseInteractionDialog = DisplayManager.Instance.ShowDialogView("HouseInteractionDialogView", showParams) as UiHouseInteractionDialogView;
            _houseInteractionDialog.OnWindowClosedAction += OnHouseInteractionDialogClosed;
        }

        private void OnHouseInteractionDialogClosed(string closeOption)
        {
            // Unsubscribes at once so this handler runs a single time for this dialog.
            _houseInteractionDialog.OnWindowClosedAction -= OnHouseInteractionDialogClosed;
            if (closeOption.Equals("go_to_house"))
            {
                var currentQuest = GlobalWorldManagement.GlobalWorldController.Instance.EntityManager.PlayerController.CurrentLocationManager.PlayerQuestManager.CurrentQuest;
                // With no active quest the player travels at once. Otherwise travel waits for the
                // leaving-work dialog, shown at depth 5005.
                if (currentQuest == null)
                {
                    RealtyHouseController.GoToHouse();
                }
                else
                {
                    var showParams = new System.Collections.Generic.Dictionary<string, object>
                    {
                        { "depth", 5005 }
                    };
                    var leavingWorkDialog =
                        DisplayManager.Instance.ShowDialogView("LeavingWorkDialogView", showParams) as
                            UiLeavingWorkDialogView;
                    leavingWorkDialog.OnWindowClosedAction += OnLeavingWorkDialogClosed;
                }
            }
            else if (closeOption.Equals("sell_house"))
            {
                RealtyHouseController.SellHouse();
            }
            else if (closeOption.Equals("buy_house"))
            {
                RealtyHouseController.BuyHouse();
            }

            // Runs after every option, including "close", so a buy or sell shows at once. On the
            // quest path it runs before the leaving-work choice is made.
            UpdatePriceView();
        }

        private void OnLeavingWorkDialogClosed(string closeOption)
        {
            // Only "leave_work" ends the current quest and then travels. Any other option leaves
            // the quest and the player where they are.
            if (closeOption.Equals("leave_work"))
            {
                GlobalWorldManagement.GlobalWorldController.Instance.EntityManager.PlayerController.
                    CurrentLocationManager.PlayerQuestManager.EndCurrentQuest();
                RealtyHouseController.GoToHouse();
            }
        }
    }
}
