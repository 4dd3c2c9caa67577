/*
 * Forwards Price and Sell to the ISaleObject on LinkedSaleObject, which is looked up once in
 * Awake.
 */
using UnityEngine;

namespace GameLogicScripts.GlobalWorldManagement.LevelManagement.GameplayManagement.InteractiveObjects
{
	public class SaleObjectLink : MonoBehaviour, ISaleObject
	{
		public GameObject LinkedSaleObject;

		private ISaleObject _linkedSaleObject;
		
		public int Price
		{
			get { return _linkedSaleObject.Price; }
		}

		private void Awake()
		{
			_linkedSaleObject = LinkedSaleObject.GetComponent<ISaleObject>();
			// If the linked object has no ISaleObject, an error naming this GameObject is logged.
			if (_linkedSaleObject == null)
			{
				Debug.LogError("Can't find ISaleObject on " + gameObject.name);
			}
		}

		public bool Sell()
		{
			return _linkedSaleObject.Sell();
		}
	}
}
