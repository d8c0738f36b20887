/*
 * Keeps a TextMesh showing the stock of one ZombieStore currency as a whole number formatted for
 * the current language. When updateCash is set, OnEnable writes the label and subscribes
 * UpdateCash to OnCashChanged, and OnDisable unsubscribes it. With deactivateOnZero set, a stock
 * of zero or less deactivates the object instead.
 */
using System.Globalization;

public class UpdateLabelMoney : UnityEngine.MonoBehaviour
{
    [UnityEngine.SerializeField]
    private UnityEngine.TextMesh labelMoney;

    [UnityEngine.SerializeField]
    private UnityEngine.Animation animation;

    [UnityEngine.SerializeField]
    private bool deactivateOnZero;

    [UnityEngine.SerializeField]
    private bool updateCash;

    [UnityEngine.SerializeField]
    private string currencyID = "Cash";

    private void OnEnable()
	{
		if (!deactivateOnZero || ZombieStore.instance.FindCurrency(currencyID).Stock > 0f)
		{
			// Language index 3 uses the Spanish culture; every other index uses Configuration's
			// current culture. "n0" rounds to whole units with group separators, so 12345.6 shows
			// as 12,346 in an English culture.
			if (Configuration.Instance.currentLanguage == 3) 
			{
				CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("es");
				labelMoney.text = labelMoney.text.ToString(cultureInfo);
				if (updateCash)
				{
					labelMoney.text = ZombieStore.instance.FindCurrency(currencyID).Stock.ToString("n0", cultureInfo);
				}
			} 
			else
			{
				labelMoney.text = labelMoney.text.ToString(Configuration.Instance.currentCulture);
				if (updateCash)
				{
					labelMoney.text = ZombieStore.instance.FindCurrency(currencyID).Stock.ToString("n0", Configuration.Instance.currentCulture);
				}
			}
			if (updateCash)
			{
				ZombieStore.instance.OnCashChanged += UpdateCash;
			}
		}
		else
		{
			// Deactivating here runs OnDisable. Removing a handler that was never added is
			// harmless in C#.
			base.gameObject.SetActive(false);
		}
	}

	private void OnDisable()
	{
		if (updateCash && ZombieStore.instance)
		{
			ZombieStore.instance.OnCashChanged -= UpdateCash;
		}
	}

	private void UpdateCash(Market.Currency cash)
	{
		// OnCashChanged is raised with a Currency that may have another Id, so updates whose Id
		// differs from currencyID are ignored.
		if (cash.Id != currencyID)
		{
			return;
		}
		if (!deactivateOnZero || cash.Stock > 0f)
		{
			if (Configuration.Instance.currentLanguage == 3)
			{
				CultureInfo cultureInfo = CultureInfo.CreateSpecificCulture("es");
				labelMoney.text = cash.Stock.ToString("n0", cultureInfo);
			}
			else
			{
				labelMoney.text = cash.Stock.ToString("n0", Configuration.Instance.currentCulture);
			}
			if (animation != null)
			{
				animation.Play();
			}
		}
		else
		{
			base.gameObject.SetActive(false);
		}
	}
}
