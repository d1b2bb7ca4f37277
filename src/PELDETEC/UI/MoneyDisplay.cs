/*
 * Shows money and balance whenever GridEvents reports a currency change, prefixing a plus only to
 * positive balances.
 */
using UnityEngine;
using TMPro;

namespace PELDETEC.UI
{
    public class MoneyDisplay : MonoBehaviour
    {

        //=== Fields ===//
        public TextMeshProUGUI m_MoneyText;
        public TextMeshProUGUI m_BalanceText;

        private void Awake()
        {
            // Subscribed on a static event until this object is destroyed.
            GridEvents.CurrencyChanged += UpdateGUI;
        }

        private void OnDestroy()
        {
            GridEvents.CurrencyChanged -= UpdateGUI;
        }
        
        //=== Event Handling ===//
        void UpdateGUI(object sender, CurrencyArgs args)
        {
            m_MoneyText.text = args.money.ToString("N0");
            // N0 formats whole numbers with the current culture's group separators. Zero gets no
            // sign, and a negative value keeps its own minus.
            m_BalanceText.text = (args.balance > 0 ? "+" : string.Empty) + args.balance.ToString("N0");
        }

    }

}
