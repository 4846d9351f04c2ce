/*
 * Pulses the object's local scale between its scale at first start and pulseScale, chaining
 * LeanTween callbacks through PulseUp and PulseDown. Pulsing begins automatically only when
 * autoActive is set; otherwise callers use StartPulse. A positive counter limits the pulses, a
 * negative one loops until StopPulse, and zero does nothing. ignoreTimescale is passed to every
 * tween so pulsing can continue while time is paused.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
	public class CScaleAnimationComponent : MonoBehaviour
	{
	    #region Member Properties
		bool inited             = false;
	    bool active             = false;
		
		[Tooltip("Zda ma probihat i kdyz je timescale nule")]
		[SerializeField]
		bool ignoreTimescale;

		/// <summary>
		/// This is an absolute target scale, not a multiplier of the default.
		/// </summary>
		public Vector3 pulseScale = Vector3.one * 2;
		
		[SerializeField]
		float deltaTime  = 1.0f;

		[Tooltip("Zda se ma animace spustit automaticky na startu")]
		[SerializeField]
		bool  autoActive   = true;
		
		public int counter = -1;

		Vector3 defaultScale;

		// The running count; counter keeps the configured one for later starts.
		int currentCounter;
		LTDescr tween;
		#endregion
	    #region GB_Methods
		void Start()
		{
			if( autoActive )
			{
		    	StartPulse();
			}
		}

		public void StartPulse()
		{
			StartPulse( counter );
		}

		public void StartPulse(int count)
		{
			if( count == 0 )
				return;
		    if(active)
				return;

			if( inited == false )
			{
				defaultScale = gameObject.transform.localScale;
				inited       = true;
			}
			else
			{
				// A restart snaps to defaultScale first, so each run starts from the same size.
				Reset();
			}

			currentCounter = count;
			active  = true;
			PulseUp ();
        }

	    public void StopPulse()
	    {
		    active = false;
			if( tween != null )
				tween.cancel();
			Reset();
	    }

	    void PulseUp()
	    {
			if( active && currentCounter != 0 )
			{
				tween = LeanTween.scale( gameObject , pulseScale, deltaTime ).setIgnoreTimeScale(ignoreTimescale).setOnComplete( PulseDown );
				tween.init();

				// Count 3 gives three pulses: 3→2→1→0, after which PulseDown returns to the
				// default and clears active.
				if( currentCounter > 0 )
					currentCounter--;
			}
	    }

	    void PulseDown()
	    {
			if( active && currentCounter != 0 )
			{
				tween = LeanTween.scale( gameObject , defaultScale , deltaTime ).setIgnoreTimeScale(ignoreTimescale).setOnComplete( PulseUp );
				tween.init();
			}
			else
			{
                LeanTween.scale( gameObject, defaultScale, deltaTime ).setIgnoreTimeScale(true).setIgnoreTimeScale(ignoreTimescale).init();
				active = false;
			}
	    }

	    public void Reset()
	    {
			if( inited == false )
				return;

			gameObject.transform.localScale = defaultScale;
	    }
	    #endregion
	}
}
