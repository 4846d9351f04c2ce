/*
 * Keeps a text element in sync with the persistent CTranslation singleton. It looks up key on
 * enable, on start and whenever the language-changed event fires, and passes the result to the
 * subclass's SetText.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
	public abstract class CTextMeshTranslationBase : MonoBehaviour
	{
		[Space(10)]
		public            string           key;
		CTranslation                       translation;
		protected         CTranslation.ShowModifier showModifier;

		protected abstract void SetText(string text);

			virtual protected void Awake()
		{
			translation    = MonoSingletonPersistent<CTranslation>.Instance;
		}

		virtual protected void Start()
		{
				OnLanguageChanged( translation );
		}

		virtual protected void OnEnable()
		{
			// Awake runs before OnEnable, so translation is already cached when subscribing.
			translation.OnLanguageChanged += OnLanguageChanged;
			OnLanguageChanged(translation);
		}

		virtual protected void OnDisable()
		{
			translation.OnLanguageChanged -= OnLanguageChanged;
		}

		virtual protected void OnDestroy()
		{
			translation = null;
		}

		virtual protected void OnLanguageChanged( CTranslation trans )
		{
			showModifier.modifier = CTranslation.TextShowModifier.none;
			showModifier.value    = 0;

			string txt = trans.GetText (key);
			// A missing key leaves the current text as it is and showModifier at none.
			if (txt != null) {
				trans.GetTextShowModifier (key, out showModifier);
				SetText (txt);
			}
			
		}

	}
}
