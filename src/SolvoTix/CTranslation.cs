using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix
{
	/// <summary>
	/// Texts of the chosen language by key, read from Resources/Translations/&lt;language&gt;.txt: JSON
	/// {"texts":[{"key":..,"text":..},..]}, where an entry may also give its showModifier.
	/// </summary>
	public class CTranslation : MonoSingletonPersistent<CTranslation>
	{
		private const string C_RESOURCES_PATH = "Translations/";

		public enum TextShowModifier
		{
			none
		}

		[Serializable]
		public struct ShowModifier
		{
			public TextShowModifier modifier;
			public float value;
		}

		[Serializable]
		private class CText
		{
			public string key;
			public string text;
			public ShowModifier showModifier;
		}

		[Serializable]
		private class CTexts
		{
			public CText[] texts;
		}

		/// <summary>
		/// Raised after the language changes, for the labels to show the new texts.
		/// </summary>
		public event Action<CTranslation> OnLanguageChanged;

		[SerializeField]
		private string language = "English";

		private Dictionary<string, CText> texts;

		/// <summary>
		/// Null when the key has no text in the language.
		/// </summary>
		public string GetText(string pKey)
		{
			CText text = this.Find(pKey);
			return text != null ? text.text : null;
		}

		public bool GetTextShowModifier(string pKey, out ShowModifier pShowModifier)
		{
			CText text = this.Find(pKey);
			pShowModifier = text != null ? text.showModifier : default(ShowModifier);
			return text != null;
		}

		private CText Find(string pKey)
		{
			// Read on first use: labels may ask before this object's Awake.
			if (this.texts == null)
			{
				this.texts = new Dictionary<string, CText>();
				TextAsset asset = Resources.Load<TextAsset>(C_RESOURCES_PATH + this.language);
				if (asset != null)
				{
					foreach (CText text in JsonUtility.FromJson<CTexts>(asset.text).texts)
					{
						this.texts[text.key] = text;
					}
				}
			}

			CText result;
			return pKey != null && this.texts.TryGetValue(pKey, out result) ? result : null;
		}
	}
}
