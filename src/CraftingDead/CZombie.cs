using UnityEngine;

namespace CraftingDead {

	/// <summary>
	/// A zombie: goes for the player it sees while it may attack and hits it in
	/// reach; at night it is faster and sees farther.
	/// </summary>
	public class CZombie : CNpcBase {

		[Tooltip("Distance at which it sees the player by day")]
		[SerializeField]
		protected float sightRange;

		[Tooltip("Distance at which it hits the player")]
		[SerializeField]
		protected float attackRange;

		[Tooltip("Seconds between two hits")]
		[SerializeField]
		protected float attackDelay;

		[SerializeField]
		protected int attackDamage;

		/// <summary>
		/// Cleared while the zombies leave the player alone (CNpcManager.IgnorePlayerFor).
		/// </summary>
		public bool attackAtPlayer = true;

		private float lastAttackTime;

		private bool night {
			get {
				return !gameController.dayController.isDay;
			}
		}

		public override float speed {
			get {
				return night ? baseSpeed * CConfigGame.DayNight.C_NIGHT_ZOMBIE_SPEED_RATIO : baseSpeed;
			}
		}

		protected override void UpdateBehavior() {
			var player = gameController.playerManager;
			var target = player.transform.position;
			var range = night ? sightRange * CConfigGame.DayNight.C_NIGHT_VISIBILITY_RANGE_RATIO : sightRange;
			var distance = Vector3.Distance(transform.position, target);

			// Without a target it wanders now and then, like an animal at rest.
			if (!attackAtPlayer || player.dead || !player.gameObject.activeInHierarchy || distance > range) {
				var random = Random.value;
				if (movingState == EMovingState.Attacking || random < 0.001f) {
					SetIdle();
				} else if (random < 0.002f) {
					SetRandomLookingDirection();
					MoveForward(false, false);
				}
				return;
			}

			// The player's height is ignored so the zombie stays upright.
			target.y = transform.position.y;
			SetLookingDirection(target);
			if (distance > attackRange) {
				MoveForward(night, false);
				return;
			}

			SetMovingState(EMovingState.Attacking);
			velocity = Vector3X.zero;
			if (Time.time - lastAttackTime >= attackDelay) {
				lastAttackTime = Time.time;
				player.GetDamage(new DamageInfo(attackDamage, EWeaponType.Hand, 0, transform));
			}
		}

		protected override void ProcessMovingForward() {
			jumping = false;
			if (movingState == EMovingState.Attacking) {
				return;
			}

			RaycastHit hit;
			// A wall at head height turns it aside, an obstacle at knee height only is jumped, and
			// it does not walk off an edge.
			if (RaycastFront(1, out hit) && !hit.collider.isTrigger) {
				SetRotation(FindOtherWayAngle());
			} else if (RaycastFront(0, out hit) && !hit.collider.isTrigger) {
				jumping = true;
			} else {
				var dir = transform.forward;
				var rayOrigin = transform.position + new Vector3(dir.x * raycastsFrontDelta, raycastsHeightDelta, dir.z * raycastsFrontDelta);
				if (!Physics.Raycast(rayOrigin, Vector3.down, 10)) {
					SetRotation(FindOtherWayAngle());
				}
			}
		}

		protected override void ResetAnimations() {
			animator.ResetTrigger(Animations.Idle);
			animator.ResetTrigger(Animations.Walk);
			animator.ResetTrigger(Animations.Attack);
			animator.ResetTrigger(Animations.Run);
		}
	}
}
