/*
 * Fills the Dropdown on this GameObject with every language the LocalizationManager reports and
 * selects the current one. A later pick sets CurrentLanguage to that option's text.
 */
#pragma warning disable CS0168, CS0219, CS0414, CS0618, CS1030
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

namespace I2.Loc
{
	[AddComponentMenu("I2/Localization/SetLanguage Dropdown")]
	public class SetLanguageDropdown : MonoBehaviour 
	{
		void OnEnable()
		{
			Dropdown dropdown = GetComponent<Dropdown>();
			if (dropdown == null)
				return;

			string CurrLanguage = LocalizationManager.CurrentLanguage;

            // Loads sources first so the language list is not empty.
            if (LocalizationManager.Sources.Count==0)
                LocalizationManager.UpdateSources();

			List<string> AllLanguages = LocalizationManager.GetAllLanguages();
			
			dropdown.ClearOptions ();
            dropdown.AddOptions(AllLanguages);
            dropdown.value = AllLanguages.IndexOf(CurrLanguage);

			// Removing the listener before adding it stops repeated enables from stacking
			// duplicates.
			dropdown.onValueChanged.RemoveListener(OnValueChanged);
			dropdown.onValueChanged.AddListener(OnValueChanged);
		}



		void OnValueChanged( int index )
		{
			Dropdown dropdown = GetComponent<Dropdown>();

			// A negative index is treated as the first option.
			if (index<0)
			{
				index = 0;
				dropdown.value = index;
			}

			LocalizationManager.CurrentLanguage = dropdown.options [index].text;
		}
	}
}
