/*
 * Runs the local player: health and armor through a CDamageEnemyHandler, the inventory and hotbar,
 * the held block and its orientation, and saving and loading of this state. Awake gives the
 * first-person controller callbacks for ladder, jump-over, spike and hand-animation checks, so
 * movement code asks this class about the world around the player. Init, InitHealth or Load must
 * run before damage, healing or HUD updates, because those use damageHandler, and only InitHealth
 * creates it. Damage goes through GetDamage, which plays HUD effects and on death hides the hand
 * and shows the death menu; Respawn reverses this. The orientation setters and SwitchAxisMode
 * update the stored axes and then push them to the hand picker and the hand mesh.
 */
namespace CraftingDead
{
    using System.Linq;
    using SolvoTix;
    using UnityEngine;
    using UnityEngine.UI;

    public class CPlayerManager : CMonoBehaviour, IDamageable
    {
        [SerializeField]
        private CInHandChunk handChunk;
        [SerializeField]
        private GameObject weapons;
        [SerializeField]
        private CHandPicker handPicker;
        [SerializeField]
        private Text healthText;
        [SerializeField]
        private Text armorText;

        /// <summary>
        /// Hotbar
        /// </summary>
        [SerializeField]
        private CBottomBarManager bottomBar;
        [SerializeField]
        private CInventoryManager inventory;
        [SerializeField]
        private CPainHUD painHud;
        [SerializeField]
        private CFilterController hudFilterController;
        [Tooltip("")]
        public CAdHealthController healthAdButtonController;

        /// <summary>
        /// Cached in Awake and read by the ladder and jump-over checks; CheckSpikes gets the world
        /// through the controller singleton instead.
        /// </summary>
        private CWorld world;
        private CInGameController gameController;
        private CUIItemPickedManager uiItemPickedManager;

        /// <summary>
        /// Can recieve damage
        /// </summary>
        private bool canGetDamage;

        /// <summary>
        /// Set once in Awake from a random existing position of the world.
        /// </summary>
        public Vector3 respawnPosition;

        /// <summary>
        /// Axis manipulation
        /// </summary>
        private ERotationMode actualMode;

        /// <summary>
        /// X Axis rotation
        /// </summary>
        public ERotation rotationX;

        /// <summary>
        /// Z Axis rotation
        /// </summary>
        public ERotation rotationZ;
        /// <summary>
        /// Only Front, Right, Back and Left are assigned by this class.
        /// </summary>
        public EDirection frontSide = EDirection.Front;

        /// <summary>
        /// One point of hand damage, dealt to a spike block each time that block hurts the player.
        /// </summary>
        private readonly DamageInfo spikesDamageInfo = new DamageInfo(1, EWeaponType.Hand);

        /// <summary>
        /// Twelve steps of the orientation cycle used for blocks without a model; the field starts
        /// at Mode01, the enum default, so the first forward switch lands on Mode02.
        /// </summary>
        private enum ERotationMode
        {
            Mode01,
            Mode02,
            Mode03,
            Mode04,
            Mode05,
            Mode06,
            Mode07,
            Mode08,
            Mode09,
            Mode10,
            Mode11,
            Mode12
        }

        /// <summary>
        /// With no handler yet, as before InitHealth, dead is true and alive is false.
        /// </summary>
        public bool dead
        {
            get
            {
                return this.damageHandler == null || this.damageHandler.dead;
            }
        }

        public bool alive
        {
            get
            {
                return this.damageHandler != null && this.damageHandler.alive;
            }
        }
        public CDamageEnemyHandler damageHandler { get; private set; }

        /// <summary>
        /// The assigned value picks the direction: true steps Front→Right→Back→Left→Front, false
        /// steps the reverse. Any value other than Right, Back or Left is handled as Front. The
        /// value itself is not stored; only frontSide changes, and then all three axes go to the
        /// hand picker and the hand mesh is rebuilt.
        /// </summary>
        public bool isRotationY
        {
            set
            {
                if (value)
                {
                    switch (this.frontSide)
                    {
                        case EDirection.Right:
                            this.frontSide = EDirection.Back;
                            break;
                        case EDirection.Back:
                            this.frontSide = EDirection.Left;
                            break;
                        case EDirection.Left:
                            this.frontSide = EDirection.Front;
                            break;
                        default:
                            this.frontSide = EDirection.Right;
                            break;
                    }
                }
                else
                {
                    switch (this.frontSide)
                    {
                        case EDirection.Right:
                            this.frontSide = EDirection.Front;
                            break;
                        case EDirection.Back:
                            this.frontSide = EDirection.Right;
                            break;
                        case EDirection.Left:
                            this.frontSide = EDirection.Back;
                            break;
                        default:
                            this.frontSide = EDirection.Left;
                            break;
                    }
                }

                this.handPicker.SetDirection(this.frontSide, this.rotationX, this.rotationZ);
                this.handChunk.UpdateMesh();
            }
        }

        /// <summary>
        /// The assigned value is ignored: each assignment turns rotationX by one step,
        /// R0→R90→R180→R270→R0, with any other value reset to R0.
        /// </summary>
        public bool isRotationX
        {
            set
            {
                switch (this.rotationX)
                {
                    case ERotation.R0:
                        this.rotationX = ERotation.R90;
                        break;
                    case ERotation.R90:
                        this.rotationX = ERotation.R180;
                        break;
                    case ERotation.R180:
                        this.rotationX = ERotation.R270;
                        break;
                    default:
                        this.rotationX = ERotation.R0;
                        break;
                }

                this.handPicker.SetDirection(this.frontSide, this.rotationX, this.rotationZ);
                this.handChunk.UpdateMesh();
            }
        }

        /// <summary>
        /// The same fixed step as isRotationX, applied to rotationZ; the assigned value is ignored.
        /// </summary>
        public bool isRotationZ
        {
            set
            {
                switch (this.rotationZ)
                {
                    case ERotation.R0:
                        this.rotationZ = ERotation.R90;
                        break;
                    case ERotation.R90:
                        this.rotationZ = ERotation.R180;
                        break;
                    case ERotation.R180:
                        this.rotationZ = ERotation.R270;
                        break;
                    default:
                        this.rotationZ = ERotation.R0;
                        break;
                }

                this.handPicker.SetDirection(this.frontSide, this.rotationX, this.rotationZ);
                this.handChunk.UpdateMesh();
            }
        }

        private void Awake()
        {
            // Awake, Init and InitHealth each fetch the controller if it is missing, because any
            // of them may be the first to need it.
            if (this.gameController == null)
            {
                gameController = MonoSingleton<CInGameController>.GetInstance();
            }

            this.uiItemPickedManager = this.gameController.uItemPickedManager;

            // Debug flags: highJumping calls Fly and flyMode turns fly mode on.
            if (AutoSerializedAsset<CConfigDebug>.Instance.highJumping)
            {
                this.gameController.firstPersonController.Fly();
            }

            if (AutoSerializedAsset<CConfigDebug>.Instance.flyMode)
            {
                this.gameController.firstPersonController.TurnFlyMode(true);
            }

            // After this, the controller calls back into this class during movement for animation,
            // spikes, climbing and jumping over.
            var controller = this.gameController.firstPersonController;
            controller.setAnimation = this.SetAnimation;
            controller.checkSpikes = this.CheckSpikes;
            controller.canClimbFunc = this.CanClimb;
            controller.canJumpOver = this.CanJumpOver;
            controller.isStillOnClimbObjFunc = this.IsStillOnClimbObj;

            this.canGetDamage = true;
            this.world = this.gameController.world;
            // Needs the controller's world at Awake time, since the position is taken from it.
            this.respawnPosition = this.world.randomExistingPosition3D.ToVector3();
        }

        /// <summary>
        /// Sets starting health and armor, then fills the inventory and hotbar from the item lists
        /// for the current mode. Only survival mode initialises the health ad button; a mode not
        /// listed gets health but leaves the inventory and hotbar untouched.
        /// </summary>
        public void Init()
        {
            if (this.gameController == null)
            {
                gameController = MonoSingleton<CInGameController>.GetInstance();
            }

            this.InitHealth(CConfigGame.Player.C_START_HEALTH, CConfigGame.Player.C_START_ARMOR);

            switch (this.gameController.gameMode)
            {
                case CCraftingDead.EGameMode.SurvivalMode:
                    this.healthAdButtonController.Init();
                    this.inventory.Init(CConfigGame.Player.SurvivalMode.inventoryItems);
                    this.bottomBar.Init(CConfigGame.Player.SurvivalMode.backpackItems);
                    break;
                case CCraftingDead.EGameMode.CreativeMode:
                    this.inventory.Init(CConfigGame.Player.CreativeMode.inventoryItems);
                    this.bottomBar.Init(CConfigGame.Player.CreativeMode.backpackItems);
                    break;
                case CCraftingDead.EGameMode.EditorPoi:
                    this.inventory.Init(CConfigGame.Player.EditorPoi.inventoryItems);
                    this.bottomBar.Init(CConfigGame.Player.EditorPoi.backpackItems);
                    break;
                case CCraftingDead.EGameMode.EditorMap:
                    this.inventory.Init(CConfigGame.Player.EditorMap.inventoryItems);
                    this.bottomBar.Init(CConfigGame.Player.EditorMap.backpackItems);
                    break;
            }
        }

        public void InitHealth(short pHealth, short pArmor)
        {
            if (this.gameController == null)
            {
                gameController = MonoSingleton<CInGameController>.GetInstance();
            }

            // Every mode except survival gets an immortal handler. A new handler replaces the old
            // one, so earlier health and armor are discarded.
            var immortality = this.gameController.gameMode != CCraftingDead.EGameMode.SurvivalMode;
            this.damageHandler = new CDamageEnemyHandler(pHealth, pArmor, immortality);

            this.UpdateHealthGUI();
            this.UpdateArmorGUI();
        }

        /// <summary>
        /// Only stores the axes; callers push them to the hand picker and rebuild the mesh
        /// themselves.
        /// </summary>
        public void SetAxis(EDirection pFrontSide, ERotation pRotationX, ERotation pRotationZ)
        {
            this.frontSide = pFrontSide;
            this.rotationX = pRotationX;
            this.rotationZ = pRotationZ;
        }

        /// <summary>
        /// Steps the held block's orientation forward or back by one.
        /// </summary>
        public void SwitchAxisMode(bool isForward)
        {
            // A block with its own model only turns around the vertical axis through isRotationY,
            // and actualMode stays where it was.
            if (CConfigBlocks.HasBlockGameobjectModel(this.handPicker.getHandedBlock))
            {
                this.isRotationY = isForward;
                return;
            }

            // The cycle wraps at both ends: Mode12 forward gives Mode01, and Mode01 backward gives
            // Mode12.
            switch (this.actualMode)
            {
                case ERotationMode.Mode01:
                    this.actualMode = isForward ? ERotationMode.Mode02 : ERotationMode.Mode12;
                    break;
                case ERotationMode.Mode02:
                    this.actualMode = isForward ? ERotationMode.Mode03 : ERotationMode.Mode01;
                    break;
                case ERotationMode.Mode03:
                    this.actualMode = isForward ? ERotationMode.Mode04 : ERotationMode.Mode02;
                    break;
                case ERotationMode.Mode04:
                    this.actualMode = isForward ? ERotationMode.Mode05 : ERotationMode.Mode03;
                    break;
                case ERotationMode.Mode05:
                    this.actualMode = isForward ? ERotationMode.Mode06 : ERotationMode.Mode04;
                    break;
                case ERotationMode.Mode06:
                    this.actualMode = isForward ? ERotationMode.Mode07 : ERotationMode.Mode05;
                    break;
                case ERotationMode.Mode07:
                    this.actualMode = isForward ? ERotationMode.Mode08 : ERotationMode.Mode06;
                    break;
                case ERotationMode.Mode08:
                    this.actualMode = isForward ? ERotationMode.Mode09 : ERotationMode.Mode07;
                    break;
                case ERotationMode.Mode09:
                    this.actualMode = isForward ? ERotationMode.Mode10 : ERotationMode.Mode08;
                    break;
                case ERotationMode.Mode10:
                    this.actualMode = isForward ? ERotationMode.Mode11 : ERotationMode.Mode09;
                    break;
                case ERotationMode.Mode11:
                    this.actualMode = isForward ? ERotationMode.Mode12 : ERotationMode.Mode10;
                    break;
                case ERotationMode.Mode12:
                    this.actualMode = isForward ? ERotationMode.Mode01 : ERotationMode.Mode11;
                    break;
            }

            // Modes 01–08 place the front on each of the four sides with X at R0 or R270 and Z at
            // R0. Modes 09–12 use Front or Back with X at R0 or R180 and Z at R90. For example,
            // Mode10 is Front, R180, R90.
            switch (this.actualMode)
            {
                case ERotationMode.Mode01:
                    this.SetAxis(EDirection.Front, ERotation.R0, ERotation.R0);
                    this.handPicker.SetDirection(EDirection.Front, ERotation.R0, ERotation.R0);
                    this.handChunk.UpdateMesh();
                    break;
                case ERotationMode.Mode02:
                    this.SetAxis(EDirection.Back, ERotation.R0, ERotation.R0);
                    this.handPicker.SetDirection(EDirection.Back, ERotation.R0, ERotation.R0);
                    this.handChunk.UpdateMesh();
                    break;
                case ERotationMode.Mode03:
                    this.SetAxis(EDirection.Back, ERotation.R270, ERotation.R0);
                    this.handPicker.SetDirection(EDirection.Back, ERotation.R270, ERotation.R0);
                    this.handChunk.UpdateMesh();
                    break;
                case ERotationMode.Mode04:
                    this.SetAxis(EDirection.Front, ERotation.R270, ERotation.R0);
                    this.handPicker.SetDirection(EDirection.Front, ERotation.R270, ERotation.R0);
                    this.handChunk.UpdateMesh();
                    break;
                case ERotationMode.Mode05:
                    this.SetAxis(EDirection.Left, ERotation.R0, ERotation.R0);
                    this.handPicker.SetDirection(EDirection.Left, ERotation.R0, ERotation.R0);
                    this.handChunk.UpdateMesh();
                    break;
                case ERotationMode.Mode06:
                    this.SetAxis(EDirection.Right, ERotation.R0, ERotation.R0);
                    this.handPicker.SetDirection(EDirection.Right, ERotation.R0, ERotation.R0);
                    this.handChunk.UpdateMesh();
                    break;
                case ERotationMode.Mode07:
                    this.SetAxis(EDirection.Right, ERotation.R270, ERotation.R0);
                    this.handPicker.SetDirection(EDirection.Right, ERotation.R270, ERotation.R0);
                    this.handChunk.UpdateMesh();
                    break;
                case ERotationMode.Mode08:
                    this.SetAxis(EDirection.Left, ERotation.R270, ERotation.R0);
                    this.handPicker.SetDirection(EDirection.Left, ERotation.R270, ERotation.R0);
                    this.handChunk.UpdateMesh();
                    break;
                case ERotationMode.Mode09:
                    this.SetAxis(EDirection.Front, ERotation.R0, ERotation.R90);
                    this.handPicker.SetDirection(EDirection.Front, ERotation.R0, ERotation.R90);
                    this.handChunk.UpdateMesh();
                    break;
                case ERotationMode.Mode10:
                    this.SetAxis(EDirection.Front, ERotation.R180, ERotation.R90);
                    this.handPicker.SetDirection(EDirection.Front, ERotation.R180, ERotation.R90);
                    this.handChunk.UpdateMesh();
                    break;
                case ERotationMode.Mode11:
                    this.SetAxis(EDirection.Back, ERotation.R0, ERotation.R90);
                    this.handPicker.SetDirection(EDirection.Back, ERotation.R0, ERotation.R90);
                    this.handChunk.UpdateMesh();
                    break;
                case ERotationMode.Mode12:
                    this.SetAxis(EDirection.Back, ERotation.R180, ERotation.R90);
                    this.handPicker.SetDirection(EDirection.Back, ERotation.R180, ERotation.R90);
                    this.handChunk.UpdateMesh();
                    break;
            }
        }

        /// <summary>
        /// Restores position, body rotation and camera rotation, then health, inventory and hotbar.
        /// InitHealth has to run first, so the death check below sees the loaded health.
        /// </summary>
        public void Load(CSerializedPlayer pPlayerData)
        {
            this.transform.position = pPlayerData.position;
            this.transform.rotation = pPlayerData.rotation;
            this.handPicker.transform.rotation = pPlayerData.cameraRotation;

            // The stored values are cast to short.
            this.InitHealth((short)pPlayerData.health, (short)pPlayerData.armor);
            var items = new System.Collections.Generic.Dictionary<EBlockType, SInventoryItem>();
            // Keys and values are parallel arrays: entry i of each forms one item. Dictionary.Add
            // throws on a repeated key, and the values array must be at least as long as the keys
            // array.
            for (int count = pPlayerData.inventoryItemsKeys.Length, i = 0; i < count; i++)
            {
                items.Add(pPlayerData.inventoryItemsKeys[i], pPlayerData.inventoryItemsValues[i]);
            }
            this.inventory.Init(items);
            this.bottomBar.Init(pPlayerData.backpackItems, pPlayerData.backpackSelectedIndex);

            // A player saved dead is continued dead, with the death menu as dying shows it.
            if (this.dead)
            {
                this.OnPlayerDead();
            }
        }

        /// <summary>
        /// Health and armor are saved as 0 when there is no handler. Keys and values come from the
        /// same dictionary, so their orders match as Load expects.
        /// </summary>
        public CSerializedPlayer Save()
        {
            return new CSerializedPlayer
            {
                position = this.transform.position,
                rotation = this.transform.rotation,
                cameraRotation = this.handPicker.transform.rotation,
                health = (this.damageHandler == null) ? 0 : this.damageHandler.health,
                armor = (this.damageHandler == null) ? 0 : this.damageHandler.armor,
                inventoryItemsKeys = this.inventory.itemsAll.Keys.ToArray(),
                inventoryItemsValues = this.inventory.itemsAll.Values.ToArray(),
                backpackItems = this.bottomBar.backpackItems,
                backpackSelectedIndex = this.bottomBar.selectedIndex
            };
        }

        /// <summary>
        /// Resets health and armor to the start values and empties the inventory and hand. It
        /// re-shows the hand chunk that OnPlayerDead hid, hides the ad button and then tells the
        /// controller the player has respawned.
        /// </summary>
        public void Respawn()
        {
            this.InitHealth(CConfigGame.Player.C_START_HEALTH, CConfigGame.Player.C_START_ARMOR);
            this.inventory.RemoveAllItems();
            this.hudFilterController.Reset();
            this.handChunk.RemoveBlock();
            this.handPicker.SetHand(null);
            this.handChunk.gameObject.SetActive(true);
            this.healthAdButtonController.HideButton();
            this.gameController.OnRespawned();
        }

        /// <summary>
        /// On new terrain the player stands one block above the top block of their rounded column.
        /// For example, position (3.6, 50, -2.4) uses column (4, -2); if its highest block is 20, y
        /// becomes 21.
        /// </summary>
        public void OnWorldGenerated(bool pNewTerrainGenerated)
        {
            if (pNewTerrainGenerated)
            {
                var pos = this.transform.position;
                pos.y = gameController.world.GetHighestBlock(Mathf.RoundToInt(pos.x), Mathf.RoundToInt(pos.z)) + 1;
                this.transform.position = pos;
            }

            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Deactivating the object stops its Unity updates until OnWorldGenerated activates it
        /// again.
        /// </summary>
        public void Freeze()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each call adds exactly one piece and reports a pickup of 1 to the pickup UI.
        /// </summary>
        public void AddPiece(EBlockType pType)
        {
            uiItemPickedManager.PickedItem(pType, 1);
            this.inventory.AddPiece(pType);
        }

        public void RemovePiece(EBlockType pType)
        {
            this.inventory.RemovePiece(pType, 1);
        }

        /// <summary>
        /// Requires a damage handler. It returns true without dealing damage when the player is
        /// already dead or the debug immortality flag is set; otherwise it returns whether this hit
        /// killed the player.
        /// </summary>
        public bool GetDamage(DamageInfo pDamageInfo)
        {
            if (this.damageHandler.dead || AutoSerializedAsset<CConfigDebug>.Instance.immortality)
            {
                return true;
            }

            this.damageHandler.Damage(pDamageInfo);
            this.healthAdButtonController.ShowButton();
            this.painHud.ShakeWithHead(pDamageInfo);
            this.hudFilterController.PlayDamageAnimation(pDamageInfo);

            // Death effects and the death menu come before the health text refresh; armor text is
            // not refreshed here.
            if (this.damageHandler.dead)
            {
                this.OnPlayerDead();
            }

            this.UpdateHealthGUI();

            return this.damageHandler.dead;
        }

        /// <summary>
        /// Shared by GetDamage and by Load of a dead player: hides the held block, plays a
        /// one-second death animation and shows "DeathMenu".
        /// </summary>
        private void OnPlayerDead()
        {
            this.handChunk.gameObject.SetActive(false);
            this.hudFilterController.PlayDeathAnimation(1f);
            this.gameController.inGameManager.ShowMenu("DeathMenu", false);
        }

        /// <summary>
        /// The three wrappers below change the handler and then refresh only the matching HUD text.
        /// </summary>
        public void LoseArmor(int pDamage)
        {
            this.damageHandler.LoseArmor(pDamage);
            this.UpdateArmorGUI();
        }

        public void GainHealth(int pValue)
        {
            this.damageHandler.GainHealth(pValue);
            this.UpdateHealthGUI();
        }

        public void GainArmor(int pValue)
        {
            this.damageHandler.GainArmor(pValue);
            this.UpdateArmorGUI();
        }

        private void UpdateHealthGUI()
        {
            // When TestIsNull reports the text missing, the display is left as it is.
            if (CSolvoTix.TestIsNull(this.healthText, "Neni definovany prefab textu na hraci"))
            {
                return;
            }

            this.healthText.text = this.damageHandler.health.ToString();
        }
        private void UpdateArmorGUI()
        {
            if (CSolvoTix.TestIsNull(this.armorText, "Neni definovany prefab textu na hraci"))
            {
                return;
            }

            this.armorText.text = this.damageHandler.armor.ToString();
        }

        /// <summary>
        /// The weapons object is active only while the selected block's category is Weapon.
        /// </summary>
        public void SelectItem(EBlockType pType)
        {
            var blockData = CConfigBlocks.GetBlockData(pType);

            this.weapons.SetActive(CConfigBlocks.GetBlockCategory(pType) == EBlockCategory.Weapon);
            this.handChunk.SetBlock(blockData);
            this.handPicker.SetHand(blockData);
        }

        /// <summary>
        /// The offset is unused; climbing depends only on a wood ladder occupying the player's own
        /// block.
        /// </summary>
        private bool CanClimb(Vector3 rayPositionOffset)
        {
            var playerPosition = this.transform.position;
            var ceilBlock = this.world.GetBlock(playerPosition);
            return ceilBlock != null && ceilBlock.type == EBlockType.WoodLadder;
        }

        /// <summary>
        /// Uses the same test as CanClimb, so staying on a ladder means still standing in a ladder
        /// block.
        /// </summary>
        private bool IsStillOnClimbObj(Vector3 rayPositionOffset)
        {
            var playerPosition = this.transform.position;
            var ceilBlock = this.world.GetBlock(playerPosition);
            return ceilBlock != null && ceilBlock.type == EBlockType.WoodLadder;
        }

        /// <summary>
        /// Three cases. With no block at the player, the answer is whether the cell above the
        /// collider offset is empty. With a player block but empty space above, a block with a mesh
        /// collider allows the jump; otherwise the target cell must be solid and the cell above it
        /// empty. A block above the player always blocks the jump.
        /// </summary>
        private bool CanJumpOver(Vector3 pColliderPos)
        {
            var playerPosition = this.transform.position;
            var playerBlock = this.world.GetBlock(playerPosition);

            if (playerBlock == null)
            {
                return this.world.GetBlock(playerPosition + pColliderPos + Vector3.up) == null;
            }

            var aboveBlock = this.world.GetBlock(playerPosition + Vector3.up);

            if (aboveBlock == null)
            {
                if (playerBlock.blockData.hasMeshCollider)
                {
                    return true;
                }

                return this.world.GetBlock(playerPosition + pColliderPos + Vector3.up) == null &&
                this.world.GetBlock(playerPosition + pColliderPos) != null;
            }

            return false;
        }

        /// <summary>
        /// Only in survival mode, and only while the one-second cooldown is over.
        /// </summary>
        private void CheckSpikes(Vector3 pPos)
        {
            if (this.gameController.gameMode == CCraftingDead.EGameMode.SurvivalMode && this.canGetDamage)
            {
                // pPos is a copy of a Vector3, so lowering it by one does not change the caller's
                // value.
                pPos.y--;
                // Tests up to four cells below, from floor and ceiling of x and z with y rounded,
                // and stops at the first spike. For example, (2.3, 5, 7) lowered to y 4 tests
                // (2,4,7), (2,4,7), (3,4,7) and (3,4,7); a whole-number z repeats cells.
                var spikeBlock = SolvoTix.MonoSingleton<CInGameController>.Instance.world.GetBlock(new CPosition3(Mathf.FloorToInt(pPos.x), Mathf.RoundToInt(pPos.y), Mathf.FloorToInt(pPos.z)));
                if (TryToGiveDamage(spikeBlock))
                {
                    return;
                }

                spikeBlock = SolvoTix.MonoSingleton<CInGameController>.Instance.world.GetBlock(new CPosition3(Mathf.FloorToInt(pPos.x), Mathf.RoundToInt(pPos.y), Mathf.CeilToInt(pPos.z)));
                if (TryToGiveDamage(spikeBlock))
                {
                    return;
                }

                spikeBlock = SolvoTix.MonoSingleton<CInGameController>.Instance.world.GetBlock(new CPosition3(Mathf.CeilToInt(pPos.x), Mathf.RoundToInt(pPos.y), Mathf.FloorToInt(pPos.z)));
                if (TryToGiveDamage(spikeBlock))
                {
                    return;
                }

                spikeBlock = SolvoTix.MonoSingleton<CInGameController>.Instance.world.GetBlock(new CPosition3(Mathf.CeilToInt(pPos.x), Mathf.RoundToInt(pPos.y), Mathf.CeilToInt(pPos.z)));
                TryToGiveDamage(spikeBlock);
            }
        }

        private void SetAnimation(int pIndex)
        {
            this.handPicker.OnHandMove(pIndex);
        }

        /// <summary>
        /// On a wood spike block, the player takes that block type's weapon damage and the spike
        /// takes spikesDamageInfo. Damage then stops until the callback given to Timer with 1f sets
        /// canGetDamage back to true.
        /// </summary>
        private bool TryToGiveDamage(CBlock pBlock)
        {
            if (pBlock != null && pBlock.type == EBlockType.WoodSpikes)
            {
                this.GetDamage(CConfigBlocks.GetWeaponDamageInfo(pBlock.type));
                pBlock.GetDamage(this.spikesDamageInfo);
                this.canGetDamage = false;
                this.Timer(() => this.canGetDamage = true, 1f, true);
                return true;
            }

            return false;
        }
    }
}
