/*
 * Snapshots a transform's local position, scale and rotation, plus sizeDelta for UI elements, and
 * puts them back each time the object is re-enabled. The first OnEnable only records the snapshot,
 * and every later OnEnable restores it, using the RectTransform path when one exists. Calling
 * SetDefaultTransform re-records the current pose as the new default.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
	public class CRestoreDefaultTransform : MonoBehaviour
	{
	    #region Member Properties
		bool inited = false;

		Vector2    defaultSize;
		Vector3    defaultPosition;
		Vector3    defaultScale;
		Quaternion defaultRotation;

		Transform _transformComponent;
		Transform transformComponent
		{
			get
			{
				if( _transformComponent == null )
				{
					_transformComponent = gameObject.GetComponent<Transform>();
				}

				return _transformComponent;
			}
		}

		RectTransform _rectTransformComponent;
		RectTransform rectTransformComponent
		{
			get
			{
				if( _rectTransformComponent == null )
				{
					_rectTransformComponent = gameObject.GetComponent<RectTransform>();
				}

				return _rectTransformComponent;
			}
		}
		#endregion
	
	    #region GB_Methods

        private void OnEnable()
        {
			// The first enable captures rather than restores, so the pose at that moment becomes
			// the default.
			if( inited == false )
			{
				SetDefaultTransform();
				return;
			}

			if( rectTransformComponent != null )
			{
				rectTransformComponent.localPosition = defaultPosition;
				rectTransformComponent.localScale    = defaultScale;
				rectTransformComponent.localRotation = defaultRotation;
				// sizeDelta is restored only on this path, because plain Transforms have no size
				// to record.
				rectTransformComponent.sizeDelta     = defaultSize;
			}
			else
			{
				transformComponent.localPosition     = defaultPosition;
				transformComponent.localScale        = defaultScale;
				transformComponent.localRotation     = defaultRotation;

			}
        }

		public void SetDefaultTransform()
		{
		    if( rectTransformComponent != null )
		    {
			    // The static type RectTransform selects the overload that also saves sizeDelta.
			    SetDefaultTransform( rectTransformComponent );
		    }
			else
			{
			    SetDefaultTransform( transformComponent );
			}
		}

		public void SetDefaultTransform( Transform transform )
		{
			defaultPosition = transform.localPosition;
			defaultScale    = transform.localScale;
			defaultRotation = transform.localRotation;

			inited          = true;
		}

		public void SetDefaultTransform( RectTransform transform )
		{
			defaultPosition = transform.localPosition;
			defaultScale    = transform.localScale;
			defaultRotation = transform.localRotation;
			defaultSize     = transform.sizeDelta;

			inited          = true;
		}
	    #endregion
	}
}
