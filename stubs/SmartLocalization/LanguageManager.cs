// Stand-in for the SmartLocalization plugin: one language at a time, read from plain key=value files.
/*
 * The language files are <code>.txt in the folder "Localization" next to the running assembly, one
 * "key=value" a line: the first '=' splits, the key is trimmed, the value is kept as written; blank
 * lines and lines starting with '#' are skipped. The manager is created on first use of Instance and
 * loads "en" then. ChangeLanguage loads another file and raises OnChangeLanguage; a code with no file
 * leaves the current language in place and raises nothing. GetTextValue answers null for a key the
 * current language does not hold.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace SmartLocalization
{
	public delegate void ChangeLanguageEventHandler(LanguageManager languageManager);

	public class LanguageManager
	{
		const string DefaultLanguage = "en";

		static LanguageManager instance;

		Dictionary<string, string> texts = new Dictionary<string, string>();

		public event ChangeLanguageEventHandler OnChangeLanguage;

		LanguageManager()
		{
			Load(DefaultLanguage);
		}

		public static LanguageManager Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new LanguageManager();
				}
				return instance;
			}
		}

		public static bool HasInstance
		{
			get { return instance != null; }
		}

		public void ChangeLanguage(string code)
		{
			if (Load(code) && OnChangeLanguage != null)
			{
				OnChangeLanguage(this);
			}
		}

		public string GetTextValue(string key)
		{
			string value;
			if (key != null && texts.TryGetValue(key, out value))
			{
				return value;
			}
			return null;
		}

		bool Load(string code)
		{
			if (string.IsNullOrEmpty(code))
			{
				return false;
			}
			string path = Path.Combine(AppContext.BaseDirectory, "Localization", code + ".txt");
			if (!File.Exists(path))
			{
				return false;
			}
			Dictionary<string, string> loaded = new Dictionary<string, string>();
			foreach (string line in File.ReadAllLines(path))
			{
				if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
				{
					continue;
				}
				int split = line.IndexOf('=');
				if (split > 0)
				{
					loaded[line.Substring(0, split).Trim()] = line.Substring(split + 1);
				}
			}
			texts = loaded;
			return true;
		}
	}
}
