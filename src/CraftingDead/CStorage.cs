/*
 * Reads and writes a game world's persistent state as JSON files: world metadata, player, NPCs,
 * per-chunk block lists and POI templates. Every method picks one of two folder layouts through
 * isSave: the current save folder fixed by SetWorldName, or a named folder under the maps root.
 * All writes, and asynchronous chunk reads, are queued on the shared CThreadPool through cached
 * WaitCallback delegates and payload structs. Asynchronously read chunks come back through the
 * main-thread dispatcher before blocks are created. World, player and NPC loads, and synchronous
 * chunk loads, read the file directly on the calling thread.
 */
using SolvoTix;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

using Debug = UnityEngine.Debug;

namespace CraftingDead
{
	public class CStorage
	{
		//PATH TO CUSTOM MAPS FOLDER
		private static string _mapFolderName = string.Empty;
		/// <summary>
		/// The three callbacks are built once in the constructor, so every queued task reuses the
		/// same delegate instance instead of creating a new one per call.
		/// </summary>
		private readonly WaitCallback jsonSaveChunkAdditiveCallback;
		private readonly WaitCallback jsonSaveCallback;
		private readonly WaitCallback jsonReadChunkCallback;
		/// <summary>
		/// Set only by SetWorldName; the save-mode paths of every other method depend on it, so
		/// SetWorldName must run first.
		/// </summary>
		public string actualWorldFolderName
		{
			get;
			private set;
		}
		private string actualWorldFileName;
		private string actualPlayerFileName;
		private string actualNpcFileName;

		private CThreadPool _threadPool;
		private CThreadPool threadPool
		{
			get
			{
				// Looked up lazily and cached once found; while the singleton is missing this
				// returns null, and the callers then skip the write or read.
				if (_threadPool == null && !MonoSingletonPersistent<CCraftingDead>.IsNull)
				{
					_threadPool = MonoSingletonPersistent<CCraftingDead>.Instance.threadPool;
				}
				return _threadPool;
			}
		}

		private StringBuilder stringBuilder;
		private const string C_COMMA = ",";
		public const string savePOIResourcesFolderName = "POIData/";

		public CStorage()
		{
			jsonSaveChunkAdditiveCallback = JsonSaveChunkAdditive;
			jsonSaveCallback = JsonSave;
			jsonReadChunkCallback = JsonReadChunk;
		}

		public static string saveFolderName
		{
			get
			{
				return Application.persistentDataPath + "/Saves";
			}
		}

		public static string mapFolderName
		{
			get 
			{
				// Assigning an empty string brings back the default folder under
				// persistentDataPath.
				if (_mapFolderName == string.Empty) 
				{
					return Application.persistentDataPath + "/Maps";
				} 
				else 
				{
					return _mapFolderName;
				}
			}
			set 
			{
				_mapFolderName = value;
			}
		}

		public static string savePOIFolderName
		{
			get
			{
				// Lives under the project's Resources folder, so files written here can later be
				// read back through Resources.Load by the static LoadPoi.
				return Application.dataPath + "/Resources/" + CStorage.savePOIResourcesFolderName;
			}
		}

		public void SetWorldName(string pWorldName)
		{
			// For "Alpha" the folder is persistentDataPath + "/Saves/Alpha/", and the world,
			// player and NPC files sit directly inside it.
			actualWorldFolderName = CStorage.saveFolderName + "/" + pWorldName + "/";
			actualWorldFileName = actualWorldFolderName + "world";
			actualPlayerFileName = actualWorldFolderName + "player";
			actualNpcFileName = actualWorldFolderName + "NPC";
		}

		public static List<string> GetSavedWorlds()
		{
			List<string> result = new List<string>();

				// A folder counts as a finished world only if it holds the "ok" marker written by
				// OnWorldGenerated; any folder without it is deleted here as a side effect of
				// listing.
				if (Directory.Exists(CStorage.saveFolderName))
				{
					string[] directories = Directory.GetDirectories(CStorage.saveFolderName);
					for (int i = 0; i < directories.Length; i++)
					{
						string directoryName = directories[i];
						if (File.Exists(directoryName + "/ok"))
						{
							result.Add(new DirectoryInfo(directoryName).Name);
						}
						else
						{
							Directory.Delete(directoryName, true);
						}
					}
				}

			if (Directory.Exists(CStorage.mapFolderName))
			{
				string[] directories = Directory.GetDirectories(CStorage.mapFolderName);
				for (int i = 0; i < directories.Length; i++)
				{
						string directoryName = directories[i];
						if (File.Exists(directoryName + "/ok"))
						{
							DirectoryInfo directoryInfo = new DirectoryInfo(directoryName);
							// A name present both as a save and as a map is listed once.
							if (!result.Contains(directoryInfo.Name))
							{
								result.Add(directoryInfo.Name);
							}
						}
						else
						{
							Directory.Delete(directoryName, true);
						}
				}
			}


			return result;
		}

		public static bool WorldExistOnDisk(string pName, bool isSave = true)
		{
			if (isSave)
				return Directory.Exists(CStorage.GetWorldFolderName(pName));
			else
				return Directory.Exists(CStorage.GetMapFolderName(pName));
		}

		private static string GetWorldFolderName(string pWorldName)
		{
			return CStorage.saveFolderName + "/" + pWorldName + "/";
		}

		private static string GetMapFolderName(string pWorldName)
		{
			return CStorage.mapFolderName + "/" + pWorldName + "/";
		}

		private static string GetChunkFileName(CPosition3 pChunkLocation)
		{
			// Chunk (16, 32, -16) maps to "chunk_16,32,-16"; LoadChunk builds the same text by
			// hand for save paths.
			return "chunk_" + pChunkLocation.x + "," + pChunkLocation.y + "," + pChunkLocation.z;
		}

		public static void DeleteSave(string pWorldName, bool isSave = true)
		{
			string path;
			if (isSave)
			{
				path = CStorage.GetWorldFolderName(pWorldName);
			}
			else
				path = CStorage.GetMapFolderName(pWorldName);

			// If the recursive delete throws IOException, the top-level files are removed one by
			// one and the folder is then deleted non-recursively.
			try
			{
				Directory.Delete(path, true);
			}
			catch (IOException)
			{
				string[] files = Directory.GetFiles(path);
				for (int i = 0; i < files.Length; i++)
				{
					File.Delete(files[i]);
				}

				Directory.Delete(path, false);
			}
		}

		public static void DeleteAllSaves()
		{

			// Removes every save folder, whether or not it holds an "ok" marker; the maps root is
			// not touched.
			string[] directories = Directory.GetDirectories(CStorage.saveFolderName);
			for (int i = 0; i < directories.Length; i++)
			{
				Directory.Delete(directories[i], true);
			}
		}

		public void SaveGame()
		{
			// In save mode all three writes go to the actual* paths, so the world name passed to
			// the player and NPC saves is not used for the path.
			CWorld world = MonoSingleton<CInGameController>.GetInstance().world;
			this.SaveWorld(world, true);
			this.SavePlayer(world.worldName, true);
			this.SaveNPCs(world.worldName, true);
		}

		public void SaveWorld(CWorld pWorld, bool isSave = true)
		{
			// The day controller's state is stored along with the world, so LoadWorld can restore
			// the time of day.
			CSerializedWorld worldData = new CSerializedWorld(pWorld, MonoSingleton<CInGameController>.GetInstance().dayController);
			string path;
			if (isSave)
				path = actualWorldFileName;
			else
				path = CStorage.GetMapFolderName(pWorld.worldName) + "world";
			SaveJsonData(path, worldData);
		}


		public void LoadGame(string pWorldName, bool isSave = true)
		{
			// The world comes first because LoadWorld calls OnGameLoaded and SetWorld on the
			// controller before player and NPC data are applied; a missing file is skipped
			// silently.
			this.LoadWorld(pWorldName, isSave);
			this.LoadPlayer(pWorldName, isSave);
			this.LoadNPCs(pWorldName, isSave);
		}

		public void CreateWorldFolder(string pWorldName, bool isSave = true)
		{
			string path;
			if (isSave)
				path = actualWorldFolderName;
			else
				path = CStorage.GetMapFolderName(pWorldName);

			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);
		}

		public void CheckMapFolder()
		{
			if (!Directory.Exists(mapFolderName))
				Directory.CreateDirectory(mapFolderName);
		}

		public void OnWorldGenerated(string pWorldName, bool isSave = true)
		{
			string path;
			if (isSave)
				path = actualWorldFolderName + "ok";
			else
				path = CStorage.GetMapFolderName(pWorldName) + "ok";


			// The empty "ok" file marks the folder as complete; GetSavedWorlds deletes folders
			// that lack it.
			File.Create(path).Close();
		}

		public void LoadWorld(string pWorldName, bool isSave = true)
		{
			string path;
			if (isSave)
				path = actualWorldFileName;
			else
				path = CStorage.GetMapFolderName(pWorldName) + "world";
			
			// A missing world file leaves the controller untouched and reports nothing.
			if (!File.Exists(path))
			{
				return;
			}
			// Reads on the calling thread, unlike the writes, which go through the thread pool.
			CSerializedWorld cSerializedWorld = this.LoadJsonData<CSerializedWorld>(path);
			CInGameController iController = MonoSingleton<CInGameController>.GetInstance();
			iController.OnGameLoaded(cSerializedWorld.gameMode);
			iController.world.SetWorld(pWorldName, cSerializedWorld.version, cSerializedWorld.map2D, cSerializedWorld.mapSize);
			iController.dayController.Init(cSerializedWorld.seconds, cSerializedWorld.isDay, cSerializedWorld.dayCount);
		}

		public void SavePlayer(string pWorldName, bool isSave = true)
		{
			CSerializedPlayer playerData = MonoSingleton<CInGameController>.GetInstance().playerManager.Save();
			string path;
			if (isSave)
				path = this.actualPlayerFileName;
			else
				path = GetMapFolderName(pWorldName) + "player";
			
			SaveJsonData(path, playerData);
		}

		public void LoadPlayer(string pWorldName, bool isSave = true)
		{
			string path;
			if (isSave)
				path = this.actualPlayerFileName;
			else
				path = GetMapFolderName(pWorldName) + "player";
			
			if (!File.Exists(path))
				return;
			
			CSerializedPlayer playerData = this.LoadJsonData<CSerializedPlayer>(path);
			MonoSingleton<CInGameController>.GetInstance().playerManager.Load(playerData);
		}

		public void SaveNPCs(string pWorldName, bool isSave = true)
		{
			CSerializedNPCs npcData = MonoSingleton<CInGameController>.GetInstance().npcManager.Save();
			string path;
			if (isSave)
				path = this.actualNpcFileName;
			else
				path = GetMapFolderName(pWorldName) + "NPC";
			
			SaveJsonData(path, npcData);
		}

		public void LoadNPCs(string pWorldName, bool isSave = true)
		{

			string path;
			if (isSave)
				path = this.actualNpcFileName;
			else
				path = GetMapFolderName(pWorldName) + "NPC";
			
			if (!File.Exists(path))
				return;
			
			CSerializedNPCs serData = this.LoadJsonData<CSerializedNPCs>(path);
			MonoSingleton<CInGameController>.GetInstance().npcManager.Load(serData);
		}

		/// <summary>
		/// Zkontroluje jestli vertikalni soucast chunku existuje na disku v save.
		/// </summary>
		public bool IsAnyVerticalChunkOnDisk(int pChunkPosX, int pChunkPosZ, bool isSave = true)
		{
			CWorld world = MonoSingleton<CInGameController>.GetInstance().world;
			string folderName;
			if (isSave)
				folderName = actualWorldFolderName;
			else
				folderName = GetMapFolderName(world.worldName);
			
			// Only world versions 1 and 2 use per-chunk files; any other version reports false
			// without touching the disk.
			if (world.version == 1 || world.version == 2)
			{ 
				CPosition3 position3 = new CPosition3(pChunkPosX, 0, pChunkPosZ);
				// Walks the column from y = 0 in steps of C_CHUNK_SIZE while y stays below
				// C_MAX_CHUNKS_HEIGHT and stops at the first chunk file found.
				while (position3.y < CConfigGame.World.C_MAX_CHUNKS_HEIGHT)
				{
					if (File.Exists(folderName + GetChunkFileName(position3)))
					{
						return true;
					}
					position3.y += CChunk.C_CHUNK_SIZE; 
				}
			}
			return false;
		}

		/// <summary>
		/// Check whether chunk is present on disk.
		/// </summary>
		public bool IsChunkInDisk(CPosition3 pos, bool isSave = true)
		{
			CWorld world = MonoSingleton<CInGameController>.GetInstance().world;
			string folderName;
			if (isSave)
				folderName = actualWorldFolderName;
			else
				folderName = GetMapFolderName(world.worldName);

			if (world.version == 1 || world.version == 2)
			{
				if (File.Exists(folderName + GetChunkFileName(pos)))
				{
					return true;
				}
			}
			return false;
		}

		public void SaveChunk(CPosition3 pPosition, CChunk pChunk, string pWorldName, bool isSave = true)
		{
			string path;

			if (isSave)
				path = pChunk.saveFileName;
			else 
				path = GetMapFolderName(pWorldName) + CStorage.GetChunkFileName(pChunk.position);

			// A chunk with no blocks keeps no file: any existing one is deleted, so a later load
			// finds nothing to rebuild.
			if (pChunk.currentBlocks == null || pChunk.currentBlocks.Count == 0)
			{
				if (File.Exists(path))
					File.Delete(path);

				return;
			}

			CSerializedChunk chunkData = new CSerializedChunk(pChunk.currentBlocks);
			SaveJsonData(path, chunkData);
		}

		public void LoadVerticalChunks(int pChunkPosX, int pChunkPosZ, bool pAsync, bool isSave = true)
		{
			string worldName = MonoSingleton<CInGameController>.GetInstance().world.worldName;
			CPosition3 position3 = new CPosition3(pChunkPosX, 0, pChunkPosZ);
			// Same column walk as IsAnyVerticalChunkOnDisk; each vertical chunk is loaded
			// separately, with the same sync or async choice.
			while (position3.y < CConfigGame.World.C_MAX_CHUNKS_HEIGHT)
			{
				LoadChunk(worldName, position3, pAsync, isSave);
					
				position3.y += CChunk.C_CHUNK_SIZE;
			}
		}

		public void LoadChunk(string pWorldName, CPosition3 pChunkPosition, bool pAsync, bool isSave = true)
		{
			string path;

			if (isSave)
				path = CStringBuilder.ToString(new object[]
				{
					actualWorldFolderName, 
					"chunk_", 
					pChunkPosition.x, 
					",", 
					pChunkPosition.y, 
					",", 
					pChunkPosition.z
				});
			else 
				path = GetMapFolderName(pWorldName) + GetChunkFileName(pChunkPosition);
			
			
			// The async path reads and parses on a pool thread; blocks are created later on the
			// main thread through OnChunkLoaded.
			if (pAsync)
			{
				LoadJsonChunkData(path, OnChunkLoaded, pChunkPosition);
				return;
			}

			// Any failure, such as a chunk that has no file, is swallowed, so that position stays
			// empty.
			try
			{
				CSerializedChunk serializedChunk = this.LoadJsonData<CSerializedChunk>(path);
				this.ProcessChunkData(serializedChunk, pChunkPosition);
			}
			catch
			{
				/* Manage non existent possitionsv */
			}
		}

		/// <summary>
		/// Unlike SaveChunk, this merges the current blocks into whatever the file already holds
		/// instead of replacing it, and an empty chunk does not delete the file.
		/// </summary>
		public void SaveChunkAdditive(string pWorldName, CChunk pChunk, bool isSave = true)
		{
			CThreadPool cThreadPool = this.threadPool;
			if (cThreadPool == null)
			{
				return;
			}

			string fileName;
			if (isSave)
				fileName = pChunk.saveFileName;
			else
				fileName = GetMapFolderName(pWorldName) + CStorage.GetChunkFileName(pChunk.position);

			CStorage.JsonSaveChunkAdditiveArgs arg = new CStorage.JsonSaveChunkAdditiveArgs
			{
				chunk = new CSerializedChunk(pChunk.currentBlocks),
				fileName = fileName
			};
			cThreadPool.QueueTask(this.jsonSaveChunkAdditiveCallback, arg);
		}

		private void OnChunkLoaded(CSerializedChunk pSerializedChunk, CPosition3 pChunkPosition)
		{
			CInGameController iController = MonoSingleton<CInGameController>.GetInstance();
			// Runs on a pool thread, so the block creation is handed to the main-thread
			// dispatcher.
			iController.mainThreadDispatcher.Enqueue(delegate
			{
				this.ProcessChunkData(pSerializedChunk, pChunkPosition);
			});
		}

		private void ProcessChunkData(CSerializedChunk pSerializedChunk, CPosition3 pChunkPosition)
		{
			CWorld world = MonoSingleton<CInGameController>.GetInstance().world;
			// k and v are parallel arrays: k[i] is a block position relative to the chunk and v[i]
			// its type and facing.
			int count = pSerializedChunk.k.Length;
			for (int i = 0; i < count; i++)
			{
				// Adding the chunk position gives world coordinates, e.g. offset (1, 2, 3) in
				// chunk (16, 0, 32) becomes (17, 2, 35).
				CPosition3 blockPosition = pSerializedChunk.k[i] + pChunkPosition;
				SBlockInfo sBlockInfo = pSerializedChunk.v[i];
				SDirectionInfo direction = new SDirectionInfo(sBlockInfo.f, sBlockInfo.x, sBlockInfo.z);
				world.CreateBlock(sBlockInfo.t, blockPosition, direction, ESource.DiskLoader);
			}
			// Runs once after all blocks are placed, so the neighbouring chunks are updated a
			// single time per loaded chunk.
			world.UpdateNeighbourChunks(pChunkPosition);
		}

		public List<string> GetSavedPOI()
		{
			List<string> result = new List<string>();
			if (Directory.Exists(CStorage.savePOIFolderName))
			{
				// Only top-level .txt files count, and they are returned without the extension,
				// matching the names LoadPoi expects.
				string[] files = Directory.GetFiles(CStorage.savePOIFolderName, "*.txt", SearchOption.TopDirectoryOnly);
				for (int i = 0; i < files.Length; i++)
				{
					result.Add(Path.GetFileNameWithoutExtension(files[i]));
				}
			}
			return result;
		}

		public List<string> GetSavedMaps()
		{
			List<string> result = new List<string>();
			// Unlike GetSavedWorlds, this lists every map folder, with or without the "ok" marker,
			// and deletes nothing.
			if (Directory.Exists(mapFolderName))
			{
				string[] directories = Directory.GetDirectories(mapFolderName);
				for (int i = 0; i < directories.Length; i++)
				{
					result.Add(new DirectoryInfo(directories[i]).Name);
				}
			}
			return result;
		}

		public void SavePoi(CSerializedPoi pData, string pPoiName)
		{
			// The write is queued like every other save, so the file may not exist yet when this
			// returns.
			SaveJsonData(CStorage.savePOIFolderName + pPoiName + ".txt", pData);
		}

		public static CSerializedPoi LoadPoi(string pPoiName)
		{
			// Resources paths leave out the file extension, so "POIData/" + name finds the .txt
			// written by SavePoi as a TextAsset.
			TextAsset json = Resources.Load<TextAsset>(CStorage.savePOIResourcesFolderName + pPoiName);
			return JsonUtility.FromJson<CSerializedPoi>(json.text);
		}

		[Obsolete("Je to pomale, pouzivat CGeneratePoi.GeneratePoi()")]
		public SPoiPosInfo LoadPoi(CWorld pWorld, CPosition3 pBlockPosition, int range, string pPoiName)
		{
			CSerializedPoi poi = LoadPoi(pPoiName);

			// Entries 0 and 1 are not placed as blocks; their x and z become the two 2D positions
			// of the returned SPoiPosInfo, and blocks start at index 2.
			for (int i = 2; i < poi._k.Length; i++)
			{
				CPosition3 position = poi._k[i];
				SBlockInfo info = poi._v[i];
				SDirectionInfo direction = new SDirectionInfo(info.f, info.x, info.z);
				// Each block is placed relative to pBlockPosition and tagged with the PlayerOrNPC
				// source rather than DiskLoader.
				pWorld.CreateBlock(info.t, position + pBlockPosition, direction, ESource.PlayerOrNPC);
			}

			return new SPoiPosInfo(new CPosition2(poi._k[0].x, poi._k[0].z), new CPosition2(poi._k[1].x, poi._k[1].z));
		}

		private T LoadJsonData<T>(string pSaveFile)
		{
			string json;
			// Reads the whole file synchronously; a missing file throws to the caller, which is
			// why the callers check File.Exists first or catch.
			using (StreamReader streamReader = File.OpenText(pSaveFile))
			{
				json = streamReader.ReadToEnd();
			}
			return JsonUtility.FromJson<T>(json);
		}

		private void LoadJsonChunkData(string pSaveFile, Action<CSerializedChunk, CPosition3> pOnLoadAction, CPosition3 pChunkPosition)
		{
			CThreadPool cThreadPool = this.threadPool;
			if (cThreadPool == null)
			{
				return;
			}
			
			// The parse happens inside the lambda, so both the read and the JSON parse run on the
			// pool thread.
			CStorage.JsonLoadChunkArgs arg = new CStorage.JsonLoadChunkArgs
			{
				action = delegate(string str)
				{
					pOnLoadAction(JsonUtility.FromJson<CSerializedChunk>(str), pChunkPosition);
				},
				fileName = pSaveFile
			};
			cThreadPool.QueueTask(this.jsonReadChunkCallback, arg);
		}

		private void SaveJsonData(string pSaveFile, IJsonSerialized pData)
		{
			CThreadPool cThreadPool = this.threadPool;
			if (cThreadPool == null)
			{
				// Without a thread pool the write is silently dropped.
				return;
			}
			CStorage.JsonSaveArgs arg = new CStorage.JsonSaveArgs
			{
				data = pData,
				fileName = pSaveFile
			};
			cThreadPool.QueueTask(this.jsonSaveCallback, arg);
		}

		private static void JsonSaveChunkAdditive(object args)
		{
			// Runs on a pool thread; it is static, so the struct payload is its only input.
			CStorage.JsonSaveChunkAdditiveArgs saveArgs = (CStorage.JsonSaveChunkAdditiveArgs)args;
			CSerializedChunk serializedChunk;
			// Read-merge-write: an existing chunk file is loaded and the current blocks are added
			// to it, otherwise a new file holds only the current blocks.
			if (File.Exists(saveArgs.fileName))
			{
				using (StreamReader streamReader = File.OpenText(saveArgs.fileName))
				{
					serializedChunk = JsonUtility.FromJson<CSerializedChunk>(streamReader.ReadToEnd());
				}
				serializedChunk.Add(saveArgs.chunk);
			}
			else
			{
				serializedChunk = saveArgs.chunk;
			}
			// CreateText truncates the file, so the merged result replaces the old content
			// entirely.
			using (StreamWriter streamWriter = File.CreateText(saveArgs.fileName))
			{
				streamWriter.Write(JsonUtility.ToJson(serializedChunk, false));
			}
		}

		private static void JsonSave(object args)
		{
			CStorage.JsonSaveArgs saveArgs = (CStorage.JsonSaveArgs)args;
			// Overwrites any existing file with compact, non-indented JSON.
			using (StreamWriter streamWriter = File.CreateText(saveArgs.fileName))
			{
				streamWriter.Write(JsonUtility.ToJson(saveArgs.data, false));
			}
		}

		private static void JsonReadChunk(object args)
		{
			CStorage.JsonLoadChunkArgs loadArgs = (CStorage.JsonLoadChunkArgs)args;
			// Read and parse errors, including a missing chunk file, are swallowed, so no callback
			// reaches the main thread for that chunk.
			try
			{
				using (StreamReader streamReader = File.OpenText(loadArgs.fileName))
				{
					loadArgs.action(streamReader.ReadToEnd());
				}
			}
			catch
			{
			}
		}


		/// <summary>
		/// Payload for one queued additive chunk write; the chunk data is copied before it is
		/// queued.
		/// </summary>
		private struct JsonSaveChunkAdditiveArgs
		{
			public CSerializedChunk chunk;
			public string fileName;
		}

		/// <summary>
		/// Payload for one queued full-file write.
		/// </summary>
		private struct JsonSaveArgs
		{
			public IJsonSerialized data;
			public string fileName;
		}

		/// <summary>
		/// Payload for one queued chunk read; action receives the raw file text and does the
		/// parsing.
		/// </summary>
		private struct JsonLoadChunkArgs
		{
			public Action<string> action;
			public string fileName;
		}

	}
}
