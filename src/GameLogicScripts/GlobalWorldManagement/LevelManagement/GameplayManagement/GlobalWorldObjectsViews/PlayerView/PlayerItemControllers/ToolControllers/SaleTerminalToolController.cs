/*
 * Turns a held sale terminal into a price scanner. Every 0.1 s it raycasts from the screen centre
 * and picks a sale object, either on the hit collider itself or through a
 * BaseWorldInteractiveReference, then shows its price on a text mesh. SaleObject sells the current
 * target, adds its price to hard currency and clears the display.
 */
using UnityEngine;
using CoreScripts.DataManagement.GameUtilitiesManagement.ShopManagement;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects.WorldInteractive;
using GameLogicScripts.GlobalWorldManagement.LevelManagement.ObjectPooling;
using CoreScripts.SoundManagement;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.GlobalWorldObjectsViews.PlayerView.PlayerItemControllers.ToolControllers
{
    public class SaleTerminalToolController : ToolBaseController
    {
        public TextMesh PriceTextMesh;

        //state
        private float _timer;

        private GameObject _lineOfSightGameObject;

        /// <summary>
        /// Either a component on the hit object or one on a reference's ReferenceObject; in both
        /// cases _lineOfSightGameObject holds the hit object.
        /// </summary>
        private ISaleObject _lineOfSightSaleObject;

        protected override void OnManualUpdate(float delta)
        {
            _timer -= delta;
            if (_timer <= 0)
            {
                _timer = 0.1f;
                UpdateLineOfSightGameObject();
            }
        }

        /// <summary>
        /// Does nothing without a target. After a successful Sell, the price read before the sale
        /// is added: 500 held and a price of 120 writes 620, with 120 as the change. Clearing the
        /// target then shows -- and makes the next scan look again.
        /// </summary>
        public void SaleObject()
        {
            if(_lineOfSightSaleObject != null && _lineOfSightGameObject != null)
            {
                var price = _lineOfSightSaleObject.Price;
                if(_lineOfSightSaleObject.Sell())
                {
                    var currentMoney = HardCurrency.Instance.GetMoneyAmount();
                    currentMoney += price;
                    HardCurrency.Instance.WriteMoney(currentMoney, price);
                    SoundManager.Instance.PlayGameFxForced("money");
                    SetSaleObject(null, null);
                }
            }
        }
        private void SetSaleObject(GameObject go, ISaleObject saleObject)
        {
            _lineOfSightGameObject = go;
            _lineOfSightSaleObject = saleObject;
            // With the {0}$ format a price of 75 shows as 75$; with no target the text is --.
            var priceText = _lineOfSightSaleObject != null ? string.Format(GetCurrentPriceFormatText(), _lineOfSightSaleObject.Price) : "--";
            PriceTextMesh.text = priceText;
        }
        private void UpdateLineOfSightGameObject()
        {
            if(PlayerWorldInteractionController.RaycastInCenterCameraIgnorePlayer(out var hitInfo))
            {
                if(hitInfo.collider != null)
                {
                    // Same object as before, so the current display is kept.
                    if(hitInfo.collider.gameObject == _lineOfSightGameObject)
                    {
                        return;
                    }
                    var saleObject = hitInfo.collider.GetComponent<ISaleObject>();
                    if(saleObject != null)
                    {
                        SetSaleObject(hitInfo.collider.gameObject, saleObject);
                        return;
                    }
                    var reference = hitInfo.collider.GetComponent<BaseWorldInteractiveReference>();
                    if(reference != null)
                    {
                        saleObject = reference.ReferenceObject.GetComponent<ISaleObject>();
                        if (saleObject != null)
                        {
                            SetSaleObject(hitInfo.collider.gameObject, saleObject);
                            return;
                        }
                    }
                }
            }
            // Nothing was hit, or nothing sellable was found: the target is cleared and -- is
            // shown.
            SetSaleObject(null, null);
        }

        private string GetCurrentPriceFormatText()
        {
            return "{0}$";
        }
    }
}
