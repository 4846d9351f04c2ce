/*
 * Block data for an empty cell: it marks itself as having empty spaces and gives placeholder 1×1
 * graphics instead of reading the atlas.
 */
using UnityEngine;
using CraftingDead;

namespace CraftingDead
{
    public sealed class CEmptyBlockData : CBlockDataBase
    {
        public CEmptyBlockData()
        {
            hasEmptySpaces = true;
        }
        public override Sprite sprite
        {
            get
            {
                if (_sprite == null)
                {
                    // Created on first read from a new 1×1 Texture2D with the pivot at its centre;
                    // each instance makes and keeps its own.
                    _sprite = Sprite.Create(new Texture2D(1, 1), new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                }

                return _sprite;
            }
        }

        public override Texture texture
        {
            get
            {
                if (_texture == null)
                {
                    _texture = new Texture2D(1, 1);
                }
                return _texture;
            }
        }

        protected override CPosition2 TexturePosition(EDirection pDirection)
        {
            // No atlas tile is read, so every direction gets CPosition2.zero.
            return CPosition2.zero;
        }
    }
}
