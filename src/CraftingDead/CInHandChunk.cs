/*
 * Shows the item the player holds as a chunk with no world blocks: a mesh-based block is drawn as
 * one block's faces, a prefab-based item as a child instance, and a weapon as nothing. SetBlock
 * and RemoveBlock change the held item and rebuild at once through UpdateMesh, which skips the
 * base class's registration flag and shared buffers. Bob and push motions are LeanTween moves away
 * from the rest position captured in Awake and back. The base OnDisable does not save or clear
 * this type.
 */
using UnityEngine;
using SolvoTix;

namespace CraftingDead
{
    public class CInHandChunk : CChunk
    {
        private CBlockDataBase blockData;
        private GameObject blockGameObject;
        private Vector3 orig;

        /// <summary>
        /// False from when a motion starts until one of its return tweens completes; new motions
        /// are ignored meanwhile.
        /// </summary>
        private bool canAnimate = true;
        /// <summary>
        /// Handles of the running tweens, kept so AnimateUsingObject can cancel them.
        /// </summary>
        private LTDescr moveX, moveY, moveZ;

        public void AnimateUsingObject()
        {
            // Cancelling all three tweens, then setting canAnimate again below, lets the use
            // motion interrupt any motion in progress.
            if (moveX != null)
                moveX.cancel();
            if (moveY != null)
                moveY.cancel();
            if (moveZ != null)
                moveZ.cancel();

            this.AnimateUsingObject(this.gameObject, 0.15f);
        }

        public void AnimateMovingObject(Vector3 pVec, float time)
        {
            this.AnimateMovingObject(this.gameObject, pVec, time);
        }

        private void AnimateUsingObject(GameObject pGameObject, float pTime)
        {
            this.canAnimate = true;
            pGameObject.transform.localPosition = this.orig;
            // After the snap to orig, orig.z minus the local z is 0, so the offset is (0, 0, 0.3):
            // a push of 0.3 units along local z and back, taking pTime each way.
            this.AnimateMovingObject(pGameObject, new Vector3(0.0f, 0.0f, this.orig.z - pGameObject.transform.localPosition.z + 0.3f), pTime, true);
        }

        /// <summary>
        /// Each non-zero axis tweens to orig plus its offset, then back to orig, with pTime for
        /// each leg; targets are based on orig, not on the current position.
        /// </summary>
        private void AnimateMovingObject(GameObject pGameObject, Vector3 pVec, float pTime, bool isUsingAnim = false)
        {
            if (this.canAnimate)
            {
                if (pVec.x != 0)
                {
                    this.moveX = LeanTween.moveLocalX(pGameObject, orig.x + pVec.x, pTime).setOnComplete( () => {
                        this.moveX = LeanTween.moveLocalX(pGameObject, this.orig.x, pTime).setOnComplete(() =>
                        {
                            this.canAnimate = true;
                        });
                    });
                }
                if (pVec.y != 0)
                {
                    this.moveY = LeanTween.moveLocalY(pGameObject, orig.y + pVec.y, pTime).setOnComplete( () => {
                        this.moveY = LeanTween.moveLocalY(pGameObject, this.orig.y, pTime).setOnComplete(() =>
                        {
                            this.canAnimate = true;
                        });
                    });
                }
                if (pVec.z != 0)
                {
                    this.moveZ = LeanTween.moveLocalZ(pGameObject, orig.z + pVec.z, pTime).setOnComplete( () => {
                        this.moveZ = LeanTween.moveLocalZ(pGameObject, this.orig.z, pTime).setOnComplete(() =>
                        {
                            this.canAnimate = true;
                        });
                    });
                }
                this.canAnimate = false;
            }
        }

        public void Awake()
        {
            // The local position at wake is the rest point every motion returns to.
            this.orig = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.z);
        }

        public void SetBlock(CBlockDataBase pData)
        {
            // Any previous prefab instance is destroyed before the new item is set.
            if (this.blockGameObject)
                Destroy(this.blockGameObject);

            if (pData is CGameObjectBlockData)
            {
                CGameObjectBlockData blockData = pData as CGameObjectBlockData;

                if (blockData.category != EBlockCategory.Weapon)
                {
                    this.blockData = blockData;
                    this.blockGameObject = Instantiate(blockData.gameObject);
                    // The instance and its first child take this object's layer, so they render
                    // like the held mesh.
                    this.blockGameObject.layer = this.gameObject.layer;
                    this.blockGameObject.transform.GetChild(0).gameObject.layer = this.gameObject.layer;
                    // worldPositionStays false keeps the prefab's local transform under this
                    // object; it then sits at (0, 1, 0), the same offset the drawn block uses.
                    this.blockGameObject.transform.SetParent(this.transform, false);
                    this.blockGameObject.transform.localPosition = new Vector3(0, 1, 0);
                }
                else
                {
                    // Weapons are not shown here: data and object are cleared, so UpdateMesh
                    // empties the mesh.
                    this.blockData = null;
                    this.blockGameObject = null;
                }
            }
            else
            {
                this.blockData = pData;
                this.blockGameObject = null;
            }

            this.UpdateMesh();
        }

        public void RemoveBlock()
        {
            if (this.blockGameObject)
                Destroy(this.blockGameObject);
            this.blockData = null;

            this.UpdateMesh();
        }

        public override void UpdateMesh()
        {
            // Built fresh on each call instead of using the shared static buffers; staying null
            // empties both meshes through SetMesh.
            CMeshData meshData = null;

            if (this.blockData != null)
            {
                CPlayerManager playerManager = MonoSingleton<CInGameController>.GetInstance().playerManager;

                if (!(this.blockData is CGameObjectBlockData))
                {
                    meshData = new CMeshData();
                    // Orientation comes from the player's front side and rotation values, so the
                    // held block turns with the player.
                    SDirectionInfo directions = new SDirectionInfo(playerManager.frontSide, playerManager.rotationX, playerManager.rotationZ);
                    Vector3 bPos = new Vector3(0, 1, 0);
                    this.blockData.FaceDataUp(bPos, meshData, ref directions, false);
                    this.blockData.FaceDataDown(bPos, meshData, ref directions, false);
                    this.blockData.FaceDataNorth(bPos, meshData, ref directions, false);
                    this.blockData.FaceDataSouth(bPos, meshData, ref directions, false);
                    this.blockData.FaceDataEast(bPos, meshData, ref directions, false);
                    this.blockData.FaceDataWest(bPos, meshData, ref directions, false);
                    // Diagonal faces are added only for blocks flagged hasEmptySpaces.
                    if (this.blockData.hasEmptySpaces)
                    {
                        this.blockData.FaceDataLeftBackDiagonal(bPos, meshData, ref directions, false);
                        this.blockData.FaceDataLeftFrontDiagonal(bPos, meshData, ref directions, false);
                        this.blockData.FaceDataRightBackDiagonal(bPos, meshData, ref directions, false);
                        this.blockData.FaceDataRightFrontDiagonal(bPos, meshData, ref directions, false);
                    }
                }
                else
                {
                    // Prefab items keep their x rotation and turn about y to the angle for the
                    // player's front side; weapons use a fixed 90 degrees.
                    if (this.blockData.category != EBlockCategory.Weapon)
                        this.blockGameObject.transform.localEulerAngles = new Vector3(this.blockGameObject.transform.localEulerAngles.x, CConfigBlocks.GetAngleFromDirection(playerManager.frontSide), 0);
                    else
                        this.blockGameObject.transform.localEulerAngles = new Vector3(this.blockGameObject.transform.localEulerAngles.x, 90, 0);
                }
            }

            // No collider is set here; only the render meshes change.
            this.SetMesh(meshData);
        }
    }
}
