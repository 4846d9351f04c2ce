using SolvoTix;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CraftingDead {

    /// <summary>
    /// Abstraktna trieda reprezentujuca NPC.
    /// </summary>
    public abstract class CNpcBase : CMonoBehaviour, IDamageable {

        /// <summary>
        /// Each physics step knockback velocity is multiplied by this value. Example: 0.5 drops
        /// below 0.01 after about 25 steps.
        /// </summary>
        private const float inertiaFactor = 0.85f;

        [SerializeField]
        [Tooltip("Maximalny zivot")]
        protected short maxHealth;

        [Tooltip("Brnenie")]
        [SerializeField]
        protected short armor;

        [SerializeField]
        [Tooltip("Zakladna rychlost")]
        protected float baseSpeed;

        [Tooltip("")]
        [SerializeField]
        protected float jumpSpeed;

        [Tooltip("Typ npc")]
        [SerializeField]
        protected ENpcType npcType;

        [SerializeField]
        [Tooltip("Co hrac dostane")]
        private EBlockType[] reward;

        [Tooltip("Jakou ma hrac sanci, ze predmet dostane")]
        [SerializeField]
        private float[] rewardProbability;

        [SerializeField]
        [Tooltip("Dlzka raycastov")]
        protected float raycastsLength;

        [Tooltip("Delta vysky raycastov")]
        [SerializeField]
        protected float raycastsHeightDelta;

        [SerializeField]
        [Tooltip("Delta vysky raycastov")]
        protected float raycastsFrontDelta;

        [SerializeField]
        protected Renderer meshRenderer;

        [SerializeField]
        protected Rigidbody rigidbody;

        [SerializeField]
        protected Animator animator;

        [SerializeField]
        protected Collider collider;

        protected CInGameController gameController;

        protected GameObject groundGO;

        protected Vector3 velocity;

        protected bool externalForce;

        private bool canGetDamage = true;

        protected bool damageObjectsInFront;

        protected Vector3 jumpVec;

        protected bool jumping;

        /// <summary>
        /// Damage dealt back to a spike block each time it hurts an NPC.
        /// </summary>
        private readonly DamageInfo spikesDamageInfo = new DamageInfo(1, EWeaponType.Hand, 0, null);

        /// <summary>
        /// Typ npc.
        /// </summary>
        /// <value>The type.</value>
        public ENpcType type {
            get {
                return npcType;
            }
        }

        /// <summary>
        /// Instancia damage handlera.
        /// </summary>
        /// <value>The damage handler.</value>
        public CDamageEnemyHandler damageHandler {
            get;
            private set;
        }

        /// <summary>
        /// Je npc mrtvy?
        /// </summary>
        public bool dead {
            get {
                return damageHandler.dead;
            }
        }

        /// <summary>
        /// Je npc nazive?
        /// </summary>
        protected bool alive {
            get {
                return damageHandler.alive;
            }
        }

        /// <summary>
        /// Aktualny stav.
        /// </summary>
        public EMovingState movingState {
            get;
            protected set;
        }

        /// <summary>
        /// Vracia rychlost npc.
        /// </summary>
        /// <value>The speed.</value>
        public virtual float speed {
            get {
                return baseSpeed;
            }
        }

        protected void Awake() {
            gameController = SolvoTix.MonoSingleton<CInGameController>.GetInstance();
            // Computed once, so a change to jumpSpeed after Awake has no effect.
            jumpVec = Vector3.up * jumpSpeed;
        }

        /// <summary>
        /// Respawnuje Npc na dane miesto, urci mu damegeHandler  a zakladny stav.
        /// </summary>
        /// <param name="pMovingState">Moving state.</param>
        /// <param name="pDamageHandler">Damage handler.</param>
        public void Spawn(EMovingState pMovingState, CDamageEnemyHandler pDamageHandler = null) {
            // A saved handler keeps the loaded health; otherwise the NPC starts fresh from
            // maxHealth and armor.
            damageHandler = pDamageHandler ?? new CDamageEnemyHandler(maxHealth, armor, false);
            velocity = Vector3X.zero;
            SetMovingState(pMovingState);
        }

        private bool evenFrame;

        /// <summary>
        /// Updateovacia metoda.
        /// </summary>
        protected void Update() {
            // While knockback is active the AI is frozen so it cannot overwrite the knockback
            // velocity.
            if (gameController.paused || externalForce || damageHandler.dead) {
                return;
            }

            // The AI runs only on every second frame, which halves how often per second decisions
            // are made.
            if (evenFrame) {
                evenFrame = false;
                return;
            }

            evenFrame = true;

            if (movingState == EMovingState.Moving || movingState == EMovingState.Running || movingState == EMovingState.Attacking) {
                ProcessMovingForward();
            }

            UpdateBehavior();
        }

        private void FixedUpdate() {
            if (gameController.paused) {
                return;
            }

            // Velocity is a displacement per physics step added straight to the position, not a
            // force.
            rigidbody.position += velocity;

            if (jumping) {
                // A jump is a single teleport upward and forward in one step, not an arc.
                rigidbody.position += jumpVec + transform.forward;
                jumping = false;
            }

            // Once the push decays below 0.01 the NPC stops and, if it is still alive, returns to
            // Standing, which lets the AI in Update run again.
            if (externalForce) {
                if (velocity.magnitude > 0.01f) {
                    velocity *= inertiaFactor;
                } else {
                    velocity = Vector3X.zero;
                    externalForce = false;
                    if (alive) {
                        SetMovingState(EMovingState.Standing);
                    }
                }
            }
        }

        private void OnCollisionEnter(Collision collision) {
            // Only solid box colliders are checked. Their centre is taken as the block position
            // for the spike lookup.
            if (collision.collider is BoxCollider && !collision.collider.isTrigger && canGetDamage) {
                var pos = ((BoxCollider)collision.collider).center + collision.transform.position;
                CheckSpikes(pos);
            }
        }

        /// <summary>
        /// Zresetne animacie Npc.
        /// </summary>
        protected virtual void ResetAnimations() { }

        /// <summary>
        /// Spusti animaciu.
        /// </summary>
        /// <param name="pAnimation">Element of enum from Animations class.</param>
        /// <param name="pAnimSpeed">Speed of the animation.</param>
        protected void Animate(int pAnimation, float pAnimSpeed = 1) {
            if (animator == null) {
                return;
            }

            // Clears the other triggers first so that queued triggers cannot fire the wrong
            // animation.
            ResetAnimations();
            animator.SetTrigger(pAnimation);
            animator.speed = pAnimSpeed;
        }

        /// <summary>
        /// The Npc ziska damage.
        /// </summary>
        /// <param name="pDamageInfo">Dalsi information about the weapon/bullet/grenade.</param>
        /// <returns><c>true</c>, ak Npc died from the damage.</returns>
        public virtual bool GetDamage(DamageInfo pDamageInfo) {
            if (damageHandler.dead) {
                return true;
            }

            damageHandler.Damage(pDamageInfo);

            if (pDamageInfo.source.IsNotNull()) {
                // Knockback points away from the source. Force scales only the horizontal part,
                // and the 0.2 lift per step is fixed.
                var direction = (transform.position - pDamageInfo.source.position).normalized;
                direction.x *= pDamageInfo.force;
                direction.y = 0.2f;
                direction.z *= pDamageInfo.force;

                velocity = direction;
                externalForce = true;
                SetMovingState(EMovingState.Standing);
            } else {
                // With no source the NPC is pushed back slightly along its own backward direction.
                velocity = -transform.forward * 0.1f;
                externalForce = true;
                SetMovingState(EMovingState.Standing);
            }

            // The knockback is still applied before the death check, so a dying NPC also gets
            // pushed.
            if (damageHandler.dead) {
                OnNpcDied();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Volana pri smrti.
        /// </summary>
        protected virtual void OnNpcDied() {
            SetMovingState(EMovingState.Dead);
            // Freeing the constraints lets the body tip over while it tilts to 300 degrees around
            // X.
            rigidbody.constraints = RigidbodyConstraints.None;
            var angles = transform.localEulerAngles;
            angles.x = 300;
            LTDescr tween = LeanTween.rotateLocal(gameObject, angles, 0.2f);
            tween.setOnComplete(() => StartCoroutine(DeathCoroutine()));
        }

        /// <summary>
        /// Posle NPC preč.
        /// </summary>
        /// <returns>Coruitine</returns>
        private IEnumerator DeathCoroutine() {
            yield return new WaitForSeconds(1);
            // Turning the collider off before Destroy stops anything from hitting the body in that
            // frame.
            collider.enabled = false;
            Destroy(gameObject);
        }

        /// <summary>
        /// Every destroy path removes the NPC from the manager list, including chunk unloads and
        /// deaths.
        /// </summary>
        private void OnDestroy() {
            if (gameController != null && gameController.npcManager != null) {
                gameController.npcManager.OnNpcDied(this);
            }
        }

        /// <summary>
        /// Najde pozitivny alebo negativy uhol pre zvolnu otocku.
        /// </summary>
        /// <returns>Uhol pre zvolnu otocku.</returns>
        protected float FindOtherWayAngle() {
            var sourcePos = transform.position;
            var dest = transform.forward + sourcePos;

            for (int i = 0; i < 3; i++) {
                var angle = Random.Range(-45f, 45f);
                // Tries up to 3 random angles within plus or minus 45 degrees and keeps the first
                // whose ray hits something. If none hits, a fresh random angle is returned.
                if (Physics.Raycast(sourcePos, CUtility.RotatePointAroundPivot(dest, sourcePos, new Vector3(0, angle, 0)) - sourcePos, raycastsLength)) {
                    return angle;
                }
            }

            return Random.Range(-45f, 45f);
        }

        /// <summary>
        /// Nastavi Npc aktualny stav.
        /// </summary>
        protected virtual void SetMovingState(EMovingState pState) {
            // A repeat of the same state is ignored, so an animation is not restarted.
            if (movingState == pState) {
                return;
            }

            movingState = pState;

            switch (pState) {
                case EMovingState.Standing:
                    Animate(Animations.Idle);
                    break;

                case EMovingState.Moving:
                    Animate(Animations.Walk);
                    break;

                case EMovingState.Attacking:
                    Animate(Animations.Attack);
                    break;

                case EMovingState.Running:
                    Animate(Animations.Run);
                    break;

                case EMovingState.Eating:
                    Animate(Animations.Eat);
                    break;

                case EMovingState.Dead:
                    // A dead NPC's animator is disabled rather than given a trigger.
                    if (animator != null) {
                        animator.enabled = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// Priamo nastavi rychlost npc a movingState.
        /// </summary>
        /// <param name="pRunning">volba medzi Moving a Running</param>
        /// <param name="pCanDamageObstacle">CanDamageObstacle.</param>
        protected void MoveForward(bool pRunning, bool pCanDamageObstacle) {
            damageObjectsInFront = pCanDamageObstacle;
            SetMovingState(pRunning ? EMovingState.Running : EMovingState.Moving);
            // Must run after SetMovingState, because speed reads the new state to choose
            // runningSpeed or baseSpeed.
            velocity = transform.forward * speed;
            velocity.y = 0f;
        }

        /// <summary>
        /// RraycastFront na rôznej výške z pozície hráča.
        /// </summary>
        /// <param name="pHeight">posunutie vyšky raycastu od hráčovej aktuality.</param>
        /// <param name="pHit">Hit.</param>
        protected bool RaycastFront(int pHeight, out RaycastHit pHit) {
            var dir = transform.forward;
            // pHeight is in blocks: 0 probes at knee height and 1 probes one unit higher.
            var rayOrigin = transform.position + pHeight * Vector3X.up;

            rayOrigin = new Vector3(rayOrigin.x + dir.x * raycastsFrontDelta,
                                    rayOrigin.y + raycastsHeightDelta,
                                    rayOrigin.z + dir.z * raycastsFrontDelta);
            return Physics.Raycast(rayOrigin, dir, out pHit, raycastsLength);
        }

        /// <summary>
        /// RraycastFront na rôznej výške z pozície hráča.
        /// </summary>
        /// <param name="pHeight">posunutie vyšky raycastu od hráčovej aktuality.</param>
        protected bool RaycastFront(int pHeight) {
            var dir = transform.forward;
            var rayOrigin = transform.position + pHeight * Vector3X.up;

            rayOrigin = new Vector3(rayOrigin.x + dir.x * raycastsFrontDelta,
                                    rayOrigin.y + raycastsHeightDelta,
                                    rayOrigin.z + dir.z * raycastsFrontDelta);
            return Physics.Raycast(rayOrigin, dir, raycastsLength);
        }

        /// <summary>
        /// Nastavi stav na stojaci, velocity na zero.
        /// </summary>
        protected void SetIdle() {
            SetMovingState(EMovingState.Standing);
            velocity = Vector3X.zero;
        }

        /// <summary>
        /// Natoci sa do nahodneho smeru.
        /// </summary>
        public void SetRandomLookingDirection() {
            var look = Random.insideUnitCircle;
            var pos = transform.position;
            pos.x += look.x;
            pos.z += look.y;

            SetLookingDirection(pos);
        }

        /// <summary>
        /// Rotuje npc smerom na pozisiu (LookAtVec).
        /// </summary>
        /// <param name="lookAtVec">Suradnice bodu na ktory sa ma Npc otacat.</param>
        public void SetLookingDirection(Vector3 lookAtVec) {
            transform.LookAt(lookAtVec);

            // Only a moving NPC has its velocity turned to the new facing; a standing NPC just
            // rotates.
            if (movingState == EMovingState.Moving || movingState == EMovingState.Running) {
                velocity = transform.forward * speed;
                velocity.y = 0f;
            }
        }

        /// <summary>
        /// Rotuje npc s zadanim uhlom.
        /// </summary>
        /// <param name="pAngle">Uhol otocky.</param>
        public void SetRotation(float pAngle) {
            transform.Rotate(Vector3X.up, pAngle);

            if (movingState == EMovingState.Moving || movingState == EMovingState.Running) {
                velocity = transform.forward * speed;
                velocity.y = 0f;
            }
        }

        /// <summary>
        /// Spoluprace s pauznutim pri debugovani.
        /// </summary>
        /// <param name="pValue">Odpauzuje / pauzne Npc.</param>
        public void Pause(bool pValue) {
            if (animator != null) {
                animator.speed = pValue ? 0 : 1;
            }
        }

        /// <summary>
        /// Skontroluje, ci je v danom bode blok s bodcami.
        /// </summary>
        /// <param name="pPos">bod.</param>
        private void CheckSpikes(Vector3 pPos) {
            // Spikes hurt NPCs only in survival mode.
            if (gameController.gameMode == CCraftingDead.EGameMode.SurvivalMode) {
                var block = CInGameController.Instance.world.GetBlock(pPos);
                TryToGiveDamage(block);
            }
        }

        /// <summary>
        /// Pokusi sa dat damage z daneho bloku.
        /// </summary>
        /// <returns><c>true</c>, ak sa podarilo nastavit damage.
        /// <c>false</c> inak.</returns>
        /// <param name="pBlock">blok, z ktoreho chce dat damage.</param>
        private bool TryToGiveDamage(CBlock pBlock) {
            if (pBlock != null && pBlock.type == EBlockType.WoodSpikes) {
                GetDamage(CConfigBlocks.GetWeaponDamageInfo(pBlock.type));
                pBlock.GetDamage(spikesDamageInfo);
                // A one-second cooldown stops one contact from causing damage on every collision.
                canGetDamage = false;
                this.Timer(() => canGetDamage = true, 1);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Prida hracovi predmet podla rawardProbability.
        /// </summary>
        /// <param name="pPlayerManager">Player manager.</param>
        public void GetReward(CPlayerManager pPlayerManager) {
            // Each entry is rolled on its own, so several rewards can drop, or none.
            // rewardProbability must be at least as long as reward.
            for (int i = 0; i < reward.Length; i++) {
                if (rewardProbability[i] > Random.value) {
                    pPlayerManager.AddPiece(reward[i]);
                }
            }
        }

        /// <summary>
        /// In frame behavior.
        /// </summary>
        protected abstract void UpdateBehavior();

        /// <summary>
        /// Spracuje pohyb vpred.
        /// </summary>
        protected abstract void ProcessMovingForward();

        /// <summary>
        /// The stav npc.
        /// </summary>
        public enum EMovingState {
            None,
            Standing,
            Moving,
            Attacking,
            Dead,
            Running,
            Eating
        }
    }
}
