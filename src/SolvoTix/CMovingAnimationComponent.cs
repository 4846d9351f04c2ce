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

		Vector2 defaultPosition;
		Vector2 newPosition;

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
				// Captured only once. With start (0,0) and deltaPosition (10,0), the element moves
				// between (0,0) and (10,0).
				defaultPosition = (Vector2)gameObject.transform.localPosition;
				newPosition     = defaultPosition + deltaPosition;
				inited          = true;
			}
			else
			{
				// Later starts snap back to the start first, so each run begins from rest.
				Reset();
			}

			counter = count;
			active  = true;
			Move ();
        }

	    public void StopMoving()
	    {
		    active = false;
			Reset();
	    }

	    void Move()
	    {
			if( active && counter != 0 )
			{
				LeanTween.moveLocal( gameObject , (Vector3)newPosition, deltaTime ).setOnComplete( MoveBack ).init();

				if( counter > 0 )
					counter--;
			}
	    }

	    void MoveBack()
	    {
			if( active && counter != 0 )
			{
				LeanTween.moveLocal( gameObject , (Vector3)defaultPosition , deltaTime ).setOnComplete( Move ).init();
			}
			else
			{
                LeanTween.moveLocal( gameObject, (Vector3)defaultPosition, deltaTime ).init();
				active = false;
			}
	    }

	    public void Reset()
	    {
			if( inited == false )
				return;

			gameObject.transform.localPosition = (Vector3)defaultPosition;
	    }
	    #endregion
	}	
}
