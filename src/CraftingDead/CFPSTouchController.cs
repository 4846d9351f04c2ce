using SolvoTix;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace CraftingDead
{
	/// <summary>
	/// Reads the finger that aims and looks (the first one that did not begin on the joystick): a
	/// short touch is a tap, a resting one a hold, and dragging it turns the player
	/// and the camera.
	/// </summary>
	public class CFPSTouchController : CMonoBehaviour
	{
		private const int C_NO_FINGER = -1;
		private const float C_MAX_PITCH = 80f;

		[SerializeField]
		private Joystick joystick;
		[Tooltip("Seconds a touch rests before it is a hold")]
		[SerializeField]
		private float holdTime = 0.3f;
		[Tooltip("Pixels a touch may move and still be a tap or a hold")]
		[SerializeField]
		private float dragThreshold = 10f;

		private CInGameController gameController;
		private int fingerId = C_NO_FINGER;
		private float touchStartTime;
		private float dragged;

		public Vector2 lastTouchPos { get; private set; }
		public bool isTap { get; private set; }
		public bool isHold { get; private set; }
		public bool isAnyTouch { get; private set; }

		private void Awake()
		{
			this.gameController = MonoSingleton<CInGameController>.GetInstance();
			// Until the first touch the hand aims at the middle of the screen.
			this.lastTouchPos = new Vector2(Screen.width / 2f, Screen.height / 2f);
		}

		private void Update()
		{
			this.isTap = false;
			this.isHold = false;
			this.isAnyTouch = false;
			bool found = false;
			if (!this.gameController.paused)
			{
				for (int i = 0; i < Input.touchCount && !found; i++)
				{
					Touch touch = Input.GetTouch(i);
					found = this.Follow(touch.fingerId, touch.phase, touch.position);
				}
			}
			if (!found)
			{
				this.fingerId = C_NO_FINGER;
			}
		}

		/// <summary>
		/// Takes a pointer's state of this frame; false when it is not the aiming one.
		/// </summary>
		private bool Follow(int pId, TouchPhase pPhase, Vector2 pPosition)
		{
			if (pPhase == TouchPhase.Began && this.fingerId == C_NO_FINGER
				&& !RectTransformUtility.RectangleContainsScreenPoint((RectTransform)this.joystick.transform, pPosition))
			{
				this.fingerId = pId;
				this.touchStartTime = Time.time;
				this.dragged = 0f;
			}
			else if (pId != this.fingerId)
			{
				return false;
			}
			else
			{
				Vector2 delta = pPosition - this.lastTouchPos;
				this.dragged += delta.magnitude;
				this.Turn(delta);
			}

			bool ended = pPhase == TouchPhase.Ended || pPhase == TouchPhase.Canceled;
			bool still = this.dragged <= this.dragThreshold;
			bool rested = Time.time - this.touchStartTime >= this.holdTime;
			this.lastTouchPos = pPosition;
			this.isAnyTouch = true;
			this.isTap = ended && still && !rested;
			this.isHold = !ended && still && rested;
			if (ended)
			{
				this.fingerId = C_NO_FINGER;
			}
			return true;
		}

		private void Turn(Vector2 pDelta)
		{
			// At the default sensitivity of 60 a drag across the whole screen turns half round.
			float scale = MonoSingletonPersistent<CCraftingDead>.Instance.sensitivity * 3f / Screen.width;
			this.gameController.playerManager.transform.Rotate(Vector3.up, pDelta.x * scale);
			Transform view = this.gameController.handPicker.transform;
			float pitch = view.localEulerAngles.x;
			if (pitch > 180f)
			{
				pitch -= 360f;
			}
			view.localEulerAngles = new Vector3(Mathf.Clamp(pitch - pDelta.y * scale, -C_MAX_PITCH, C_MAX_PITCH), 0f, 0f);
		}

		/// <summary>
		/// The side the player looks to.
		/// </summary>
		public EDirection GetPlayerDirection()
		{
			Vector3 forward = this.gameController.playerManager.transform.forward;
			if (Mathf.Abs(forward.x) > Mathf.Abs(forward.z))
			{
				return forward.x > 0f ? EDirection.Right : EDirection.Left;
			}
			return forward.z > 0f ? EDirection.Back : EDirection.Front;
		}

		/// <summary>
		/// Turns a held block's side, set as if the player looked to Front, with the player's
		/// heading. Up, Down and Default stay as they are.
		/// </summary>
		public EDirection ComputeBlockDirection(EDirection pFrontSide)
		{
			return CUtility.RotateEDirection(pFrontSide, (ERotation)(int)CUtility.ConvertDirectionIntoFloat(this.GetPlayerDirection()));
		}
	}
}
