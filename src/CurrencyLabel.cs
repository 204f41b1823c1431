/*
 * Keeps a UI text showing the current currency from the located DataManager. On Awake it writes
 * the present amount and subscribes to changes, and on destroy it unsubscribes.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class CurrencyLabel : MonoBehaviour
{
    Text currencyLabel;

    void Awake()
    {
        currencyLabel = GetComponentInChildren<Text>();

        // If no DataManager is registered at Awake, the label is never filled or updated.
        if ( ServiceLocator.Has<DataManager>() )
        {
            CurrencyChanged(ServiceLocator.Get<DataManager>().GetCurrency());
            ServiceLocator.Get<DataManager>().OnCurrencyChange += CurrencyChanged;
        }
    }

    void OnDestroy()
    {
        if (ServiceLocator.Has<DataManager>())
        {
            ServiceLocator.Get<DataManager>().OnCurrencyChange -= CurrencyChanged;
        }
    }

    void CurrencyChanged(int currency)
    {
        currencyLabel.text = currency.ToString();
    }
}
