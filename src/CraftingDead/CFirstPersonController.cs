using System;
using SolvoTix;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

namespace CraftingDead
{
	/// <summary>
	/// Walks the player (its own object) from the joystick. The player has no physics body, so
	/// falling, stepping up and climbing are worked out here with ray casts against the chunk
	/// colliders. The player's position is the middle of its lower cell; its body fills two cells.
	/// </summary>
	public class CFirstPersonController : CMonoBehaviour
	{
		private const float C_GRAVITY = 20f;
		// The body passes through trigger boxes (plants, ladders), as a character controller does.
		private const QueryTriggerInteraction C_SOLID = QueryTriggerInteraction.Ignore;

		[SerializeField]
		private Joystick joystick;
		[Tooltip("Blocks per second at full joystick")]
		[SerializeField]
		private float walkSpeed = 4f;
		[SerializeField]
		private float climbSpeed = 2f;
		[Tooltip("Distance kept from walls")]
		[SerializeField]
		private float radius = 0.3f;

		#region Callbacks set by CPlayerManager
		public Action<int> setAnimation;
		public Action<Vector3> checkSpikes;
		public Func<Vector3, bool> canClimbFunc;
		public Func<Vector3, bool> canJumpOver;
		public Func<Vector3, bool> isStillOnClimbObjFunc;
		#endregion

		private CInGameController gameController;
		private bool highJumping;
		private bool flyMode;
		private bool climbing;
		private float fallSpeed;
		private int animationIndex;

		/// <summary>
		/// High jumps: steps up to two blocks.
		/// </summary>
		public void Fly()
		{
			this.highJumping = true;
		}

		/// <summary>
		/// Flying follows the camera's pitch, through blocks and without gravity.
		/// </summary>
		public void TurnFlyMode(bool pFlyMode)
		{
			this.flyMode = pFlyMode;
		}

		private void Awake()
		{
			this.gameController = MonoSingleton<CInGameController>.GetInstance();
		}

		private void Update()
		{
			if (this.gameController.paused)
			{
				return;
			}

			Vector2 input = this.joystick.direction;
			// 0 is the joystick at rest, 1 moved; the hand animation changes only with the state.
			int index = input.x != 0f || input.y != 0f ? 1 : 0;
			if (index != this.animationIndex)
			{
				this.animationIndex = index;
				this.setAnimation(index);
			}

			float step = this.walkSpeed * Time.deltaTime;
			Vector3 position = this.transform.position;
			if (this.flyMode)
			{
				Transform view = this.gameController.handPicker.transform;
				this.transform.position = position + (view.forward * input.y + view.right * input.x) * step;
				return;
			}

			Vector3 move = (this.transform.forward * input.y + this.transform.right * input.x) * step;
			// Axis by axis, so the player slides along a wall it walks into at an angle.
			position = this.Walk(position, new Vector3(move.x, 0f, 0f));
			position = this.Walk(position, new Vector3(0f, 0f, move.z));
			position = this.Fall(position, input.y);
			this.transform.position = position;
			this.checkSpikes(position);
		}

		private Vector3 Walk(Vector3 pPosition, Vector3 pMove)
		{
			float distance = pMove.magnitude;
			if (distance == 0f)
			{
				return pPosition;
			}

			Vector3 direction = pMove / distance;
			if (!this.IsBlocked(pPosition, direction, distance))
			{
				return pPosition + pMove;
			}

			// Stepping up onto the obstacle needs room for the body over it and above the head.
			for (int height = 1; height <= (this.highJumping ? 2 : 1); height++)
			{
				Vector3 raised = pPosition + Vector3.up * height;
				if (Physics.Raycast(pPosition + Vector3.up * 1.3f, Vector3.up, height, Physics.DefaultRaycastLayers, C_SOLID))
				{
					break;
				}
				if (!this.IsBlocked(raised, direction, distance) && this.canJumpOver(direction + Vector3.up * (height - 1)))
				{
					return raised + pMove;
				}
			}
			return pPosition;
		}

		/// <summary>
		/// Rays just above the feet and through the upper cell, reaching the move plus the radius.
		/// </summary>
		private bool IsBlocked(Vector3 pPosition, Vector3 pDirection, float pDistance)
		{
			return Physics.Raycast(pPosition + Vector3.down * 0.4f, pDirection, pDistance + this.radius, Physics.DefaultRaycastLayers, C_SOLID)
				|| Physics.Raycast(pPosition + Vector3.up * 1.3f, pDirection, pDistance + this.radius, Physics.DefaultRaycastLayers, C_SOLID);
		}

		private Vector3 Fall(Vector3 pPosition, float pForward)
		{
			Vector3 forward = this.transform.forward;
			// On a ladder the joystick moves the player up and down, and it does not fall.
			this.climbing = this.climbing ? this.isStillOnClimbObjFunc(forward) : pForward > 0f && this.canClimbFunc(forward);
			if (this.climbing)
			{
				this.fallSpeed = 0f;
				return pPosition + Vector3.up * pForward * this.climbSpeed * Time.deltaTime;
			}

			RaycastHit hit;
			// Nothing below: the chunk's collider is not built yet, so the player waits.
			if (!Physics.Raycast(pPosition, Vector3.down, out hit, 1000f, Physics.DefaultRaycastLayers, C_SOLID))
			{
				this.fallSpeed = 0f;
				return pPosition;
			}

			// The feet are half a block under the position.
			float ground = hit.point.y + 0.5f;
			this.fallSpeed += C_GRAVITY * Time.deltaTime;
			pPosition.y -= this.fallSpeed * Time.deltaTime;
			if (pPosition.y <= ground)
			{
				pPosition.y = ground;
				this.fallSpeed = 0f;
			}
			return pPosition;
		}
	}
}
