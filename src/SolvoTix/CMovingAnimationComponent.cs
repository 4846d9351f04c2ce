/*
 * Moves the object back and forth between its local position at first start and that position
 * offset by deltaPosition. LeanTween callbacks alternate Move and MoveBack to form the chain.
 * Positive counts limit the out-and-back trips, negative ones loop until StopMoving, and zero does
 * nothing. A restart snaps back to the stored default first.
 */
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
	public class CMovingAnimationComponent : MonoBehaviour
	{
	    #region Member Properties
		bool inited             = false;
	    bool active             = false;
		
		[SerializeField]
		Vector2 deltaPosition;

		[SerializeField]
		float deltaTime  = 1.0f;

		[SerializeField]
		int counter    = -1;

		Vector3 defaultPosition;
		Vector3 newPosition;

		// The running count; counter keeps the configured one for later starts.
		int currentCounter;
		LTDescr tween;

		#endregion
	    #region GB_Methods
		void Start()
		{
			StartMoving();
		}

		public void StartMoving()
		{
			StartMoving( counter );
		}

		public void StartMoving(int count)
		{
			if( count == 0 )
				return;
		    if(active)
				return;

			if( inited == false )
			{
				defaultPosition = gameObject.transform.localPosition;
				// The target is fixed at first start, so changing deltaPosition afterwards has no
				// effect.
				newPosition     = defaultPosition + (Vector3)deltaPosition;
				inited          = true;
			}
			else
			{
				Reset();
			}

			currentCounter = count;
			active  = true;
			Move ();
        }

	    public void StopMoving()
	    {
		    active = false;
			if( tween != null )
				tween.cancel();
			Reset();
	    }

	    void Move()
	    {
			if( active && currentCounter != 0 )
			{
				tween = LeanTween.moveLocal( gameObject , newPosition, deltaTime ).setOnComplete( MoveBack );
				tween.init();

				// With count 1: out (1→0), then MoveBack sees 0, returns home and clears active.
				if( currentCounter > 0 )
					currentCounter--;
			}
	    }

	    void MoveBack()
	    {
			if( active && currentCounter != 0 )
			{
				tween = LeanTween.moveLocal( gameObject , defaultPosition , deltaTime ).setOnComplete( Move );
				tween.init();
			}
			else
			{
                LeanTween.moveLocal( gameObject, defaultPosition, deltaTime ).init();
				active = false;
			}
	    }

	    public void Reset()
	    {
			if( inited == false )
				return;

			gameObject.transform.localPosition = defaultPosition;
	    }
	    #endregion
	}	
}
