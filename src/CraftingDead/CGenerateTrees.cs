/*
 * Grows trees from trunk and leaf block types. GenerateRandomTree picks a size from treeTypes and
 * random log and leaf types, then calls GenerateTree. GenerateTree needs grass or ground below the
 * base, collects trunk and leaf positions into the woods and leafs lists, and places blocks only
 * if every collected position was empty. Both lists are fields that each GenerateTree call clears
 * and reuses. The crown is built from diamond-shaped leaf layers whose radius shrinks by a step
 * given per tree type.
 */
using SolvoTix;
using System.Collections.Generic;
using UnityEngine;

namespace CraftingDead
{
	public class CGenerateTrees
	{
		#region Const
		const float smallTreeProbability = 0.6f;
		const float mediumTreeProbability = 0.25f;
		#endregion

		#region Vars
		private CWorld world;
		private List<CPosition3> leafs = new List<CPosition3>(32);
		private List<CPosition3> woods = new List<CPosition3>(32);
		#endregion

		#region Ctor
		public CGenerateTrees(CWorld pWorld)
		{
			world = pWorld;
		}
		#endregion

		public static readonly EBlockType[] leafsBlocks = new EBlockType[]
		{
			EBlockType.Leafs1, EBlockType.Leafs2, EBlockType.Leafs3
		};

		public static readonly EBlockType[] logBlocks = new EBlockType[]
		{
			EBlockType.Oak, EBlockType.BigOak, EBlockType.Birch, EBlockType.TreeJungle, EBlockType.Spruce
		};

		/// <summary>
		/// Item1 is the trunk height and Item2 is how much the leaf radius shrinks per layer above
		/// the trunk. The entries are ordered by height, which GetTreeType's index ranges depend
		/// on.
		/// </summary>
		public static readonly Tuple<int, int>[] treeTypes = new Tuple<int, int>[]
		{
			new Tuple<int, int>(1, 1),
			new Tuple<int, int>(2, 1),
			new Tuple<int, int>(3, 1),
			new Tuple<int, int>(4, 1),
			new Tuple<int, int>(4, 2),
			new Tuple<int, int>(5, 1),
			new Tuple<int, int>(5, 2),
			new Tuple<int, int>(6, 1),
			new Tuple<int, int>(6, 2),
			new Tuple<int, int>(7, 1),
			new Tuple<int, int>(7, 2),
			new Tuple<int, int>(8, 1),
			new Tuple<int, int>(8, 2),
			new Tuple<int, int>(9, 1),
			new Tuple<int, int>(9, 2),
			new Tuple<int, int>(10, 1),
			new Tuple<int, int>(10, 2),
			new Tuple<int, int>(11, 1),
			new Tuple<int, int>(11, 2),
			new Tuple<int, int>(12, 1),
			new Tuple<int, int>(12, 2)
		};

		/// <summary>
		/// Kontroluje jestli je na blocich povolene generovat stromy
		/// </summary>
		private static bool IsNotAllowedBlockForTree(EBlockType pBlockType)
		{
			// Returns false for the types listed and true for every other type.
			switch (pBlockType)
			{
				// Allowed blocks for holding a tree
				case EBlockType.Ground:
				case EBlockType.Leafs1:
				case EBlockType.Leafs2:
				case EBlockType.Leafs3:
				case EBlockType.Grass:
				case EBlockType.Deadbush:
				case EBlockType.MushroomBrown:
				case EBlockType.MushroomRed:
				case EBlockType.SaplingOak:
				case EBlockType.WheatStage4:
				case EBlockType.WheatStage6:
				case EBlockType.WheatStage7:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Kontroluje jestli se jedna o blok kmeinu
		/// </summary>
		public static bool IsBlockLog(EBlockType pBlockType)
		{
			switch (pBlockType)
			{
				case EBlockType.Oak:
				case EBlockType.BigOak:
				case EBlockType.Birch:
				case EBlockType.TreeJungle:
				case EBlockType.Spruce:
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Vrátí náhodnou velikost stromu
		/// </summary>
		private Tuple<int, int> GetTreeType()
		{
			// Indices 0 to 4 give heights 1 to 4, and indices 5 to 7 give heights 5 and 6. The
			// last branch uses Range(8, 13), the last entry's height plus one as an exclusive
			// bound, so it picks indices 8 to 12 with heights 6 to 8. The second test draws a
			// fresh Random.value rather than reusing the first.
			if (Random.value <= smallTreeProbability)
			{
				return treeTypes[Random.Range(0, 5)];
			}
			else if (Random.value <= smallTreeProbability + mediumTreeProbability)
			{
				return treeTypes[Random.Range(5, 8)];
			}
			else
				return treeTypes[Random.Range(8, treeTypes[treeTypes.Length - 1].Item1 + 1)];
		}

		/// <summary>
		/// Vygeneruje random strom drevitiny okolo dané pozice
		/// </summary>
		public void GenerateRandomTree(int x, int y, int z)
		{
			// This debug setting skips random trees only. Calling GenerateTree directly is not
			// affected.
			if (AutoSerializedAsset<CConfigDebug>.Instance.noGenerateTrees)
				return;

			Tuple<int, int> treeType = GetTreeType();

			GenerateTree(x, y, z, treeType.Item1, treeType.Item2, logBlocks.RandomValue(), leafsBlocks.RandomValue());
		}

		/// <summary>
		/// Vygeneruje stom drevitiny
		/// </summary>
		public void GenerateTree(int x, int y, int z, int pTrunkHeight, int pLeafsDifHeight, EBlockType pTrunkType, EBlockType pLeafsType)
		{
			// The block under the base must already exist and be grass or ground.
			CBlock block = world.GetBlock(x, y - 1, z, true);
			// Nemuze se spawnout strom ve vzduchu
			if (block == null || (block.type != EBlockType.Grass && block.type != EBlockType.Ground))
			{
				return;
			}

			// The lists are shared between calls, so they are emptied before this tree's positions
			// are collected.
			woods.Clear();
			leafs.Clear();
			bool canGenerateTree = true;

			// kmen
			int trunkHeight = y + pTrunkHeight;
			// The trunk covers y to y + pTrunkHeight - 1, and afterwards y is one above the top
			// trunk block.
			while (y < trunkHeight)
			{
				canGenerateTree &= AddToListIfBlockNotExist(x, y++, z, woods);
			}

			// list
			int decrease = pTrunkHeight - Random.Range(0, 4); // 0 - 3 block smaller lesves than biggest leaves at the tree bottom
			// The leaf radius is the trunk height minus 0 to 3, with a minimum of 1: trunk 5 gives
			// 2 to 5, and trunk 2 gives 1 or 2.
			if (decrease < 1)
			{
				decrease = 1;
			}
			// Trunks taller than 2 get a sparse leaf layer at the height of the top trunk block,
			// where each position is kept with a chance of 1 in 4.
			if (pTrunkHeight > 2)
			{
				y--;
				for (int i = -decrease; i <= decrease; i++)
				{
					// leaves randomly deleted
					if (Random.Range(0, 4) == 0)
					{
						canGenerateTree &= AddToListIfBlockNotExist(x, y, z + i, leafs);
					}
				}

				int innerDecrease = decrease - 1;
				// Row j spans z offsets up to decrease - j, so each layer is a diamond in which
				// |dx| + |dz| is at most the radius.
				for (int j = 1; j <= decrease; j++)
				{
					for (int i = -innerDecrease; i <= innerDecrease; i++)
					{
						if (Random.Range(0, 4) == 0)
						{
							canGenerateTree &= AddToListIfBlockNotExist(x + j, y, z + i, leafs);
						}
						if (Random.Range(0, 4) == 0)
						{
							canGenerateTree &= AddToListIfBlockNotExist(x + j, y, z - i, leafs);
						}
						if (Random.Range(0, 4) == 0)
						{
							canGenerateTree &= AddToListIfBlockNotExist(x - j, y, z + i, leafs);
						}
						if (Random.Range(0, 4) == 0)
						{
							canGenerateTree &= AddToListIfBlockNotExist(x - j, y, z - i, leafs);
						}
					}

					innerDecrease--;
				}

				y++;
			}

			// close leaves
			for (; decrease > 0; decrease -= pLeafsDifHeight)
			{
				for (int i = -decrease; i <= decrease; i++)
				{
					canGenerateTree &= AddToListIfBlockNotExist(x, y, z + i, leafs);
				}

				int innerDecrease = decrease - 1;
				for (int j = 1; j <= decrease; j++)
				{
					for (int i = -innerDecrease; i <= innerDecrease; i++)
					{
						canGenerateTree &= AddToListIfBlockNotExist(x + j, y, z + i, leafs);
						canGenerateTree &= AddToListIfBlockNotExist(x + j, y, z - i, leafs);
						canGenerateTree &= AddToListIfBlockNotExist(x - j, y, z + i, leafs);
						canGenerateTree &= AddToListIfBlockNotExist(x - j, y, z - i, leafs);
					}

					// One extra leaf per row is added one step past the diamond's edge, in a
					// random quadrant.
					switch (Random.Range(0, 4))
					{
						case 0:
							canGenerateTree &= AddToListIfBlockNotExist(x + j, y, z + decrease - j + 1, leafs);
							break;

						case 1:
							canGenerateTree &= AddToListIfBlockNotExist(x - j, y, z + decrease - j + 1, leafs);
							break;

						case 2:
							canGenerateTree &= AddToListIfBlockNotExist(x + j, y, z - decrease + j - 1, leafs);
							break;

						case 3:
							canGenerateTree &= AddToListIfBlockNotExist(x - j, y, z - decrease + j - 1, leafs);
							break;
					}

					innerDecrease--;
				}

				y++;
			}

			// leaves head
			canGenerateTree &= AddToListIfBlockNotExist(x, y, z, leafs);

			// Jestli strom muze rusit spawn topora
			if (canGenerateTree)
			{
				// Placement is all or nothing: one occupied position leaves out the whole tree.
				// Positions are checked against the world before anything is placed, so collected
				// positions do not block each other.
				foreach (CPosition3 tree in woods)
				{
					world.CreateBlock(pTrunkType, tree.x, tree.y, tree.z, SDirectionInfo.defaultDirection, ESource.TreeGenerator);
				}

				foreach (CPosition3 leaf in leafs)
				{
					world.CreateBlock(pLeafsType, leaf.x, leaf.y, leaf.z, SDirectionInfo.defaultDirection, ESource.TreeGenerator);
				}
			}
		}

		/// <summary>
		/// Kontroluje jestli block neexistuje a pokud ano tak ho pridá do requnirovaný lisd
		/// </summary>
		private bool AddToListIfBlockNotExist(int pX, int pY, int pZ, List<CPosition3> pList)
		{
			// check if block is not exist
			if (world.GetBlock(pX, pY, pZ, true) == null)
			{
				// An occupied position is not added and returns false, which makes canGenerateTree
				// false in GenerateTree.
				pList.Add(new CPosition3(pX, pY, pZ));
				return true;
			}
			else
			{
				return false;
			}
		}
	}
}
