using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace CraftingDead.Tests
{
	/// <summary>
	/// Blocks placed on the map editor's flat floor (grass at y 0), the player at the origin.
	/// Faces are named by twice their middle, in world cells: the top of (2,1,2) is (4,3,4).
	/// </summary>
	public class ChunkMeshTests
	{
		private static readonly CPosition3[] sides = { CPosition3.up, CPosition3.down, CPosition3.left, CPosition3.right, CPosition3.forward, CPosition3.back };

		[Fact]
		public void AChunkShowsTheUncoveredFacesOfItsBlocksAndTheHandsRayHitsThem()
		{
			CWorld world = Flat();
			CChunk chunk = world.GetChunkFromChunkPosition(CPosition3.zero);
			Assert.Equal(200, Faces(Solid(chunk), chunk).Count);
			Mesh before = Collider(chunk).sharedMesh;
			CGameFixture.Put(world, EBlockType.Stones, new CPosition3(2, 1, 2));
			Rebuild(world);
			// The rebuilt collider's mesh takes the place of the old one, which is freed.
			Assert.True(before == null);

			HashSet<CPosition3> faces = Faces(Solid(chunk), chunk);
			Assert.Equal(200 - 1 + 5, faces.Count);
			Assert.All(sides.Where(side => side != CPosition3.down), side => Assert.Contains(Face(2, 1, 2, side), faces));
			Assert.DoesNotContain(Face(2, 1, 2, CPosition3.down), faces);
			Assert.DoesNotContain(Face(2, 0, 2, CPosition3.up), faces);
			Assert.Contains(Face(3, 0, 2, CPosition3.up), faces);
			Assert.Empty(Transparent(chunk).vertices);
			Assert.Equal(faces, Faces(Collider(chunk).sharedMesh, chunk));
			Assert.Equal(1.5f, Hit(2f, 2.4f).point.y);
			Assert.Same(Collider(chunk), Hit(2f, 2.4f).collider);
			Assert.Equal(0.5f, Hit(3f, 2f).point.y);
		}

		[Fact]
		public void FacesHideOnlyBehindOpaqueNeighboursAndAtTheOuterRing()
		{
			CWorld world = Flat();
			CGameFixture.Put(world, EBlockType.Stones, new CPosition3(9, 1, 5));
			CGameFixture.Put(world, EBlockType.Stones, new CPosition3(10, 1, 5));
			CGameFixture.Put(world, EBlockType.Stones, new CPosition3(19, 1, 3));
			CGameFixture.Put(world, EBlockType.Water01, new CPosition3(4, 1, 4));
			CGameFixture.Put(world, EBlockType.Stones, new CPosition3(5, 1, 4));
			CGameFixture.Put(world, EBlockType.Bush, new CPosition3(6, 1, 7));
			Rebuild(world);
			CChunk chunk = world.GetChunkFromChunkPosition(CPosition3.zero);
			CChunk east = world.GetChunkFromChunkPosition(new CPosition3(10, 0, 0));
			HashSet<CPosition3> solid = Faces(Solid(chunk), chunk);
			HashSet<CPosition3> eastSolid = Faces(Solid(east), east);

			// Across the chunk border, and at the far side of the last visible chunk.
			Assert.DoesNotContain(Face(9, 1, 5, CPosition3.right), solid);
			Assert.Contains(Face(9, 1, 5, CPosition3.left), solid);
			Assert.DoesNotContain(Face(10, 1, 5, CPosition3.left), eastSolid);
			Assert.DoesNotContain(Face(19, 1, 3, CPosition3.right), eastSolid);
			Assert.Contains(Face(19, 1, 3, CPosition3.left), eastSolid);

			// Water and plants are drawn whole on the see-through mesh, hide nothing and are not
			// in the collider; a plant still takes the ray with its trigger box.
			HashSet<CPosition3> transparent = Faces(Transparent(chunk), chunk);
			Assert.Equal(12, transparent.Count);
			Assert.All(sides, side => Assert.Contains(Face(4, 1, 4, side), transparent));
			Assert.All(sides, side => Assert.Contains(Face(6, 1, 7, side), transparent));
			Assert.Contains(Face(5, 1, 4, CPosition3.left), solid);
			Assert.Contains(Face(4, 0, 4, CPosition3.up), solid);
			Assert.Equal(solid, Faces(Collider(chunk).sharedMesh, chunk));
			Assert.Equal(0.5f, Hit(4f, 4f).point.y);
			Assert.Same(Collider(chunk), Hit(4f, 4f).collider);
			Collider box = Hit(6f, 7f).collider;
			Assert.Equal(1.5f, Hit(6f, 7f).point.y);
			Assert.True(box is BoxCollider && box.isTrigger && box.gameObject == chunk.gameObject);
		}

		[Fact]
		public void AFullChunkBuildsOnlyItsShellTowardLoadedNeighboursAndTheSky()
		{
			CWorld world = Flat();
			for (int i = 0; i < 1000; i++)
			{
				CGameFixture.Put(world, EBlockType.Stones, new CPosition3(i % 10, 10 + i / 100, i / 10 % 10));
			}
			Rebuild(world);
			CChunk chunk = world.GetChunkFromChunkPosition(new CPosition3(0, 10, 0));
			Assert.True(chunk.isChunkFull);
			// Only the chunk below is loaded; the top is under open sky.
			Assert.Equal(Enumerable.Range(0, 100).SelectMany(i => new[] { Face(i % 10, 10, i / 10, CPosition3.down), Face(i % 10, 19, i / 10, CPosition3.up) }).ToHashSet(),
				Faces(Solid(chunk), chunk));

			foreach (CPosition3 side in sides.Where(side => side != CPosition3.down))
			{
				CGameFixture.Put(world, EBlockType.Stones, new CPosition3(5 + side.x * 10, 15 + side.y * 10, 5 + side.z * 10));
			}
			Rebuild(world);
			var shell = new HashSet<CPosition3>();
			for (int i = 0; i < 1000; i++)
			{
				var cell = new CPosition3(i % 10, 10 + i / 100, i / 10 % 10);
				foreach (CPosition3 side in sides)
				{
					CPosition3 next = cell + side;
					if (next.x < 0 || next.x > 9 || next.y < 10 || next.y > 19 || next.z < 0 || next.z > 9)
					{
						shell.Add(Face(cell.x, cell.y, cell.z, side));
					}
				}
			}
			Assert.Equal(shell, Faces(Solid(chunk), chunk));
		}

		[Fact]
		public void StairsAndTurnedBlocksTurnTheirMeshTheirColliderAndTheirCulling()
		{
			CWorld world = Flat();
			CGameFixture.Put(world, EBlockType.StairStone, new CPosition3(3, 1, 3));
			CGameFixture.Put(world, EBlockType.StairStone, new CPosition3(5, 1, 3), new SDirectionInfo(EDirection.Right, ERotation.R0, ERotation.R0));
			CGameFixture.Put(world, EBlockType.StairStone, new CPosition3(7, 1, 3), new SDirectionInfo(EDirection.Default, ERotation.R0, ERotation.R180));
			Rebuild(world);
			CChunk chunk = world.GetChunkFromChunkPosition(CPosition3.zero);

			// The collider is a ramp up to the back, turned with the block; upside down its base is on top.
			Assert.Equal(0.6f, Hit(3f, 2.6f).point.y, 4);
			Assert.Equal(1.4f, Hit(3f, 3.4f).point.y, 4);
			Assert.Equal(0.6f, Hit(4.6f, 3f).point.y, 4);
			Assert.Equal(1.4f, Hit(5.4f, 3f).point.y, 4);
			Assert.Equal(1.5f, Hit(7f, 2.6f).point.y, 4);
			Assert.Equal(1.5f, Hit(7f, 3.4f).point.y, 4);

			// The upper step stands at the back, turned toward +x for the second stair.
			Vector3[] vertices = Solid(chunk).vertices;
			Assert.All(vertices.Where(v => v.y > 1.4f && v.x < 4f), v => Assert.InRange(v.z, 3f, 3.5f));
			Assert.All(vertices.Where(v => v.y > 1.4f && v.x > 4f && v.x < 6f), v => Assert.InRange(v.x, 5f, 5.5f));
			// Upside down its step tops face the floor, which covers them, and the floor's top is hidden.
			int[] triangles = Solid(chunk).triangles;
			for (int i = 0; i < triangles.Length; i += 3)
			{
				Vector3[] corners = { vertices[triangles[i]], vertices[triangles[i + 1]], vertices[triangles[i + 2]] };
				Assert.False(corners.All(v => v.y > 0.49f && v.y < 0.51f && v.x > 6.4f && v.x < 7.6f && v.z > 2.4f && v.z < 3.6f));
			}
		}

		[Fact]
		public void AModelBlockCopiesItsPrefabsMeshIntoItsCell()
		{
			CWorld world = Flat();
			Mesh model = ((CGameObjectBlockData)CConfigBlocks.GetBlockData(EBlockType.Torch)).gameObject.GetComponent<MeshFilter>().sharedMesh;
			try
			{
				model.vertices = new[] { new Vector3(-0.1f, -0.5f, 0f), new Vector3(0f, 0.3f, 0f), new Vector3(0.1f, -0.5f, 0f) };
				model.triangles = new[] { 0, 1, 2 };
				model.uv = new Vector2[3];
				CGameFixture.Put(world, EBlockType.Torch, new CPosition3(7, 1, 7));
				Rebuild(world);
			}
			finally
			{
				model.Clear();
			}
			CChunk chunk = world.GetChunkFromChunkPosition(CPosition3.zero);
			var cell = new Vector3(7f, 1f, 7f);
			Vector3[] copy = { cell + new Vector3(-0.1f, -0.5f, 0f), cell + new Vector3(0f, 0.3f, 0f), cell + new Vector3(0.1f, -0.5f, 0f) };
			Assert.Equal(copy, Solid(chunk).vertices.TakeLast(3));
			Assert.Equal(new[] { 200 * 4, 200 * 4 + 1, 200 * 4 + 2 }, Solid(chunk).triangles.TakeLast(3));
			Assert.Equal(copy, Collider(chunk).sharedMesh.vertices.TakeLast(3));
			Assert.Equal(1.5f, Hit(7f, 7f).point.y);
			Assert.True(Hit(7f, 7f).collider is BoxCollider box && box.isTrigger && box.center == cell);
		}

		private static CWorld Flat()
		{
			CWorld world = CGameFixture.Start(CCraftingDead.EGameMode.EditorPoi).world;
			Rebuild(world);
			return world;
		}

		private static void Rebuild(CWorld pWorld)
		{
			Assert.True(EngineHost.RunUntil(() => pWorld.currentChunks.Values.All(chunk => !chunk.registeredToUpdate), 300));
		}

		private static Mesh Solid(CChunk pChunk)
		{
			return pChunk.GetComponent<MeshFilter>().sharedMesh;
		}

		private static Mesh Transparent(CChunk pChunk)
		{
			return pChunk.transform.GetChild(0).GetComponent<MeshFilter>().sharedMesh;
		}

		private static MeshCollider Collider(CChunk pChunk)
		{
			return pChunk.GetComponent<MeshCollider>();
		}

		private static CPosition3 Face(int x, int y, int z, CPosition3 pSide)
		{
			return new CPosition3(x * 2, y * 2, z * 2) + pSide;
		}

		/// <summary>
		/// The faces of a mesh of quads, by twice their middle in world cells.
		/// </summary>
		private static HashSet<CPosition3> Faces(Mesh pMesh, CChunk pChunk)
		{
			Vector3[] vertices = pMesh.vertices;
			var faces = new HashSet<CPosition3>();
			for (int i = 0; i < vertices.Length; i += 4)
			{
				faces.Add((vertices[i] + vertices[i + 2] + pChunk.position.ToVector3() * 2f));
			}
			return faces;
		}

		/// <summary>
		/// Where a ray cast straight down at x, z first hits, as the hand's ray would.
		/// </summary>
		private static RaycastHit Hit(float x, float z)
		{
			Assert.True(Physics.Raycast(new Vector3(x, 30f, z), Vector3.down, out RaycastHit hit));
			return hit;
		}
	}
}
