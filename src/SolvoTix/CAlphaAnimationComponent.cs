/*
 * Blinks a UI Image by tweening its RectTransform's alpha between minAlpha and the alpha the Image
 * had when blinking first started. LeanTween completion callbacks alternate SetMinAlpha and
 * SetMaxAlpha to form the chain. StartBlinking records the default alpha once, restores it and
 * starts the chain, and StopBlinking cancels the current tween and restores it.
 */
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
		/// -1 blinks until StopBlinking; 0 makes StartBlinking do nothing.
		/// </summary>
		public int counter = - 1;

		// The running count, so counter stays as configured for later starts.
		int currentCounter;
		LTDescr tween;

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
			// A zero count is a no-op, and a blink already running is not restarted or re-counted.
			if( count == 0 )
				return;
		    if(active)
				return;

			if( inited == false )
			{
				defaultAlpha = image.color.a;
				inited = true;
			}

			currentCounter = count;

			active = true;
			Reset();	

            SetMinAlpha();
        }
	    
        public void StopBlinking()
	    {
		    // The running tween is cancelled, so a later start runs its own chain alone.
		    active = false;
			if( tween != null )
				tween.cancel();
			Reset();
	    }

		void SetMinAlpha()
		{
			if( active && currentCounter != 0 )
			{
				tween = LeanTween.alpha( rectTransform , minAlpha, deltaTime ).setOnComplete( SetMaxAlpha );
				tween.init();

				// Only positive counts are decremented, so -1 never reaches 0. With count 2: dip
				// (2→1), back, dip (1→0), then SetMaxAlpha sees 0 and ends.
				if( currentCounter > 0 )
					currentCounter--;
			}
		}

		void SetMaxAlpha()
		{
			if( active && currentCounter != 0 )
			{
				tween = LeanTween.alpha( rectTransform , defaultAlpha, deltaTime ).setOnComplete( SetMinAlpha );
				tween.init();
			}
			else
			{
				// The last leg fades back to the default alpha and clears active so StartBlinking
				// can run again.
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
