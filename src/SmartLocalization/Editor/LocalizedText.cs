/*
 * Keeps a UI Text showing the LanguageManager value for localizedKey. Start subscribes to language
 * changes and applies the current value once. OnDestroy removes the subscription.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
	[RequireComponent(typeof(Text))]
	public class LocalizedText : MonoBehaviour
	{
		private Text textObject;

		public string localizedKey = "INSERT_KEY_HERE";

		private void OnChangeLanguage(LanguageManager languageManager)
		{
			textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
		}

		private void OnDestroy()
		{
			// HasInstance is checked first, so unsubscribing is skipped when no manager exists.
			if (LanguageManager.HasInstance)
			{
				LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
			}
		}

		private void Start()
		{
			textObject = GetComponent<Text>();
			LanguageManager instance = LanguageManager.Instance;
			instance.OnChangeLanguage += OnChangeLanguage;
			OnChangeLanguage(instance);
		}
	}
}
