/*
 * Once at Start, the buy button and the already-bought label are set to opposite states: the
 * button shows only while the player lacks the credit doubler modifier.
 */
using UnityEngine;
using UnityEngine.UI;

namespace aldetor.ui
{
    public class CreditDoublerShopEntry : MonoBehaviour
    {
        public Button button;
        public Text AlreadyBuyedLabel;

        // Use this for initialization
        void Start()
        {
            bool hasModifier = ModifierManager.Instance.HasCreditDoubler;
            button.gameObject.SetActive(!hasModifier);
            AlreadyBuyedLabel.gameObject.SetActive(hasModifier);
        }
    }
}
