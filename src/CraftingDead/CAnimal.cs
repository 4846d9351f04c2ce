using SolvoTix;
using System;
using UnityEngine;

namespace CraftingDead {

    /// <summary>
    /// Trieda reprezentujuca zviera.
    /// </summary>
	public class CAnimal : CNpcBase {

		/// <summary>
		/// Used in place of baseSpeed only while movingState is Running; see the speed override.
		/// </summary>
		[Tooltip("Rychlost behu")]
		[SerializeField]
		protected float runningSpeed;

		private CBlock eatingBlock;

		private bool runAwayFromDamage;

		public override float speed {
			get {
				return movingState == EMovingState.Running ? runningSpeed : baseSpeed;
			}
		}

		protected override void UpdateBehavior() {
			// Random wandering runs only at full health, so a hurt animal keeps the flee behaviour
			// that RunAwayFromDamage drives instead of having it overwritten by a random choice.
			if (damageHandler.health == damageHandler.maxHealth) {
				MakeRandomDecision();
			}
		}

		protected override void ProcessMovingForward() {
			jumping = false;
			RaycastHit hit1, hit2;
			// Knee-height probe; trigger colliders are ignored so they never count as obstacles.
			var frontHit = RaycastFront(0, out hit1) && !hit1.collider.isTrigger; // raycast dopredu v urovni kolien 	

			var frontHitHigh = RaycastFront(1, out hit2) && !hit2.collider.isTrigger; //raycast dopredu vo vyske hlavy	

			// ak je objekt pred vysokym raycastom, zmen smer
			if (frontHitHigh) {
				// At full health a blocked head-height ray leads to a random decision; once hurt
				// the animal turns by at most 45 degrees so it keeps running away.
				if (damageHandler.health == damageHandler.maxHealth) {
					MakeRandomDecision();
				} else {
					SetRotation(FindOtherWayAngle());
				}
			} else if (frontHit) // ak je objekt pred nizkym raycastom, skoc
            {
				// Only the low ray hit, so the obstacle is one block high and can be jumped;
				// FixedUpdate consumes the flag once.
				jumping = true;
			} else {
				// zober poziciu o blok dopredu, posun sa o jeden blok z vysky
				var dir = transform.forward;

				// Tilts the probe direction down, but only dir.x and dir.z set the origin, so the
				// downward cast starts one probe distance ahead of the animal.
				dir.y -= 2f;

				var rayOrigin = transform.position;

				rayOrigin = new Vector3(rayOrigin.x + dir.x * raycastsFrontDelta,
						rayOrigin.y + raycastsHeightDelta,
						rayOrigin.z + dir.z * raycastsFrontDelta);

				// ak pred nami nie je ziadna platforma, zmen smer
				if (!Physics.Raycast(rayOrigin, Vector3.down, 10)) {
					if (damageHandler.health == damageHandler.maxHealth) {
						SetRandomLookingDirection();
					} else {
						SetRotation(FindOtherWayAngle());
					}
				}
			}
		}

		/// <summary>
		/// Resetne vsetky pouzivane animacie.
		/// </summary>
		protected override void ResetAnimations() {
			animator.ResetTrigger(Animations.Idle);
			animator.ResetTrigger(Animations.Walk);
			animator.ResetTrigger(Animations.Eat);
			animator.ResetTrigger(Animations.Run);
		}

		/// <summary>
		/// Reakcia na ziskanie damage
		/// </summary>
		/// <param name="pDamageInfo">Dalsi information about the weapon/bullet/grenade.</param>
		/// <returns><c>true</c>, ak Npc dies from the damage.</returns>
		public override bool GetDamage(DamageInfo pDamageInfo) {
			if (damageHandler.dead) {
				return true;
			}

			// Schedules the flee timer only on the first hit, so repeated hits do not stack
			// timers.
			if (!runAwayFromDamage) {
				runAwayFromDamage = true;
				this.Timer(RunAwayFromDamage, 1, 1, true);
			}

			// A hit ends a meal before it is complete: the grass stays and the animal can eat again.
			if (movingState == EMovingState.Eating) {
				eatingBlock = null;
			}

			// Knockback, death handling and the dead return value come from the base class.
			return base.GetDamage(pDamageInfo);
		}

		/// <summary>
		/// Je volana opakovane po dobu 1s.
		/// </summary>
		private void RunAwayFromDamage() {
			if (damageHandler == null) {
				return;
			}

			// The flee direction is worked out from the position of the last damage source, not
			// from the hit direction.
			var source = damageHandler.lastDamageSource.position;
			if (Vector3.Distance(transform.position, source) < 10) {
				// ak ma npc viac ako 25% zivota, utekaj, inak chod
				var state = ((float)damageHandler.health / damageHandler.maxHealth) > 0.25f ? EMovingState.Running : EMovingState.Moving;
				SetMovingState(state);

				// Looks along the vector from the source to the animal, at our own height so LookAt
				// stays level.
				var pos = transform.position + (transform.position - source);
				pos.y = transform.position.y;

				SetLookingDirection(pos);
			} else {
				MakeRandomDecision();
			}
		}

		/// <summary>
		/// Pokusi sa zjest travu pod zvieratom.
		/// </summary>
		protected void Eat() {
			// A non-null eatingBlock means a meal is already in progress, so a second Eat call
			// does nothing until CompleteEat has run.
			if (eatingBlock == null) {
				// zisti, ci je blok grass
				var pos = transform.position;

				// The cell below the nearest cell to the animal's position.
				eatingBlock = gameController.world.GetBlock((CPosition3)pos + CPosition3.down);

				// ak pod zvieraom nie je grass, nemoze najest
				if (eatingBlock == null || eatingBlock.type != EBlockType.Grass) {
					eatingBlock = null;
					return;
				}

				SetMovingState(EMovingState.Eating);
				velocity = Vector3X.zero;
			}
		}

		/// <summary>
		/// Nahodne rozhodnutie o dalsom spravani.
		/// </summary>
		protected void MakeRandomDecision() {
			// Each branch fires only about once per thousand calls. Update runs every other frame,
			// so a state usually lasts many seconds.
			var random = UnityEngine.Random.value;
			switch (movingState) {
				case EMovingState.Standing:
					if (random < 0.001f) {
						// look at random direction
						SetRandomLookingDirection();
					} else if (random < 0.002f) {
						// try to find something to eat
						Eat();
					} else if (random < 0.003f) {
						// start running
						MoveForward(true, false);
					} else if (random < 0.004f) {
						SetRandomLookingDirection();
						MoveForward(false, false);
					}
					break;

				case EMovingState.Moving: {
					if (random < 0.001f) {
						// Idle koli rande
						SetIdle();
					} else if (random < 0.002f) {
						// zacni bezat
						MoveForward(true, false);
					} else if (random < 0.003f) {
						// try to find grass to eat
						Eat();
					} else if (random < 0.004f) {
						// zvolí si rotáciu v smere (smer jeho pohľadu)
						SetRandomLookingDirection();
					}
					break;
				}

				case EMovingState.Running: {
					if (random < 0.001f) {
						SetIdle();
					} else if (random < 0.002f) {
						// spomal na chodzu
						MoveForward(false, false);
					}
					break;
				}

				// Only here does eating end. CompleteEat uses the eatingBlock that Eat set before it
				// entered this state; a sheep continued eating has none.
				case EMovingState.Eating: {
					if (random < 0.001f) {
						// eating is finished
						CompleteEat();
						SetRandomLookingDirection();
						MoveForward(false, false);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Vyhodnoti zjedenie bloku.
		/// </summary>
		private void CompleteEat() {
			// A sheep continued in the Eating state has no block: it only stops eating.
			if (eatingBlock == null) {
				return;
			}

			// The grass turns to dirt at once. The chunk update makes the change visible.
			eatingBlock.SetBlock(EBlockType.Dirt);
			eatingBlock.chunk.UpdateNext();

			// The timer runs on the controller, not on the animal, so the grass still regrows
			// after 10 seconds if the animal has been destroyed. eatingBlock is cleared only then,
			// so this animal cannot eat again until the regrowth.
			CInGameController.Instance.Timer(() => {
				eatingBlock.SetBlock(EBlockType.Grass);
				eatingBlock.chunk.UpdateNext();
				eatingBlock = null;
			}, 10);
		}
	}
}
