/*
 * Base for shop entries: stores a product id set through SetProductId and exposed read-only, while
 * subclasses show the localized price and bought state and raise BuyButtonClicked.
 */
using System;
using UnityEngine;

namespace aldetor.ui
{
    public abstract class IShopEntry : MonoBehaviour
    {
        private string productId;
        public string ProductId
        {
            get
            {
                return productId;
            }
        }

        public void SetProductId(string _id)
        {
            productId = _id;
        }

        public abstract void SetLocalizedPrice(string _text);

        public abstract void SetBuyState(bool _buyed);

        public abstract event Action BuyButtonClicked;
    }
}
