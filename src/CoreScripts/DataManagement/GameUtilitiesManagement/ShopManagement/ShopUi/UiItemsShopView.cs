/*
 * Items shop panel with six category buttons above an endless scroll list. OnInitialize wraps
 * every shop item in a list adapter and hands it to the scroll list. It then maps each button to a
 * category key and selects the room furniture category as if it were clicked. A click filters the
 * adapter and makes the scroll list recount its size. It also recolors and rescales the buttons so
 * only the chosen one looks selected.
 */
using System.Collections.Generic;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemBaseManagement;
using ThirdParty.EndlessScroll;
using UnityEngine;

namespace CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement.ShopUi
{
    public class UiItemsShopView : UiBaseWidgetView
    {
        #region Fields

        [SerializeField] private GameObject _categoriesRoot;

        [SerializeField] private GameObject _roomFurnitureItemsCategoryButton;
        [SerializeField] private GameObject _bathKitchenFurnitureItemsCategoryButton;
        [SerializeField] private GameObject _techItemsCategoryButton;
        [SerializeField] private GameObject _surfaceItemsCategoryButton;
        [SerializeField] private GameObject _decorItemsCategoryButton;
        [SerializeField] private GameObject _otherItemsCategoryButton;

        [SerializeField] private Color _selectedCategoryColor;
        [SerializeField] private Color _notSelectedCategoryColor;
        
        [SerializeField] private EndlessScrollListWrapper _scrollListWrapper;

        private UiShopItemsListAdapter _shopItemsListAdapter;

        /// <summary>
        /// Maps each button object to its category key. It serves both as the click lookup and as
        /// the set of buttons restyled on each selection.
        /// </summary>
        private Dictionary<GameObject, string> _buttonsToCategories = new Dictionary<GameObject, string>();

        #endregion

        protected override void OnInitialize()
        {
            _shopItemsListAdapter = new UiShopItemsListAdapter(InAppPurchasesController.ShopData.AllShopItems);
            
            _scrollListWrapper.Initialize();
            _scrollListWrapper.SetAdapter(_shopItemsListAdapter);

            LinkItemsCategoriesButtons();
            
            // Runs the click path by hand, so the list opens already filtered with the first
            // button highlighted.
            OnCategoryButtonClicked(_roomFurnitureItemsCategoryButton);
        }

        private void LinkItemsCategoriesButtons()
        {
            LinkButton(_roomFurnitureItemsCategoryButton, "room_furniture_items");
            LinkButton(_bathKitchenFurnitureItemsCategoryButton, "bath_kitchen_furniture_items");
            LinkButton(_techItemsCategoryButton, "tech_items");
            LinkButton(_surfaceItemsCategoryButton, "surface_items");
            LinkButton(_decorItemsCategoryButton, "decor_items");
            LinkButton(_otherItemsCategoryButton, "other_items");
        }

        private void LinkButton(GameObject buttonGo, string categoryName)
        {
            _buttonsToCategories[buttonGo] = categoryName;
            // Adds a handler on each call, so linking one button twice would run the click handler
            // twice.
            UIEventListener.Get(buttonGo).onClick += OnCategoryButtonClicked;
        }

        private void OnCategoryButtonClicked(GameObject buttonGo)
        {
            // For an unknown button, or a category missing from ShopData.Items, every item is
            // shown. Because an empty string matches no category key, no button is selected.
            if (_buttonsToCategories.ContainsKey(buttonGo))
            {
                var category = _buttonsToCategories[buttonGo];
                if (InAppPurchasesController.ShopData.Items.ContainsKey(category))
                {
                    _shopItemsListAdapter.ApplyFilter(category);
                    // Called after every filter change so the scroll list picks up the new item
                    // count.
                    _scrollListWrapper.SizeChanged();
                    UpdateButtonsViews(category);    
                    return;
                }
            }
            _shopItemsListAdapter.ApplyFilter(null);
            _scrollListWrapper.SizeChanged();
            UpdateButtonsViews(string.Empty);
        }

        private void UpdateButtonsViews(string currentCategory)
        {
            foreach (var disableButtonsToCategory in _buttonsToCategories)
            {
                if (disableButtonsToCategory.Value == currentCategory)
                {
                    var controller = disableButtonsToCategory.Key
                                                .GetComponent<GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts.ButtonController>();
                    controller.SetBackgroundSpriteColor(_selectedCategoryColor);
                    var currentScale = controller.BackgroundSprite.transform.localScale;
                    // Scale is compared with a 0.1 tolerance. A button at 1.05 grows to 1.2 over
                    // 0.2 s. One already at or near 1.2 is left alone, so reselecting does not
                    // restart the tween.
                    if (System.Math.Abs(currentScale.x - 1f) < 0.1f)
                    {
                        controller.TweenScaleX(1.2f, 0.2f);
                    }
                }
                else
                {
                    var controller = disableButtonsToCategory.Key
                                                .GetComponent<GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts.ButtonController>();
                    controller.SetBackgroundSpriteColor(_notSelectedCategoryColor);
                    // Only a button near 1.2 shrinks back. One at 1.15 counts as enlarged and
                    // returns to 1 over 0.2 s.
                    if (System.Math.Abs(controller.BackgroundSprite.transform.localScale.x - 1.2f) < 0.1f)
                    {
                        controller.TweenScaleX(1f, 0.2f);
                    }
                }
            }
        }
    }
}
