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

		public LocalizedText()
		{
		}

		private void OnChangeLanguage(LanguageManager languageManager)
		{
			this.textObject.text = LanguageManager.Instance.GetTextValue(this.localizedKey);
		}

		private void OnDestroy()
		{
			// HasInstance is checked first, so unsubscribing is skipped when no manager exists.
			if (LanguageManager.HasInstance)
			{
				LanguageManager.Instance.OnChangeLanguage -= new ChangeLanguageEventHandler(this.OnChangeLanguage);
			}
		}

		private void Start()
		{
			this.textObject = base.GetComponent<Text>();
			LanguageManager instance = LanguageManager.Instance;
			instance.OnChangeLanguage += new ChangeLanguageEventHandler(this.OnChangeLanguage);
			this.OnChangeLanguage(instance);
		}
	}
}
