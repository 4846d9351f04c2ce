/*
 * Each frame, outside map editor mode, moves this object under the player at a fixed height of
 * -0.5 by copying the player's local x and z. The player transform and game mode are read once in
 * Awake.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead {
    public class CGroundController : CMonoBehaviour {
        private Transform playerTransform;
        private CCraftingDead.EGameMode gameMode;

        public void Awake() {
            playerTransform = MonoSingleton<CInGameController>.GetInstance().playerManager.transform;
            gameMode = MonoSingleton<CInGameController>.GetInstance().gameMode;
        }

        public void Update() {
            if (gameMode != CCraftingDead.EGameMode.EditorMap) {
                var pos = playerTransform.localPosition;
                pos.y = -0.5f;
                transform.localPosition = pos;
            }
        }
    }
}
