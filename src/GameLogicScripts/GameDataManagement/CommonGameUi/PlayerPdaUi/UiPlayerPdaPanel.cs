/*
 * Drives the player's PDA panel: a money balance label, a close button and five tab buttons, each
 * tied to its own child view. Child views are created lazily from resource references the first
 * time their tab opens, then kept for later use. Switching tabs cross-fades from the outgoing view
 * to the incoming one. While the coroutine that does this is stored in
 * _changeChildWidgetCoroutine, every tab entry point returns early. While the panel is shown, the
 * player's main camera is disabled; OnHide turns it back on. The balance is updated through
 * money_changed messages from the event bus, subscribed in OnInitialize and unsubscribed in
 * OnManualDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using CoreScripts.DataManagement.GameUtilitiesManagement.EventSystems.EventBusController;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement.ShopUi;
using CoreScripts.DataManagement.ResourcesManagement.ConcreteResourcesManagers;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.ButtonsUi;
using CoreScripts.DisplayManagement.UiManagement.UiBaseControllers.WidgetsUi;
using CoreScripts.SoundManagement;
using GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi.RealtyUi;
using GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi.WorkUi;
using GameLogicScripts.GameDataManagement.CommonGameUi.UiHelpScripts;
using GameLogicScripts.GameDataManagement.TemplateSystem.Items.ItemHolderManagement;
using GameLogicScripts.GameVisualManagement.GameCameras;
using GameLogicScripts.GlobalWorldManagement;
using GameLogicScripts.GlobalWorldManagement.GlobalEntities.GlobalPlayer.GlobalPlayerControllerComponents.PlayerLocationManagement.WorkManagement;
using UnityEngine;

namespace GameLogicScripts.GameDataManagement.CommonGameUi.PlayerPdaUi
{
	public partial class UiPlayerPdaPanel : UiBasePanelView, IUiButtonLinkedView, ISubscriber
	{
		[SerializeField]
		private UILabel _moneyBalanceLabel;
		[SerializeField]
		private UISprite _moneyIcon;
		[SerializeField]
		private UiButtonController _closeWindowButton;
		[SerializeField]
		private UiButtonController _itemsShopButton;
		[SerializeField]
		private UiButtonController _inappShopButton;
		[SerializeField]
		private UiButtonController _settingsViewButton;
		[SerializeField]
		private UiButtonController _propertyViewButton;
		[SerializeField]
		private UiButtonController _workQuestsViewButton;
		/// <summary>
		/// Each Show method reads this value to find the outgoing view before overwriting it with
		/// its own category.
		/// </summary>
		private UiPlayerPdaPanel.SelectedPdaCategory _selectedCategory;
		[SerializeField]
		private Color _unselectedColor;
		[SerializeField]
		private Color _selectedColor;
		[SerializeField]
		private UIWidget _childPanelContainer;
		/// <summary>
		/// Each of the five child views stays null until its tab is first opened.
		/// DisableAllChildPanels and GetActiveChildPanelByCategory must therefore cope with nulls.
		/// </summary>
		private UiItemsShopView _itemsShopView;
		private UiInappShopView _inappShopView;
		private UiSettingsView _settingsView;
		private UiRealtyView _realtyView;
		private UiWorkLocationsView _workquestsView;
		/// <summary>
		/// This field is non-null only while a cross-fade runs, and it acts as the lock for tab
		/// switching. ChangeChildScreenCoroutine clears it after the fade-in wait.
		/// </summary>
		private Coroutine _changeChildWidgetCoroutine;
		private Camera _playerMainCamera;

		public UiPlayerPdaPanel()
		{
		}

		protected override void OnInitialize(Dictionary<string, object> showParams)
		{
			// Every GameCameraController in the scene is scanned. If more than one reports
			// PlayerMain, the last one found is kept.
			GameCameraController[] array = Object.FindObjectsOfType<GameCameraController>();
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i].CameraType == GameCameraType.PlayerMain)
				{
					this._playerMainCamera = array[i].GetComponent<Camera>();
				}
			}
			// With no PlayerMain camera found, the camera is simply left alone here, in OnShow and
			// in OnHide.
			if (this._playerMainCamera != null)
			{
				this._playerMainCamera.enabled = false;
			}
			this._closeWindowButton.Initialize(this);
			this._itemsShopButton.Initialize(this);
			this._inappShopButton.Initialize(this);
			this._settingsViewButton.Initialize(this);
			this._propertyViewButton.Initialize(this);
			this._workQuestsViewButton.Initialize(this);
			// The icon's current height is captured before the sprite name changes and is then
			// passed to the sizing helper.
			int height = this._moneyIcon.height;
			this._moneyIcon.spriteName = "dollar_icon_flat";
			this._moneyIcon.color = new Color(1f, 0.85f, 0f);
			GameHelper.SetSpriteSizeByHeight(this._moneyIcon, height, height);
			this.RefreshMoneyAmount(HardCurrency.Instance.GetTotalMoneyAmount());
			EventBus.Instance.Subscribe(Topic.MoneyEvents, this);
			// Buttons are reset and any views created earlier are disabled before the items shop
			// opens. On the first initialization all views are null, so ShowItemsShop finds no
			// outgoing view and shows the shop at once without a fade.
			this.DeactivatedViewOnAllButtons();
			this.DisableAllChildPanels();
			this.ShowItemsShop();
		}

		protected override void OnShow()
		{
			// The view of the remembered tab is refreshed each time the panel is shown again. It
			// is null only if that tab's view was never created.
			UiBaseWidgetView activeChildPanelByCategory = this.GetActiveChildPanelByCategory(this._selectedCategory);
			if (activeChildPanelByCategory != null)
			{
				activeChildPanelByCategory.RefreshView();
			}
			if (this._playerMainCamera != null)
			{
				this._playerMainCamera.enabled = false;
			}
		}

		protected override void OnHide()
		{
			if (this._playerMainCamera != null)
			{
				this._playerMainCamera.enabled = true;
			}
		}

		/// <summary>
		/// Tab buttons are ignored during a fade. Clicking the tab that is already selected returns
		/// before the sound plays. The close button, and any other linked button that matches no
		/// branch, still plays the sound.
		/// </summary>
		public void ButtonClicked(UiButtonController button)
		{
			if (this._changeChildWidgetCoroutine != null)
			{
				return;
			}
			if (button == this._itemsShopButton)
			{
				if (this._selectedCategory == UiPlayerPdaPanel.SelectedPdaCategory.ItemsShop)
				{
					return;
				}
				this.ShowItemsShop();
			}
			else if (button == this._inappShopButton)
			{
				if (this._selectedCategory == UiPlayerPdaPanel.SelectedPdaCategory.InappShop)
				{
					return;
				}
				this.ShowInappShop();
			}
			else if (button == this._settingsViewButton)
			{
				if (this._selectedCategory == UiPlayerPdaPanel.SelectedPdaCategory.Settings)
				{
					return;
				}
				this.ShowSettings();
			}
			else if (button == this._propertyViewButton)
			{
				if (this._selectedCategory == UiPlayerPdaPanel.SelectedPdaCategory.Property)
				{
					return;
				}
				this.ShowProperty();
			}
			else if (button == this._workQuestsViewButton)
			{
				if (this._selectedCategory == UiPlayerPdaPanel.SelectedPdaCategory.Work)
				{
					return;
				}
				this.ShowWorkQuests();
			}
			else if (button == this._closeWindowButton)
			{
				this.CloseWindow();
			}
			SoundManager.Instance.PlayUiSound("ui_slide_2", 0f, 1f, false);
		}

		public void ReceiveMessage(BaseEventBusMessage baseMessage)
		{
			// Only money_changed on the money topic is handled. CustomData must hold a boxed int,
			// or the cast throws.
			if (baseMessage.MessageType == Topic.MoneyEvents && baseMessage.MessageName == "money_changed")
			{
				this.RefreshMoneyAmount((int)baseMessage.CustomData);
			}
		}

		/// <summary>
		/// Returns the cached view for the category, or null when that view has not been created
		/// yet or the category matches no case.
		/// </summary>
		private UiBaseWidgetView GetActiveChildPanelByCategory(UiPlayerPdaPanel.SelectedPdaCategory cat)
		{
			switch (cat)
			{
			case UiPlayerPdaPanel.SelectedPdaCategory.ItemsShop:
			{
				return this._itemsShopView;
			}
			case UiPlayerPdaPanel.SelectedPdaCategory.InappShop:
			{
				return this._inappShopView;
			}
			case UiPlayerPdaPanel.SelectedPdaCategory.Settings:
			{
				return this._settingsView;
			}
			case UiPlayerPdaPanel.SelectedPdaCategory.Property:
			{
				return this._realtyView;
			}
			case UiPlayerPdaPanel.SelectedPdaCategory.Work:
			{
				return this._workquestsView;
			}
			}
			return null;
		}

		/// <summary>
		/// The outgoing view must be looked up before _selectedCategory is overwritten; otherwise
		/// the lookup would return the incoming tab. ButtonClicked's same-tab check is bypassed
		/// here, which lets OnInitialize call this method directly.
		/// </summary>
		private void ShowItemsShop()
		{
			UiBaseWidgetView activeChildPanelByCategory = this.GetActiveChildPanelByCategory(this._selectedCategory);
			this._selectedCategory = UiPlayerPdaPanel.SelectedPdaCategory.ItemsShop;
			this.DeactivatedViewOnAllButtons();
			this.SelectButton(this._itemsShopButton);
			if (this._itemsShopView == null)
			{
				this._itemsShopView = AssetResourcesManager.InstantiateFromReference("ItemsShopView", this._childPanelContainer.gameObject, true).GetComponent<UiItemsShopView>();
				// Alpha 0 keeps the newly created view invisible until ChangeChildScreen either
				// sets it to 1 or fades it in.
				this._itemsShopView.GetRootWidget().alpha = 0f;
				this._itemsShopView.Initialize();
			}
			this.ChangeChildScreen(activeChildPanelByCategory, this._itemsShopView);
		}

		/// <summary>
		/// This one is public, so outside code can open the in-app shop tab directly; like a tab
		/// click, it is ignored while a fade is running.
		/// </summary>
		public void ShowInappShop()
		{
			if (this._changeChildWidgetCoroutine != null)
			{
				return;
			}
			// Follows the same steps as ShowItemsShop for the in-app shop view.
			UiBaseWidgetView activeChildPanelByCategory = this.GetActiveChildPanelByCategory(this._selectedCategory);
			this._selectedCategory = UiPlayerPdaPanel.SelectedPdaCategory.InappShop;
			this.DeactivatedViewOnAllButtons();
			this.SelectButton(this._inappShopButton);
			if (this._inappShopView == null)
			{
				this._inappShopView = AssetResourcesManager.InstantiateFromReference("InappShopView", this._childPanelContainer.gameObject, true).GetComponent<UiInappShopView>();
				this._inappShopView.GetRootWidget().alpha = 0f;
				this._inappShopView.Initialize();
			}
			this.ChangeChildScreen(activeChildPanelByCategory, this._inappShopView);
		}

		/// <summary>
		/// Follows the same steps as ShowItemsShop for the settings view. This method is reached
		/// from ButtonClicked and from SwitchTab.
		/// </summary>
		private void ShowSettings()
		{
			UiBaseWidgetView activeChildPanelByCategory = this.GetActiveChildPanelByCategory(this._selectedCategory);
			this._selectedCategory = UiPlayerPdaPanel.SelectedPdaCategory.Settings;
			this.DeactivatedViewOnAllButtons();
			this.SelectButton(this._settingsViewButton);
			if (this._settingsView == null)
			{
				this._settingsView = AssetResourcesManager.InstantiateFromReference("SettingsView", this._childPanelContainer.gameObject, true).GetComponent<UiSettingsView>();
				this._settingsView.GetRootWidget().alpha = 0f;
				this._settingsView.Initialize();
			}
			this.ChangeChildScreen(activeChildPanelByCategory, this._settingsView);
		}

		/// <summary>
		/// Follows the same steps as ShowItemsShop. The property tab uses the realty view.
		/// </summary>
		private void ShowProperty()
		{
			UiBaseWidgetView activeChildPanelByCategory = this.GetActiveChildPanelByCategory(this._selectedCategory);
			this._selectedCategory = UiPlayerPdaPanel.SelectedPdaCategory.Property;
			this.DeactivatedViewOnAllButtons();
			this.SelectButton(this._propertyViewButton);
			if (this._realtyView == null)
			{
				this._realtyView = AssetResourcesManager.InstantiateFromReference("RealtyView", this._childPanelContainer.gameObject, true).GetComponent<UiRealtyView>();
				this._realtyView.GetRootWidget().alpha = 0f;
				this._realtyView.Initialize();
			}
			this.ChangeChildScreen(activeChildPanelByCategory, this._realtyView);
		}

		/// <summary>
		/// Follows the same steps as ShowItemsShop. The work tab uses the work-locations view
		/// created from the "WorkQuestsView" reference.
		/// </summary>
		private void ShowWorkQuests()
		{
			UiBaseWidgetView activeChildPanelByCategory = this.GetActiveChildPanelByCategory(this._selectedCategory);
			this._selectedCategory = UiPlayerPdaPanel.SelectedPdaCategory.Work;
			this.DeactivatedViewOnAllButtons();
			this.SelectButton(this._workQuestsViewButton);
			if (this._workquestsView == null)
			{
				this._workquestsView = AssetResourcesManager.InstantiateFromReference("WorkQuestsView", this._childPanelContainer.gameObject, true).GetComponent<UiWorkLocationsView>();
				this._workquestsView.GetRootWidget().alpha = 0f;
				this._workquestsView.Initialize();
			}
			this.ChangeChildScreen(activeChildPanelByCategory, this._workquestsView);
		}

		/// <summary>
		/// Null checks are needed because views are created lazily. Views that do not exist yet are
		/// skipped.
		/// </summary>
		private void DisableAllChildPanels()
		{
			if (this._itemsShopView != null)
			{
				this._itemsShopView.Disable(false);
			}
			if (this._inappShopView != null)
			{
				this._inappShopView.Disable(false);
			}
			if (this._settingsView != null)
			{
				this._settingsView.Disable(false);
			}
			if (this._realtyView != null)
			{
				this._realtyView.Disable(false);
			}
			if (this._workquestsView != null)
			{
				this._workquestsView.Disable(false);
			}
		}

		private void DeactivatedViewOnAllButtons()
		{
			this.UnSelectButton(this._itemsShopButton);
			this.UnSelectButton(this._inappShopButton);
			this.UnSelectButton(this._settingsViewButton);
			this.UnSelectButton(this._propertyViewButton);
			this.UnSelectButton(this._workQuestsViewButton);
		}

		/// <summary>
		/// The button only grows when its background scale x is within 0.1 of 1. At 1.0 the
		/// difference is 0, so it tweens to 1.1 over 0.1 seconds and moves up to depth 4. At 1.1
		/// the difference is about 0.1000001, which is not below 0.1, so nothing changes.
		/// </summary>
		private void SelectButton(UiButtonController button)
		{
			button.SetBackgroundSpriteColor(this._selectedColor);
			if (System.Math.Abs(1f - button.GetBackgroundSprite().transform.localScale.x) < 0.1f)
			{
				button.TweenScaleX(1.1f, 0.1f);
				button.GetBackgroundSprite().depth = 4;
			}
		}

		/// <summary>
		/// This mirrors SelectButton. A background near 1.1 scale tweens back to 1 and drops to
		/// depth 3, while one already near 1 only gets its color reset.
		/// </summary>
		private void UnSelectButton(UiButtonController button)
		{
			button.SetBackgroundSpriteColor(this._unselectedColor);
			if (System.Math.Abs(1.1f - button.GetBackgroundSprite().transform.localScale.x) < 0.1f)
			{
				button.TweenScaleX(1f, 0.1f);
				button.GetBackgroundSprite().depth = 3;
			}
		}

		/// <summary>
		/// With no outgoing view there is nothing to fade out, so the new view is shown at once. If
		/// a fade is already running, the call returns; the tab entry points are ignored then, so
		/// the category and buttons stay as they are.
		/// </summary>
		private void ChangeChildScreen(UiBaseWidgetView fromWidget, UiBaseWidgetView toWidget)
		{
			if (this._changeChildWidgetCoroutine != null)
			{
				return;
			}
			if (fromWidget == null)
			{
				toWidget.GetRootWidget().alpha = 1f;
				toWidget.Enable();
				return;
			}
			// Storing the coroutine locks further tab switches until the coroutine clears the
			// field.
			this._changeChildWidgetCoroutine = base.StartCoroutine(this.ChangeChildScreenCoroutine(fromWidget, toWidget));
		}

		/// <summary>
		/// The cross-fade takes about 0.2 seconds. The old view fades out over 0.1 seconds and is
		/// disabled. The new view is then enabled at alpha 0 and fades to 1 over another 0.1
		/// seconds, and only after that is the lock released.
		/// </summary>
		private IEnumerator ChangeChildScreenCoroutine(UiBaseWidgetView fromWidget, UiBaseWidgetView toWidget)
		{
			TweenAlpha.Begin(fromWidget.GetRootWidget().gameObject, 0.1f, 0f);
			yield return new WaitForSeconds(0.1f);
			fromWidget.Disable(false);
			toWidget.GetRootWidget().alpha = 0f;
			toWidget.Enable();
			TweenAlpha.Begin(toWidget.GetRootWidget().gameObject, 0.1f, 1f);
			yield return new WaitForSeconds(0.1f);
			this._changeChildWidgetCoroutine = null;
			yield break;
		}

		private void RefreshMoneyAmount(int newAmount)
		{
			// The balance is shown as a plain integer; for example, 1500 becomes "1500".
			this._moneyBalanceLabel.text = newAmount.ToString();
		}

		private void CloseWindow()
		{
			// The panel is not hidden here. The method only publishes a "LeavePad" player event
			// whose payload pairs "SelectEmptyHands" with a null item holder.
			EventBus.Instance.Publish(Topic.PlayerEvents, new BaseEventBusMessage(Topic.PlayerEvents, "LeavePad", new KeyValuePair<string, ItemHolder>("SelectEmptyHands", null)));
		}

		/// <summary>
		/// The press state is not used by this panel; only completed clicks in ButtonClicked act.
		/// </summary>
		public void ButtonPressed(UiButtonController button, bool pressed)
		{
		}

		protected override void OnManualDestroy()
		{
			// This balances the Subscribe in OnInitialize, so the event bus stops delivering money
			// messages to this panel.
			EventBus.Instance.Unsubscribe(Topic.MoneyEvents, this);
		}

		/// <summary>
		/// Only "settings" is handled; any other tab name is ignored, and so is a switch while a fade
		/// is running.
		/// </summary>
		public void SwitchTab(string tabName)
		{
			if (tabName != "settings" || this._changeChildWidgetCoroutine != null)
			{
				return;
			}
			// There is no same-tab check here. If settings is already open, ShowSettings passes
			// the settings view as both the outgoing and the incoming view, so it fades out and
			// back in.
			this.ShowSettings();
		}
	}
}
