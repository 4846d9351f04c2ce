using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// One texture and one sprite per rectangle of the block atlases, made on first use and kept.
	/// The art is not part of the project, so each is a blank placeholder of one atlas tile.
	/// </summary>
	public class CSpriteCache
	{
		private const int C_TILE_SIZE = 16;

		// Index 1 holds the tiles asked for with the flag set (the prefab blocks' atlas).
		private readonly Dictionary<Rect, Texture>[] textures = { new Dictionary<Rect, Texture>(), new Dictionary<Rect, Texture>() };
		private readonly Dictionary<Rect, Sprite> sprites = new Dictionary<Rect, Sprite>();

		public Texture GetTexture(Rect pRect, bool pModelAtlas = false)
		{
			Dictionary<Rect, Texture> cache = this.textures[pModelAtlas ? 1 : 0];
			Texture texture;
			if (!cache.TryGetValue(pRect, out texture))
			{
				texture = new Texture2D(C_TILE_SIZE, C_TILE_SIZE);
				cache.Add(pRect, texture);
			}
			return texture;
		}

		public Sprite GetSprite(Rect pRect)
		{
			Sprite sprite;
			if (!this.sprites.TryGetValue(pRect, out sprite))
			{
				sprite = Sprite.Create(new Texture2D(C_TILE_SIZE, C_TILE_SIZE), new Rect(0, 0, C_TILE_SIZE, C_TILE_SIZE), new Vector2(0.5f, 0.5f));
				this.sprites.Add(pRect, sprite);
			}
			return sprite;
		}
	}
}
