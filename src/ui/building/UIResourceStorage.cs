/*
 * Shows one storage as a fill bar plus a label. A limited storage gets an "amount/limit" label and
 * a possible warning icon; an unlimited one gets an unformatted "amount/Unlimited" label and an
 * empty bar.
 */
using UnityEngine;
using meldenex.industry.buildings;
using meldenex.utils;
using UnityEngine.UI;
using TMPro;

namespace meldenex.ui.building
{
	public class UIResourceStorage : MonoBehaviour
	{
		public Image warning;
		public TextMeshProUGUI labelStorageAmount;
		public Image fill;

		public virtual void TickUpdate(long lastTickProduced, Storage storage)
		{
			if(!storage.unlimited)
			{
				SetStorage(storage.stored, storage.limit);
				
				// The warning shows when the value passed in exceeds the limit, and the bar is
				// then forced full.
				if(lastTickProduced > storage.limit)
				{
					fill.fillAmount = 1;
					warning.gameObject.SetActive(true);
				}
				else
				{
					warning.gameObject.SetActive(false);
				}
			}
			else
			{
				warning.gameObject.SetActive(false);
				fill.fillAmount = 0;
				labelStorageAmount.text = storage.stored + "/Unlimited";
			}
		}

		public void SetStorage(float stored, float limit)
		{
			labelStorageAmount.text = Formater.FormatNumber(stored) + "/" + Formater.FormatNumber(limit);
			// Fill is the stored share of the limit: 50 stored of 200 gives 0.25.
			fill.fillAmount = stored / limit;
		}
	}
}
