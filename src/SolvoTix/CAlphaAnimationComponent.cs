using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
	[RequireComponent(typeof(RectTransform))]
	public class CAlphaAnimationComponent : MonoBehaviour
	{
	    #region Member Properties
		bool inited = false;
	    bool active = false;

		[SerializeField]
		float minAlpha;

		[SerializeField]
		float deltaTime = 1.0f;

		float defaultAlpha;
		
		/// <summary>
		/// Negative blinks forever, zero never starts, and a positive value counts dips. 3 gives
		/// three fades to minAlpha, then a final fade back.
		/// </summary>
		public int counter = - 1;

		RectTransform _rectTransform ;
		RectTransform rectTransform
		{
			get
			{
				if( _rectTransform == null)
					_rectTransform = gameObject.GetComponent<RectTransform>(); 

				return _rectTransform;
			}
		}

		Image _image;
		Image image
		{
			get
			{
				if( _image == null)
					_image = gameObject.GetComponent<Image>(); 

				return _image;
			}
		}

		#endregion
	    #region GB_Methods

		void Start()
		{
			StartBlinking();
		}

		public void StartBlinking()
		{
			StartBlinking( counter );
		}

		public void StartBlinking(int count)
		{
			if( count == 0 )
				return;
		    // This prevents a second tween chain from running alongside the first.
		    if(active)
				return;

			if( inited == false )
			{
				// Needs an Image. The first alpha is captured only once, so later runs always
				// return to it.
				defaultAlpha = image.color.a;
				inited = true;
			}

			counter = count;

			active = true;
			Reset();	

            SetMinAlpha();
        }
	    
        public void StopBlinking()
	    {
		    // The chain ends at the next completed tween, which then fades back to defaultAlpha.
		    active = false;
			Reset();
	    }

		void SetMinAlpha()
		{
			if( active && counter != 0 )
			{
				LeanTween.alpha( rectTransform , minAlpha, deltaTime ).setOnComplete( SetMaxAlpha ).init();

				if( counter > 0 )
					counter--;
			}
		}

		void SetMaxAlpha()
		{
			if( active && counter != 0 )
			{
				LeanTween.alpha( rectTransform , defaultAlpha, deltaTime ).setOnComplete( SetMinAlpha ).init();
			}
			else
			{
				LeanTween.alpha( rectTransform , defaultAlpha , deltaTime).init();
				active = false;
			}
		}

		public void Reset()
		{
			if( inited == false )
				return;

            Color c = image.color;
			c.a = defaultAlpha;

			image.color = c;
		}
	    #endregion
	}	
}
