/*
 * Keeps the list of live NPCs and spawns, removes, pauses, saves and loads them. OnWorldGenerated
 * starts SpawningLoop; each tick, like OnNightStart, picks a type and a random world position and
 * hands them to GenerateNPC. GenerateNPC rejects the spot through CannotSpawn, fetches a cached
 * prefab, instantiates it under this object, calls Spawn and records it in npcList. Entries leave
 * npcList only through OnNpcDied, which CNpcBase.OnDestroy calls on the controller's npcManager,
 * so destroying an NPC's GameObject is enough to drop it. Awake must run before any other method,
 * because it creates npcList and the prefab cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolvoTix;
using Random = UnityEngine.Random;

namespace CraftingDead {

    public class CNpcManager : CMonoBehaviour {
        /// <summary>
        /// Joined with the enum name in GetPrefab, so ENpcType.Sheep loads "Prefabs/NPC/Sheep".
        /// </summary>
        private const string C_RESOURCES_PATH = "Prefabs/NPC/";

        [Tooltip("Generovat nove NPC po")]
        [SerializeField]
        private float spawningTimer;

        [Tooltip("Bloky, na ktorych sa NPC  budugenerovat")]
        [SerializeField]
        private EBlockType[] spawningBlocks;

        private List<CNpcBase> npcList;

        // coroutine
        private Coroutine loopCoroutine;

        private CInGameController inGameController;

        private CWorld world;

        /// <summary>
        /// Checked by OnWorldGenerated and again on every spawn attempt, including Load, so outside
        /// survival mode saved NPCs are not restored either.
        /// </summary>
        private bool cannotSpawnNPCs {
            get {
                return
                    AutoSerializedAsset<CConfigDebug>.GetInstance().noGenerateEnemies ||
                    MonoSingleton<CInGameController>.GetInstance().gameMode != CCraftingDead.EGameMode.SurvivalMode;
            }
        }

        /// <summary>
        /// The thresholds are tested in order, so they act as cumulative upper bounds. For example,
        /// with bounds 0.5, 0.6 and 1.0, r = 0.55 fails the Zombie test and yields ZombieFatBoy. An
        /// r at or above the Sheep bound throws, and the exception escapes to whoever asked for a
        /// random NPC.
        /// </summary>
        private ENpcType randomNPC {
            get {
                float r = Random.value;

                if (r < CConfigGame.NPC.C_NPC_PROBABILITIES[ENpcType.Zombie]) {
                    return ENpcType.Zombie;
                } else if (r < CConfigGame.NPC.C_NPC_PROBABILITIES[ENpcType.ZombieFatBoy]) {
                    return ENpcType.ZombieFatBoy;
                } else if (r < CConfigGame.NPC.C_NPC_PROBABILITIES[ENpcType.Sheep]) {
                    return ENpcType.Sheep;
                } else {
                    throw new Exception("Cannot spawn any NPC.");
                }
            }
        }

        /// <summary>
        /// Filled lazily by GetPrefab, so each type is loaded from Resources once.
        /// </summary>
        private Dictionary<ENpcType, GameObject> npcPrefabs;

        private void Awake() {
            inGameController = CInGameController.Instance;
            world = inGameController.world;
            npcPrefabs = new Dictionary<ENpcType, GameObject>(new ENpcTypeComparer());
            npcList = new List<CNpcBase>();
        }

        private void OnDestroy() {
            if (loopCoroutine != null) {
                StopCoroutine(loopCoroutine);
            }
        }

        /// <summary>
        /// Volá sa po tom, co bol generovaný svet.
        /// </summary>
        public void OnWorldGenerated() {
            if (cannotSpawnNPCs) {
                return;
            }

            // The handle is kept so OnDestroy can stop the loop.
            loopCoroutine = StartCoroutine(SpawningLoop());
        }

        /// <summary>
        /// Vsetky zombie nebudu utocit na hraca na urcity cas.
        /// </summary>
        /// <param name="pDuration">Cas, kedy medzi sebou nebudu bojovat.</param>
        public void IgnorePlayerFor(float pDuration) {
            // With no NPCs there is no timer either, and zombies spawned later keep their own
            // attackAtPlayer value.
            if (npcList.Count == 0) {
                return;
            }

            // Only zombies in the list now are switched off, but StopIgnoringPlayer later sets
            // every zombie in the list at that time back to true.
            SetAttackAtPlayerToAllZombies(false);
            this.Timer(() => StopIgnoringPlayer(), pDuration);
        }

        /// <summary>
        /// Uz znovu chcu bojovat.
        /// </summary>
        public void StopIgnoringPlayer() {
            SetAttackAtPlayerToAllZombies(true);
        }

        private void SetAttackAtPlayerToAllZombies(bool pValue) {
            foreach (CNpcBase npc in npcList) {
                // The cast filters out non-zombie NPCs such as sheep.
                CZombie zombie = npc as CZombie;
                if (zombie != null) {
                    zombie.attackAtPlayer = pValue;
                }
            }
        }

        /// <summary>
        /// Generuje nové NPC podľa toho, čo je definované v prípade, že nie je debug mód.
        /// </summary>
        /// <returns>WFS</returns>
        private IEnumerator SpawningLoop() {
            // Read once, so changing spawningTimer affects only a loop started afterwards.
            var delay = spawningTimer;
            while (true) {
                yield return new WaitForSeconds(delay);

                // A spawn that falls due while paused happens on the first unpaused frame, and the
                // next delay starts only after it.
                while (inGameController.paused) {
                    yield return null;
                }

                GenerateRandomNPC();
            }
        }

        /// <summary>
        /// Vygeneruje NPC.
        /// </summary>
        public void GenerateRandomNPC() {
            // A rejected position is not retried; that tick simply spawns nothing.
            GenerateRandomNPC(randomNPC, world.randomExistingPosition3D);
        }

        public void GenerateRandomNPC(ENpcType pNpcType) {
            var pos = world.randomExistingPosition3D;
            // The int overload of Random.Range gives a whole-degree yaw from 0 to 359.
            var rotation = Quaternion.AngleAxis(Random.Range(0, 360), Vector3X.up);
            GenerateNPC(pNpcType, pos, rotation);
        }

        public void GenerateRandomNPC(CPosition3 pPosition) {
            Quaternion rotation = Quaternion.AngleAxis(Random.Range(0, 360), Vector3X.up);
            GenerateNPC(randomNPC, pPosition, rotation);
        }

        public void GenerateRandomNPC(ENpcType pNpcType, CPosition3 pPosition) {
            Quaternion rotation = Quaternion.AngleAxis(Random.Range(0, 360), Vector3X.up);
            GenerateNPC(pNpcType, pPosition, rotation);
        }

        private void GenerateNPC(
            ENpcType pNpcType,
            CPosition3 pPosition,
            Quaternion pRotation,
            CNpcBase.EMovingState pMovingState = CNpcBase.EMovingState.Standing,
            CDamageEnemyHandler pDamageHandler = null) {

            if (CannotSpawn(pNpcType, pPosition)) {
                return;
            }

            GameObject prefab = GetPrefab(pNpcType);
            // Instantiate runs Awake at once, but Update only in a later frame.
            var go = Instantiate(prefab, pPosition.ToVector3(), pRotation);
            go.transform.SetParent(transform, true);
            go.name = prefab.name;
            CNpcBase script = go.GetComponent<CNpcBase>();
			// Must come before the NPC's first Update, which reads damageHandler; a null handler
			// makes Spawn build one from the prefab's maxHealth and armor.
			script.Spawn(pMovingState, pDamageHandler);
            npcList.Add(script);
        }

        /// <summary>
        /// A spot is rejected when spawning is off or the cap is reached, when the block below is
        /// missing or not listed in spawningBlocks, or when the body space the type needs is
        /// occupied.
        /// </summary>
        private bool CannotSpawn(ENpcType pNpcType, CPosition3 pPosition) {
            if (cannotSpawnNPCs ||
                npcList.Count >= CConfigGame.NPC.C_MAX_NPC_COUNT) {
                return true;
            }

            var blockOnGround = world.GetBlock(pPosition.x, pPosition.y - 1, pPosition.z);
            if (blockOnGround == null || Array.IndexOf(spawningBlocks, blockOnGround.type) == -1) {
                return true;
            }

            switch (pNpcType) {
                case ENpcType.Zombie:
                    // A zombie needs its own cell and the one above it empty.
                    return
                        world.GetBlock(pPosition) != null ||
                        world.GetBlock(pPosition.x, pPosition.y + 1, pPosition.z) != null;

                case ENpcType.ZombieFatBoy:
                    // A fat zombie needs a four-high column clear at its cell and at its four side
                    // neighbours, a plus shape; diagonal cells are not checked.
                    return
                        world.GetBlock(pPosition) != null ||
                        world.GetBlock(pPosition.x, pPosition.y + 1, pPosition.z) != null ||
                        world.GetBlock(pPosition.x, pPosition.y + 2, pPosition.z) != null ||
                        world.GetBlock(pPosition.x, pPosition.y + 3, pPosition.z) != null ||

                        world.GetBlock(pPosition.x - 1, pPosition.y, pPosition.z) != null ||
                        world.GetBlock(pPosition.x - 1, pPosition.y + 1, pPosition.z) != null ||
                        world.GetBlock(pPosition.x - 1, pPosition.y + 2, pPosition.z) != null ||
                        world.GetBlock(pPosition.x - 1, pPosition.y + 3, pPosition.z) != null ||

                        world.GetBlock(pPosition.x + 1, pPosition.y, pPosition.z) != null ||
                        world.GetBlock(pPosition.x + 1, pPosition.y + 1, pPosition.z) != null ||
                        world.GetBlock(pPosition.x + 1, pPosition.y + 2, pPosition.z) != null ||
                        world.GetBlock(pPosition.x + 1, pPosition.y + 3, pPosition.z) != null ||

                        world.GetBlock(pPosition.x, pPosition.y, pPosition.z - 1) != null ||
                        world.GetBlock(pPosition.x, pPosition.y + 1, pPosition.z - 1) != null ||
                        world.GetBlock(pPosition.x, pPosition.y + 2, pPosition.z - 1) != null ||
                        world.GetBlock(pPosition.x, pPosition.y + 3, pPosition.z - 1) != null ||

                        world.GetBlock(pPosition.x, pPosition.y, pPosition.z + 1) != null ||
                        world.GetBlock(pPosition.x, pPosition.y + 1, pPosition.z + 1) != null ||
                        world.GetBlock(pPosition.x, pPosition.y + 2, pPosition.z + 1) != null ||
                        world.GetBlock(pPosition.x, pPosition.y + 3, pPosition.z + 1) != null;

                case ENpcType.Sheep:
                    // A sheep needs its cell and its four side neighbours clear, on one level
                    // only.
                    return
                        world.GetBlock(pPosition) != null ||
                        world.GetBlock(pPosition.x - 1, pPosition.y, pPosition.z) != null ||
                        world.GetBlock(pPosition.x + 1, pPosition.y, pPosition.z) != null ||
                        world.GetBlock(pPosition.x, pPosition.y, pPosition.z - 1) != null ||
                        world.GetBlock(pPosition.x, pPosition.y, pPosition.z + 1) != null;
                default:
                    // Types without a case never spawn.
                    return true;
            }
        }

        private GameObject GetPrefab(ENpcType pNpcType) {
            GameObject go;
            if (!npcPrefabs.TryGetValue(pNpcType, out go)) {
                go = Resources.Load<GameObject>(C_RESOURCES_PATH + pNpcType);
                npcPrefabs.Add(pNpcType, go);
            }
            return go;
        }

        /// <summary>
        /// Vymaže objekty s layerom NPC vnútri daného chunku, ktoré boli zobrazené v zobrazenom buffri
        /// v momente zavolaní metódy.
        /// </summary>
        /// <param name="pChunkPos">Chunk position.</param>
        public void RemoveNPCsAtCChunk(CPosition3 pChunkPos) {
            var x = pChunkPos.x;
            var y = pChunkPos.y;
            var z = pChunkPos.z;

            var vmin = new Vector3(x, y, z);
            // pChunkPos is used as the chunk's minimum world corner. With a chunk size of 16 at
            // (32, 0, 16), NPCs with x in [32, 48), z in [16, 32) and y ≥ 0 are removed; y has no
            // upper bound.
            var vmax = new Vector3(x + CChunk.C_CHUNK_SIZE, y + CChunk.C_CHUNK_SIZE, z + CChunk.C_CHUNK_SIZE);

            for (int i = npcList.Count - 1; i >= 0; i--) {
                var npc = npcList[i];
                var pos = npc.transform.position;
                if (pos.x >= vmin.x && pos.x < vmax.x &&
                    pos.z >= vmin.z && pos.z < vmax.z &&
                    pos.y >= vmin.y) {
                    // Destroy is deferred to the end of the frame, so the entry stays in npcList
                    // until OnDestroy reports back through OnNpcDied.
                    Destroy(npc.gameObject);
                }
            }
        }

        /// <summary>
        /// Vola Npc pri smrti.
        /// </summary>
        /// <param name="npc">The NPC.</param>
        public void OnNpcDied(CNpcBase npc) {
            // Removing an NPC that is not listed does nothing.
            npcList.Remove(npc);
        }

        /// <summary>
        /// Volane zo CChunksContainer :S
        /// </summary>
        public void OnDayStart() {
            // NOOP
        }

        /// <summary>
        /// Volane zo CChunksContainer :-(
        /// </summary>
        public void OnNightStart() {
            // Each attempt goes through randomNPC and CannotSpawn, so the wave may hold sheep, or
            // fewer NPCs than the count.
            for (int i = 0; i < CConfigGame.NPC.C_NIGHT_WAVE_NEW_ZOMBIES_COUNT; i++) {
                GenerateRandomNPC();
            }
        }

        /// <summary>
        /// Pauzne alebo odpauzuje zvolane od Debug.
        /// </summary>
        /// <param name="pValue">Ak je <c>true</c> pauzne, inak odpauzuje.</param>
        public void OnPause(bool pValue) {
            // Only animation speed changes here; movement pauses through the controller's paused
            // flag.
            foreach (var npc in npcList) {
                npc.Pause(pValue);
            }
        }

        public void Load(CSerializedNPCs pNpcData) {
            foreach (var npc in pNpcData.npcs) {
                // Restored NPCs pass through CannotSpawn like new ones, so one over the cap, on a
                // non-spawning block or without clearance is dropped. A fresh damage handler
                // carries the saved health and armor.
                GenerateNPC(npc.type, npc.position, npc.rotation, npc.state, new CDamageEnemyHandler((short)npc.health, (short)npc.armor, false));
            }
        }

        public CSerializedNPCs Save() {
            var npcs = new List<CSerializedNPC>();
            foreach (var npc in npcList) {
                // NPCs that are dying or were never spawned are not saved. Other states are saved
                // as they are, so an animal saved while eating is restored in Eating with no block
                // to eat.
                if (npc.movingState == CNpcBase.EMovingState.None || npc.movingState == CNpcBase.EMovingState.Dead) {
                    continue;
                }

                var serializedNpc = new CSerializedNPC {
                    type = npc.type,
                    position = npc.transform.position,
                    rotation = npc.transform.rotation,
                    state = npc.movingState,
                    health = npc.damageHandler.health,
                    armor = npc.damageHandler.armor
                };
                npcs.Add(serializedNpc);
            }

            return new CSerializedNPCs(npcs);
        }
    }
}
