using UnityEngine;
using SolvoTix;

namespace CraftingDead {
	/// <summary>
	/// Skripta pre pouzivanie predmetu v ruke
	/// </summary>
	public class CHandPicker : CMonoBehaviour {

		/// <summary>
		/// Pocet sekund medzi stavanim/poskodenim
		/// </summary>
		[SerializeField, Tooltip("Pocet sekund medzi stavanim/poskodenim")]
		protected float handSpeed;


		[SerializeField, Tooltip("")]
		protected COutlineCube outlineBox;

		[SerializeField, Tooltip("")]
		private CInHandChunk handChunk;

		[SerializeField, Tooltip("")]
		private UnityStandardAssets.CrossPlatformInput.Joystick joystick;

		[Tooltip("")]
		public CHandItemController handWeapon;

		[SerializeField, Tooltip("")]
		private CHealthSlider healthSlider;

		/// <summary>
		/// Particle system pro boreni bloku
		/// </summary>
		[SerializeField, Tooltip("Particle system pro boreni bloku")]
		private GameObject blockParticleSystem;

		/// <summary>
		/// Material pro particle bloky
		/// </summary>
		[SerializeField, Tooltip("Material pro particle bloky")]
		private Material blockParticleMaterial;

		private CWorld world;
		private CPlayerManager playerManager;
		private CInGameManager inGameManager;
		private CInGameController gameController;
		private CFPSTouchController fpsTouchController;

		private CBlockDataBase handBlock;
		private EDirection frontSide = EDirection.Front;
		private ParticleSystem blockParticleEmitter;
		private float lastUsageTime;
		private ERotation rotationX, rotationZ;

		/// <summary>
		/// Animaction vectors for handhelded build object
		/// </summary>
		private static Vector3 idleVector = new Vector3(0, 0.020f, 0.1f);
		private static Vector3 moveVector = new Vector3(0, 0f,  0.3f);

		/// <summary>
		/// Damage info z itemu v ruke
		/// </summary>
		protected DamageInfo currentDamageInfo {
			get {
				DamageInfo ret;
				if (handBlock != null && handBlock.category == EBlockCategory.Weapon) {
					ret = CConfigBlocks.GetWeaponDamageInfo(handBlock.type);
				} else {
					ret = CConfigGame.Player.C_HAND_DAMAGE_INFO;
				}

				// Each call returns fresh damage data with the player as its source.
				ret.source = transform;
				return ret;
			}
		}

		/// <summary>
		/// Vzdialenost, na ktoru je mozne poskodit NPCcko
		/// </summary>
		protected float npcDistance
		{
			get {
				// With an empty hand, NPCs can be hit from up to 3 units away.
				return handBlock == null ? CConfigGame.Player.C_DEFAULT_HAND_RANGE : handBlock.range;
			}
		}

		// Vrati, ci dotyk neni na UI
		private bool notTouchOnUI
		{
			get {
				return !inGameManager.IntersectsWithUI(fpsTouchController.lastTouchPos);
			}
		}
		// Vrati, ci neni stlaceny joystick
		private bool isDraggingJoystick {
            get {
                return joystick.IsJoystickHolded();
            }
        }

		// Vrati, ci je aktualny stav klepnutie
		private bool isTap
		{
			get {
				return fpsTouchController.isTap && notTouchOnUI;
			}
		}

		// Vrati, ci je aktualny stav drzania
		private bool isHold
		{
			get {
				return fpsTouchController.isHold && notTouchOnUI;
			}
		}

		// Vrati, ci je aktualny stav dotyku
		private bool isTouch
		{
			get {
				return fpsTouchController.isAnyTouch && notTouchOnUI;
			}
		}

		// Vrati, ci je mozne pouzit ruku
		private bool isTimeToUseHand
		{
			get {
				// handSpeed is the minimum number of seconds between two uses. A value of 0 allows
				// a use every frame.
				return Time.time - lastUsageTime >= handSpeed;
			}
		}

		/// <summary>
		/// Pozicia bloku, na ktory sa miri
		/// </summary>
		public CPosition3 aimedBlockPos
		{
			get {
				RaycastHit hit;
				// The ray reaches at least 5 units even when the item's NPC range is shorter, so
				// blocks stay reachable with short-range items.
				float distance = Mathf.Max(npcDistance, CConfigGame.Player.BUILD_RANGE);
				Ray ray = Camera.main.ScreenPointToRay(fpsTouchController.lastTouchPos);
				Physics.Raycast(ray, out hit, distance);

				// Shifting the hit point 1/200 of a unit against the surface normal moves it just
				// inside the struck face, so rounding picks the struck block rather than its
				// neighbour. For example, x = 2.5 on a +x face gives 2.495, which rounds to 2.
				return new CPosition3(
					Mathf.RoundToInt(hit.point.x - hit.normal.x / 200),
					Mathf.RoundToInt(hit.point.y - hit.normal.y / 200),
					Mathf.RoundToInt(hit.point.z - hit.normal.z / 200)
				);
			}
		}

		/// <summary>
		/// Blok, na ktory sa miri
		/// </summary>
		public CBlock aimedBlock
		{
			get {
				return world.GetBlock(aimedBlockPos, true);
			}
		}

		/// <summary>
		/// Aktualne drzany blok
		/// </summary>
		public EBlockType getHandedBlock
		{
			get {
				return handBlock != null ? handBlock.type : EBlockType.None;
			}
		}

		// Nastavi predmet v ruke
		public void SetHand(CBlockDataBase pBlock)
		{
			handBlock = pBlock;

			if (handBlock != null && handBlock.category == EBlockCategory.Weapon) {
				handWeapon.ShowWeapon(handBlock.type);
			} else {
				handWeapon.HideWeapon();
			}
		}

		// Nastavi smer bloku (vstupny parameter frontSide)
		public void SetDirection(EDirection pDirection, ERotation pRotationX, ERotation pRotationZ)
		{
			frontSide = pDirection;
			rotationX = pRotationX;
			rotationZ = pRotationZ;
		}

	#region PHASE MEHODS
		private void Awake()
		{
			gameController = MonoSingleton<CInGameController>.Instance;

			world = gameController.world;
			playerManager = gameController.playerManager;
			inGameManager = gameController.inGameManager;
			fpsTouchController = gameController.fpsTouchController;

			blockParticleEmitter = blockParticleSystem.GetComponent<ParticleSystem>();
		}

		private void Update()
		{
			// Nothing is aimed or used while the game is paused or the cross menu is open.
			if(gameController.paused || gameController.inGameManager.GetActualMenu() == "CrossMenu")
				return;

			float distance = Mathf.Max(npcDistance, CConfigGame.Player.BUILD_RANGE);

			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(fpsTouchController.lastTouchPos);
			bool hasHit = Physics.Raycast(ray, out hit, distance);

			if (hasHit) {
				// Ruka je prazdna, drzi zbran alebo je aktualny stav drzania
				bool touching = (handBlock == null
						    || handBlock.category == EBlockCategory.Weapon
						    || isHold
						    );
				if (isTouch && !isDraggingJoystick) {
					ShowGreenBox(hit, touching);
				} else {
					outlineBox.Hide();
				}

				if (touching) {
					// Attacking repeats while the touch is held, limited by handSpeed. Building
					// happens only on a tap.
					WeaponHandle(hit, (isTap || isHold) && isTimeToUseHand);
				} else {
					BuildHandle(hit, isTap && isTimeToUseHand);
				}
			} else {
				// Animaciu (s wooshom) prehrat len ak je klikatie, alebo drzanie tlacitka
				if (isTimeToUseHand) {
					if (handBlock == null
						|| handBlock.category == EBlockCategory.Weapon
						|| isHold
					) {
						if (isTap || isHold) {
							OnHandUsed();
						}
					} else if (isTap) {
						OnHandUsed();
					}
				}

				HideGreenBox();
				healthSlider.HideSlider();
			}
		}
	#endregion

	#region METHODS
		/// <summary>
		/// Postavit blok alebo pouzit blok, na ktory sa miri
		/// </summary>
		private void BuildHandle(RaycastHit pHit, bool pCanBuild)
		{
			if (pCanBuild) {
				OnHandUsed();

				// Pozicia pocitana podla normalu pre dieru v zemi
				Vector3 holePosition = new Vector3(
					Mathf.RoundToInt(pHit.point.x - pHit.normal.x / 20f),
					Mathf.RoundToInt(pHit.point.y - pHit.normal.y / 20f),
					Mathf.RoundToInt(pHit.point.z - pHit.normal.z / 20f)
				);

				// kontrola, ci na tejto pozicii existuje blok (napr. truhla)
				CBlock blockOnPosition = world.GetBlock(new CPosition3((int) holePosition.x, (int) holePosition.y, (int) holePosition.z), true);

				if (blockOnPosition != null) {
					// Parts of multi-cell blocks point to a parent; the parent's type and position
					// decide the action.
					if (blockOnPosition.parentBlock != null) {
						blockOnPosition = blockOnPosition.parentBlock;
						holePosition = blockOnPosition.globalPosition;
					}

					switch (blockOnPosition.type) {
						case EBlockType.Chest:
							// Chest menu bolo znefunknovane v solo verzii hry!
							break;
						case EBlockType.Furnace:
							gameController.crossMenu.GetCraftManager().SetSourceObject(ECraftingSource.Furnace);
							gameController.crossMenu.CraftClick();
							gameController.bottomBar.Item6Click();
							return;

						case EBlockType.CraftingTable:
							gameController.crossMenu.GetCraftManager().SetSourceObject(ECraftingSource.CraftingTable);
							gameController.crossMenu.CraftClick();
							gameController.bottomBar.Item6Click();
							return;

						case EBlockType.Bed:
							// The respawn point is one cell above the bed so the player does not
							// spawn inside it.
							holePosition.y++;
							playerManager.respawnPosition = holePosition;
							gameController.tooltipController.SetTooltip("Respawn point was set.", 2.0f);
							// Using a bed or a door ends the tap without placing a block.
							return;

						case EBlockType.Door01:
						case EBlockType.Door02:
							world.InverseDoorOpen(holePosition);
							world.GetChunkFromWorldPosition(holePosition).UpdateNext();
							return;

						default:
							break;
					}
				}

				// Kontrola, ci je na clovek na bloku (alebo v okoli vo vzdialenosti 1.0f, a tym padom v ohrozeni zasypania)
				Vector3 buildSpherePos = new Vector3(
					Mathf.RoundToInt(pHit.point.x + pHit.normal.x / 20f),
					Mathf.RoundToInt(pHit.point.y + pHit.normal.y / 20f),
					Mathf.RoundToInt(pHit.point.z + pHit.normal.z / 20f)
				);

				// Building is refused if any collider touches the centre of the target cell, or if
				// anything on the IgnoreRaycast layer lies within a 1.1-unit box around it. This
				// keeps a block from being placed inside a body.
				if (Physics.OverlapSphere(buildSpherePos, 0.1f).Length > 0 ||
				    Physics.OverlapBox (
						buildSpherePos,
						new Vector3(0.55f, 0.55f, 0.55f),
						Quaternion.identity,
						1 << Layer.IgnoreRaycast
					).Length > 0
				) {
					return;
				}

				SDirectionInfo directionInfo;
				// Game-object blocks take the player's facing and no X/Z rotation. Plain blocks
				// use the stored rotations.
				if (handBlock is CGameObjectBlockData) {
						directionInfo = new SDirectionInfo(
							fpsTouchController.GetPlayerDirection(),
							frontSide,
							ERotation.R0,
							ERotation.R0
						);
					} else {
						directionInfo = new SDirectionInfo(
							fpsTouchController.ComputeBlockDirection(frontSide),
							frontSide,
							rotationX,
							rotationZ
						);
				}

				// One piece is removed from the inventory only when the world actually created the
				// block.
				// Odobratie statneho itemu z inventare
				if (world.CreateBlock(handBlock.type, buildSpherePos, directionInfo, ESource.PlayerOrNPC) != null) {
					if (handBlock.type == EBlockType.Bed) {
						// A placed bed also sets the respawn point, one cell above it.
						buildSpherePos.y++;
						playerManager.respawnPosition = buildSpherePos;
						gameController.tooltipController.SetTooltip("Respawn point was set.", 2.0f);
					}
					playerManager.RemovePiece(handBlock.type);
					HideGreenBox();
					healthSlider.HideSlider();
				}
			}
		}

		/// <summary>
		/// Poskodit NPCcko alebo blok v zavislosti od vzdialenosti
		/// </summary>
		private void WeaponHandle(RaycastHit pHit, bool pCanDamage)
		{
			if (pCanDamage) {
				OnHandUsed();
			}

			// Ak sa jedna o nepriatela a je dostatocne blizko
			if (pHit.transform.gameObject.layer == Layer.NPC && pHit.distance <= npcDistance) {
				CNpcBase npc = pHit.transform.gameObject.GetComponent<CNpcBase>();

				healthSlider.ShowSlider(npc.damageHandler);
				HideGreenBox();

				if (pCanDamage) {
					npc.GetDamage(currentDamageInfo);

					if (npc.damageHandler.dead) {
						healthSlider.HideSlider();
						npc.GetReward(playerManager);
					}
				}
				return;
			}

			// Zameriavanie Blockov
			CPosition3 holePosition = new CPosition3(
				Mathf.RoundToInt(pHit.point.x - pHit.normal.x / 20.0f),
				Mathf.RoundToInt(pHit.point.y - pHit.normal.y / 20.0f),
				Mathf.RoundToInt(pHit.point.z - pHit.normal.z / 20.0f)
			);

			CBlock block = world.GetBlock(holePosition, true);

			if (block == null) {
				HideGreenBox();
				healthSlider.HideSlider();
				return;
			}

			healthSlider.ShowSlider(block.damageHandler);

			if (pCanDamage) {
				// Particles
				blockParticleSystem.transform.position = holePosition.ToVector3();
				// This changes the shared material asset, so every user of blockParticleMaterial
				// shows the last hit block's texture.
				blockParticleMaterial.SetTexture("_MainTex", block.texture);
				blockParticleEmitter.Stop();
				blockParticleEmitter.Clear();
				blockParticleEmitter.Play();

				// The handler and type are captured from the block that was hit, before any
				// redirect to a parent. The death check and the reward below use these values.
				CDamageHandlerBase damageHandler = block.damageHandler;
				EBlockType blockType = block.type;
				CGameObjectBlockData gameObjectBlockData = block.blockData as CGameObjectBlockData;

				// Odstranenie blokov
				if (block.parentBlock != null || gameObjectBlockData != null) {
					// A placeholder cell forwards damage to its parent. If the parent is not a
					// game-object block, nothing is damaged.
					if (block.type == EBlockType.Placeholder) {
						block = block.parentBlock;
						gameObjectBlockData = block.blockData as CGameObjectBlockData;
						blockType = block.type;
						if (gameObjectBlockData == null) {
							return;
						}
					}

					// When the block is destroyed, every block linked through nextBlock is removed
					// as well.
					if (block.GetDamage(currentDamageInfo))
					{
						while (block.nextBlock != null) {
							block = block.nextBlock;
							block.chunk.RemoveBlock(block.localPosition, ESource.PlayerOrNPC);
						}
					}
				} else {
					block.GetDamage(currentDamageInfo);
				}

				if (damageHandler.dead) {
					HideGreenBox();

					// Destroyed wood spikes give no piece back.
					if (blockType != EBlockType.WoodSpikes) {
						playerManager.AddPiece(blockType);
					}
				}
			}
		}

		/// <summary>
		/// Zobrazenie zeleneho boxu pri poskodzovani blocku
		/// </summary>
		private void ShowGreenBox(RaycastHit pHit, bool pHaveWeapon)
		{
			// No outline is drawn while aiming at an NPC.
			if (pHit.transform.gameObject.layer == Layer.NPC) {
				return;
			}

			// In attack mode the outline marks the hit block. In build mode it marks the
			// neighbouring cell where a block would be placed.
			if (pHaveWeapon) {
				Vector3 hitPosition = new Vector3();
				hitPosition.x = Mathf.RoundToInt(pHit.point.x - pHit.normal.x / 20f);
				hitPosition.y = Mathf.RoundToInt(pHit.point.y - pHit.normal.y / 20f);
				hitPosition.z = Mathf.RoundToInt(pHit.point.z - pHit.normal.z / 20f);

				outlineBox.Show(hitPosition);
			} else {
				Vector3 holePosition = new Vector3();
				holePosition.x = Mathf.RoundToInt(pHit.point.x + pHit.normal.x / 20f);
				holePosition.y = Mathf.RoundToInt(pHit.point.y + pHit.normal.y / 20f);
				holePosition.z = Mathf.RoundToInt(pHit.point.z + pHit.normal.z / 20f);

				outlineBox.Show(holePosition);
			}
		}

		/// <summary>
		/// Zakazanie zobrazenia zeleneho boxu pri poskodzovani blocku
		/// </summary>
		private void HideGreenBox()
		{
			outlineBox.Hide();
		}

		/// <summary>
		/// Metoda volaná pri použití ruky s predmetom - prehrá animáciu použitia predmetu.
		/// </summary>
		private void OnHandUsed()
		{
			// Every use restarts the cooldown, including swings that hit nothing.
			lastUsageTime = Time.time;

			if (handBlock != null) {
				if (handBlock.category == EBlockCategory.Weapon) {
					handWeapon.ResetAnimation();
					handWeapon.SetAnimation(Animations.Swing);
				} else {
					handChunk.AnimateUsingObject();
				}
			}
		}

		/// <summary>
		/// Metóda volaný pri pohybe joysticku
		/// </summary>
		public void OnHandMove(int pIndex)
		{
			if (handBlock != null) {
				if (handBlock.category == EBlockCategory.Weapon) {
					// Index 0 means the joystick is at rest; any other index plays the running
					// animation.
					if (pIndex == 0) {
						handWeapon.ResetAnimation();
						handWeapon.SetAnimation(Animations.Idle);
					} else {
						handWeapon.ResetAnimation();
						handWeapon.SetAnimation(Animations.Run);
					}
				} else {
					if (pIndex == 0) {
						handChunk.AnimateMovingObject(idleVector, 0.7f);
					} else {
						handChunk.AnimateMovingObject(moveVector, 0.25f);
					}
				}
			}
		}
	#endregion
	}
}
