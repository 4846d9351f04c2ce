/*
 * Starts worlds in creative and editor modes and checks generation: layered stone, ground and
 * grass under plants and trees, flat editor floors of a set size, and chunk keys that are origins
 * divided by ten. It also checks that walking streams in the columns ahead, recycles emptied
 * chunks into a pool and places a house on levelled ground, and that queued chunks are built
 * nearest first once pending rebuilds finish. Tree placement and the diamond-square height grid's
 * range and null results are covered too. FindFloor locates the house by searching for its 5 by 5
 * plank floor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CraftingDead.Example;
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
	public class WorldGenerationTests
	{
		/// <summary>
		/// Besides tree logs and leaves, these are the only blocks allowed directly above grass.
		/// </summary>
		private static readonly EBlockType[] plants = { EBlockType.Bush, EBlockType.Mushroom };

		[Fact]
		public void NewCreativeWorldIsLayeredTerrainOverTheVisibleColumns()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.CreativeMode);
			CWorld world = game.world;
			var stones = new HashSet<EBlockType>();
			var above = new HashSet<EBlockType>();
			// Render distance 20 is one chunk each way around the player's column (0, 0).
			for (int x = -10; x < 20; x++)
			{
				for (int z = -10; z < 20; z++)
				{
					int y = 0;
					// The loop climbs from y 0 while the block is Stones or a type with generator
					// data, leaving y at the first other block.
					for (; world.GetBlock(x, y, z) is CBlock b && (b.type == EBlockType.Stones || CConfigBlocks.blocksGeneratorData.ContainsKey(b.type)); y++)
					{
						stones.Add(b.type);
					}
					// Every visible column has at least one such block at its base.
					Assert.True(y > 0, "no stone at " + x + "," + z);
					while (world.GetBlock(x, y, z)?.type == EBlockType.Ground)
					{
						y++;
					}
					// Above the stone come any number of Ground blocks, then exactly one Grass.
					Assert.Equal(EBlockType.Grass, world.GetBlock(x, y, z)?.type);
					// The surface height, one above the grass, must lie between 7 and 29.
					Assert.InRange(y + 1, 7, 29);
					CBlock top = world.GetBlock(x, y + 1, z);
					if (top != null)
					{
						above.Add(top.type);
						Assert.True(plants.Contains(top.type) || CGenerateTrees.IsBlockLog(top.type) || CGenerateTrees.leafsBlocks.Contains(top.type), top.type.ToString());
					}
				}
			}
			// Each generator-data type and Stones appear somewhere in the area, and no other type
			// forms the lower layer.
			Assert.Equal(CConfigBlocks.blocksGeneratorData.Keys.Append(EBlockType.Stones).OrderBy(t => t), stones.OrderBy(t => t));
			Assert.Contains(EBlockType.Bush, above);
			// This overload of Contains passes when any element matches the predicate.
			Assert.Contains(above, CGenerateTrees.IsBlockLog);

			// Ten chunks wait switched off in the pool beside the world's.
			Transform container = world.transform.GetChild(0);
			// The world's first child holds the chunk objects: ten of them are inactive and all
			// the others are current chunks.
			Assert.Equal(10, Enumerable.Range(0, container.childCount).Count(i => !container.GetChild(i).gameObject.activeSelf));
			Assert.Equal(container.childCount - 10, world.currentChunks.Count);
		}

		[Fact]
		public void EditorsStartOnAFlatFloorOfTheirSize()
		{
			// The POI editor floor is grass at y 0 from -50 to 50 on x and z. Keys -5 to 5 on each
			// axis give the 11 by 11 columns.
			CInGameController poi = CGameFixture.Start(CCraftingDead.EGameMode.EditorPoi);
			foreach (CPosition3 corner in new[] { new CPosition3(-50, 0, -50), new CPosition3(50, 0, 50), new CPosition3(-50, 0, 50) })
			{
				Assert.Equal(EBlockType.Grass, poi.world.GetBlock(corner)?.type);
			}
			Assert.Null(poi.world.GetBlock(51, 0, 0));
			Assert.Null(poi.world.GetBlock(0, 0, -51));
			Assert.Null(poi.world.GetBlock(3, 1, 3));
			Assert.Equal(11 * 11, poi.world.currentChunks.Count);
			// The ground plane follows the player but in the map editor.
			Assert.Equal(-0.5f, GameObject.Find("Ground").transform.position.y);

			CGameFixture.NewDataFolder();
			CInGameController map = CGameFixture.Load(CCraftingDead.EGameMode.EditorMap, "Map");
			// A size of (20, 3, 20) lays three layers from -20 to 20: Stones at y 0 and 1 and Dirt
			// at y 2, across the 5 by 5 columns with keys -2 to 2.
			map.world.SetGeneratorInfo(new CPosition3(20, 3, 20), EBlockType.Stones, EBlockType.Dirt);
			map.world.StartGenerate(false);
			CGameFixture.RunUntilGenerated(map);
			foreach (CPosition3 column in new[] { new CPosition3(-20, 0, -20), new CPosition3(20, 0, 20), new CPosition3(0, 0, 0) })
			{
				Assert.Equal(EBlockType.Stones, map.world.GetBlock(column)?.type);
				Assert.Equal(EBlockType.Stones, map.world.GetBlock(column + CPosition3.up)?.type);
				Assert.Equal(EBlockType.Dirt, map.world.GetBlock(column + CPosition3.up * 2)?.type);
				Assert.Null(map.world.GetBlock(column + CPosition3.up * 3));
			}
			Assert.Null(map.world.GetBlock(21, 0, 0));
			Assert.Null(map.world.GetBlock(0, 0, -21));
			Assert.Equal(5 * 5, map.world.currentChunks.Count);
			Assert.Equal(0f, GameObject.Find("Ground").transform.position.y);
		}

		[Fact]
		public void WalkingStreamsInTheColumnsAheadAndRecyclesThoseBehind()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.CreativeMode);
			CWorld world = game.world;
			CInput.Walk(0f, 1f, 8f);
			Vector3 feet = game.playerManager.transform.position;
			// After the walk the player's chunk origin is at z 30, which is column key 3.
			Assert.Equal(30, CWorld.GetClosestChunkPosition(feet).z);

			// The columns within a chunk come in and their queued chunks get built, so the ground
			// under the player takes a ray; the columns more than two chunks behind go.
			CPosition2[] columns = Enumerable.Range(0, 9).Select(i => new CPosition2(i % 3 - 1, i / 3 + 2)).ToArray();
			Assert.All(columns, column => Assert.Contains(column, world.currentProcessedChunks2D));
			// The wait ends once all nine columns have chunks and no chunk still waits for a
			// rebuild, or after 300 frames.
			Assert.True(EngineHost.RunUntil(() => columns.All(column => world.currentChunks.Keys.Any(key => key.x == column.x && key.z == column.y))
				&& world.currentChunks.Values.All(c => !c.registeredToUpdate), 300));
			Assert.True(Physics.Raycast(feet + Vector3.up * 5f, Vector3.down, out RaycastHit hit));
			// The ray hits a surface half a unit below the player's position, to three decimals.
			Assert.Equal(feet.y - 0.5f, hit.point.y, 3);
			// Columns with key z 0 or less are more than two behind the player's key 3, so they
			// have left the current set. The record of processed columns still holds (0, -1).
			Assert.DoesNotContain(world.currentChunks.Keys, key => key.z <= 0);
			Assert.DoesNotContain(world.currentProcessedChunks2D, column => column.y <= 0);
			Assert.Contains(new CPosition2(0, -1), world.allProcessedChunks2D);
			// Recycled chunks wait emptied in the pool.
			Transform container = world.transform.GetChild(0);
			CChunk[] pooled = Enumerable.Range(0, container.childCount).Select(i => container.GetChild(i).GetComponent<CChunk>()).Where(c => !c.gameObject.activeSelf).ToArray();
			Assert.NotEmpty(pooled);
			Assert.All(pooled, c => Assert.Empty(c.currentBlocks));

			// A house came with the new columns, its floor on levelled ground.
			Assert.Contains(new CPosition2(10, 30), world.poiChunks);
			CPosition3 centre = FindFloor(world, 10, 30);
			for (int dx = -2; dx <= 2; dx++)
			{
				for (int dz = -2; dz <= 2; dz++)
				{
					// Every cell beneath the 5 by 5 floor is filled, and the inner 3 by 3 one
					// level above the floor is empty.
					Assert.NotNull(world.GetBlock(centre.x + dx, centre.y - 1, centre.z + dz));
					if (Math.Abs(dx) < 2 && Math.Abs(dz) < 2)
					{
						Assert.Null(world.GetBlock(centre.x + dx, centre.y + 1, centre.z + dz));
					}
				}
			}
			// The door stands one level above the floor, on the floor's edge row at z minus 2.
			Assert.Equal(EBlockType.Door01, world.GetBlock(centre.x, centre.y + 1, centre.z - 2)?.type);

			// Put where nothing is loaded, the player gets the columns around it; gone a moment
			// to columns further on, it keeps them on its return.
			Transform player = game.playerManager.transform;
			// Shifting the keys by 10 in z surrounds key 13, where the player is placed at z
			// 130.5.
			CPosition2[] around = columns.Select(column => column + new CPosition2(0, 10)).ToArray();
			// Column keys in currentChunks have y 0.
			Func<bool> loaded = () => around.All(column => world.currentChunks.ContainsKey(new CPosition3(column.x, 0, column.y)));
			player.position = new Vector3(0.5f, feet.y, 130.5f);
			Assert.True(EngineHost.RunUntil(loaded, 300));
			// After one frame at z 150.5 and a return, the columns around 130 must still be loaded
			// 300 frames later.
			player.position = new Vector3(0.5f, world.GetHighestBlock(0, 130) + 1, 150.5f);
			EngineHost.RunFrame();
			player.position = new Vector3(0.5f, world.GetHighestBlock(0, 130) + 1, 130.5f);
			EngineHost.RunFrames(300);
			Assert.True(loaded());
		}

		/// <summary>
		/// The middle of the lowest 5 by 5 plank floor whose middle lies in the column.
		/// </summary>
		private static CPosition3 FindFloor(CWorld pWorld, int pX, int pZ)
		{
			// The search runs up y from 0 to 39, then x and z over the column's ten cells, and
			// returns the first match.
			for (int y = 0; y < 40; y++)
			{
				for (int x = pX; x < pX + 10; x++)
				{
					for (int z = pZ; z < pZ + 10; z++)
					{
						bool floor = true;
						// i % 5 - 2 and i / 5 - 2 sweep offsets -2 to 2, so i 7 gives (0, -1); the
						// loop stops at the first non-plank cell.
						for (int i = 0; i < 25 && floor; i++)
						{
							floor = pWorld.GetBlock(x + i % 5 - 2, y, z + i / 5 - 2)?.type == EBlockType.PlankOak;
						}
						if (floor)
						{
							return new CPosition3(x, y, z);
						}
					}
				}
			}
			throw new Xunit.Sdk.XunitException("No house floor in the column.");
		}

		[Fact]
		public void ChunkKeysAreOriginsDividedByTenWithNegativesRoundedDown()
		{
			CWorld world = CGameFixture.Start(CCraftingDead.EGameMode.EditorPoi).world;
			// -11 rounds down to -20 and -1 to -10, while 9 gives 0; y always becomes 0.
			Assert.Equal(new CPosition3(-20, 0, -10), CWorld.GetClosestChunkPosition(-11, 9, -1));
			Assert.Equal(new CPosition3(-10, 0, 0), CWorld.GetClosestChunkPosition(new Vector3(-0.2f, 9.9f, 9.9f)));
			Assert.Equal(-10, CWorld.GetClosestChunkCoord(-0.5f));
			Assert.Equal(-20, CWorld.GetClosestChunkCoord(-11));

			// Cell (-1, 1, -11) falls in key (-1, 0, -2) with origin (-10, 0, -20), so its local
			// cell is (-1 + 10, 1, -11 + 20) = (9, 1, 9).
			CBlock block = world.CreateBlock(EBlockType.Stones, -1, 1, -11, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);
			CChunk chunk = world.currentChunks[new CPosition3(-1, 0, -2)];
			Assert.Same(chunk, block.chunk);
			Assert.Equal(new CPosition3(-10, 0, -20), chunk.position);
			Assert.Equal(new CPosition3(9, 1, 9), chunk.GetLocalBlockPosition(-1, 1, -11));
			Assert.Same(block, world.GetBlock(new Vector3(-0.6f, 1.2f, -11.4f)));
			Assert.Same(block, chunk.GetBlock(9, 1, 9));
			// A neighbour's cell asked of this chunk is looked up in the world.
			Assert.Equal(EBlockType.Grass, chunk.GetBlock(10, 0, 10)?.type);
			// A second block on an occupied cell and a block below y 0 both give null.
			Assert.Null(world.CreateBlock(EBlockType.Stones, -1, 1, -11, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC));
			Assert.Null(world.CreateBlock(EBlockType.Stones, 0, -1, 0, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC));
		}

		[Fact]
		public void QueuedChunksAreGeneratedNearestFirstAfterPendingRebuilds()
		{
			CInGameController game = CGameFixture.Start(CCraftingDead.EGameMode.CreativeMode);
			CWorld world = game.world;
			// Columns two chunks away are not generated yet; the far one is queued first.
			world.AddPositionToQueue(new CPosition3(30, 10, 0), ESource.ChunkRecycler);
			world.AddPositionToQueue(new CPosition3(-20, 10, 0), ESource.ChunkRecycler);
			var far = new CPosition3(3, 1, 0);
			var near = new CPosition3(-2, 1, 0);
			Assert.True(EngineHost.RunUntil(() => world.currentChunks.ContainsKey(near), 100));
			Assert.False(world.currentChunks.ContainsKey(far));
			CChunk nearChunk = world.currentChunks[near];
			// When the near chunk appears it is still marked for a rebuild, and the mark is
			// cleared before the far chunk appears.
			Assert.True(nearChunk.registeredToUpdate);
			// The rebuilds it asked for (its own and its neighbours') come before the next one.
			Assert.True(EngineHost.RunUntil(() => world.currentChunks.ContainsKey(far), 100));
			Assert.False(nearChunk.registeredToUpdate);
		}

		[Fact]
		public void TreesGrowWholeOnGrassOrGroundOrNotAtAll()
		{
			CWorld world = CGameFixture.Start(CCraftingDead.EGameMode.EditorPoi).world;
			CGenerateTrees trees = CInGameController.Instance.levelGenerator.treesGenerator;
			foreach (CPosition3 stone in new[] { new CPosition3(20, 1, 5), new CPosition3(30, 3, 5) })
			{
				world.CreateBlock(EBlockType.Stones, stone, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);
			}
			world.CreateBlock(EBlockType.Ground, 40, 1, 5, SDirectionInfo.defaultDirection, ESource.PlayerOrNPC);

			// The tree is rooted on floor grass: four Birch at y 1 to 4 with Leafs2 at y 5. The
			// Oak at x 40 grows on the Ground block placed at y 1.
			trees.GenerateTree(0, 1, 5, 4, 1, EBlockType.Birch, EBlockType.Leafs2);
			for (int y = 1; y <= 4; y++)
			{
				Assert.Equal(EBlockType.Birch, world.GetBlock(0, y, 5)?.type);
			}
			Assert.Equal(EBlockType.Leafs2, world.GetBlock(0, 5, 5)?.type);
			trees.GenerateTree(40, 2, 5, 2, 1, EBlockType.Oak, EBlockType.Leafs1);
			Assert.Equal(EBlockType.Oak, world.GetBlock(40, 2, 5)?.type);

			// In the air, on stone, and under a block where its leaves would go: nothing.
			trees.GenerateTree(10, 3, 5, 2, 1, EBlockType.Oak, EBlockType.Leafs1);
			trees.GenerateTree(20, 2, 5, 2, 1, EBlockType.Oak, EBlockType.Leafs1);
			trees.GenerateTree(30, 1, 5, 2, 1, EBlockType.Oak, EBlockType.Leafs1);
			foreach (CPosition3 root in new[] { new CPosition3(10, 3, 5), new CPosition3(20, 2, 5), new CPosition3(30, 1, 5), new CPosition3(30, 2, 5) })
			{
				Assert.Null(world.GetBlock(root));
			}
		}

		[Fact]
		public void DiamondSquareFillsTheGridWithinItsRangeOrGivesNullForAnEmptyOne()
		{
			// The 17 by 17 grid stays within 7 to 30 and holds more than four distinct heights.
			float[][] grid = CDiamondTerrainGenerator.DiamondSquareGrid(17, 7f, 30f, 0f);
			Assert.Equal(17, grid.Length);
			Assert.All(grid, row => Assert.Equal(17, row.Length));
			Assert.All(grid.SelectMany(row => row), height => Assert.InRange(height, 7f, 30f));
			Assert.True(grid.SelectMany(row => row).Distinct().Count() > 4);

			Assert.Equal(33, CDiamondTerrainGenerator.DiamondSquareGrid(33).Length);
			// A range whose minimum equals or exceeds its maximum gives null.
			Assert.Null(CDiamondTerrainGenerator.DiamondSquareGrid(17, 5f, 5f, 1f));
			Assert.Null(CDiamondTerrainGenerator.DiamondSquareGrid(17, 9f, 5f, 1f));
		}
	}
}
