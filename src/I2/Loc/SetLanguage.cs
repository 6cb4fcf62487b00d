/*
 * When ApplyLanguage runs, it sets I2 Localization's current language to _Language only if the
 * manager has that language; otherwise nothing changes.
 */
#pragma warning disable CS0168, CS0219, CS0414, CS0618, CS1030
using UnityEngine;
using UnityEngine.UI;

namespace I2.Loc
{
   [AddComponentMenu("I2/Localization/SetLanguage Button")]
   public class SetLanguage : MonoBehaviour
   {
		public string _Language;
    
		void OnClick ()
        {
			ApplyLanguage();
        }

		public void ApplyLanguage()
        {
			if (LocalizationManager.HasLanguage (_Language))
				LocalizationManager.CurrentLanguage = _Language;
        }
    }
}
