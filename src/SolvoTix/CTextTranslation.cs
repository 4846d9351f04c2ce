/*
 * Shows translated strings in a sibling UI Text component, which is fetched on first use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
    public class CTextTranslation : CTextMeshTranslationBase
    {
		#region Member Properties
		Text _textComponent ;
		protected Text textComponent
		{
			get 
			{
				if(_textComponent == null)
				{
					_textComponent = GetComponent<Text>();	
				}
				return _textComponent;
			}
		}
		#endregion
	
		#region GB_Methods
        protected override void SetText(string text)
        {
            // A null string leaves the existing text unchanged.
            if (text == null)
            {
                return;
            }
            textComponent.text = text;
        }
		#endregion
    }    
}
