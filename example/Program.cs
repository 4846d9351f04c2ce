using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CraftingDead.Example
{
	/// <summary>
	/// Starts a world as the main menu would and plays it from standard input, one line each:
	/// tap X Y, hold X Y SECONDS, drag DX DY, walk DX DY SECONDS, key NAME, wait SECONDS, click NAME.
	/// After each line a status line stands in for the screen.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] pArgs)
		{
			string worldName = "MyWorld", dataFolder = "saves";
			CCraftingDead.EGameMode gameMode = CCraftingDead.EGameMode.SurvivalMode;
			var mapSize = new CPosition3(50, 1, 50);
			EBlockType insideBlock = EBlockType.Ground, topBlock = EBlockType.Grass;
			for (int i = 0; i < pArgs.Length; i++)
			{
				switch (pArgs[i])
				{
					case "--world": worldName = pArgs[++i]; break;
					case "--mode": gameMode = Enum.Parse<CCraftingDead.EGameMode>(pArgs[++i]); break;
					case "--data": dataFolder = pArgs[++i]; break;
					case "--map-size": mapSize = new CPosition3(int.Parse(pArgs[++i]), int.Parse(pArgs[++i]), int.Parse(pArgs[++i])); break;
					case "--inside": insideBlock = Enum.Parse<EBlockType>(pArgs[++i]); break;
					case "--top": topBlock = Enum.Parse<EBlockType>(pArgs[++i]); break;
					default: throw new ArgumentException("Unknown argument " + pArgs[i]);
				}
			}

			Application.persistentDataPath = Path.GetFullPath(dataFolder);
			CScenes.Register();
			CCraftingDead game = CCraftingDead.Instance;
			game.worldName = worldName;
			game.gameMode = gameMode;
			SceneManager.LoadScene(CScenes.C_GAME);
			CInGameController controller = CInGameController.Instance;
			if (gameMode == CCraftingDead.EGameMode.EditorMap)
			{
				controller.world.SetGeneratorInfo(mapSize, insideBlock, topBlock);
				controller.world.StartGenerate(false);
			}
			if (!EngineHost.RunUntil(() => controller.playerManager.gameObject.activeSelf, 5000))
			{
				Console.WriteLine("The world was not generated.");
				return 1;
			}
			Console.WriteLine(Status());

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#"))
				{
					continue;
				}
				// A touch comes long after a file write ends; game time stands still meanwhile.
				System.Threading.SpinWait.SpinUntil(() => game.threadPool.idle);
				Console.WriteLine(Play(words) ? Status() : "? " + line.Trim());
			}
			// The saves are written on pool threads, which end with the program.
			EngineHost.RunUntil(() => game.threadPool.idle, int.MaxValue);
			return 0;
		}

		/// <summary>
		/// Runs one input line; false when it is not understood.
		/// </summary>
		private static bool Play(string[] pWords)
		{
			try
			{
				switch (pWords[0] + " " + (pWords.Length - 1))
				{
					case "tap 2": CInput.Tap(Number(pWords[1]), Number(pWords[2])); return true;
					case "hold 3": CInput.Hold(Number(pWords[1]), Number(pWords[2]), Number(pWords[3])); return true;
					case "drag 2": CInput.Drag(Number(pWords[1]), Number(pWords[2])); return true;
					case "walk 3": CInput.Walk(Number(pWords[1]), Number(pWords[2]), Number(pWords[3])); return true;
					case "key 1": CInput.Key(Enum.Parse<KeyCode>(pWords[1])); return true;
					case "wait 1": CInput.Wait(Number(pWords[1])); return true;
					case "click 1": return CInput.Click(pWords[1]);
					default: return false;
				}
			}
			catch (Exception e) when (e is ArgumentException || e is FormatException)
			{
				return false;
			}
		}

		private static float Number(string pText)
		{
			return float.Parse(pText, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The screen in one line: time, player position and health, chunks loaded, the menu on
		/// top, the held item and how many of it the inventory has.
		/// </summary>
		private static string Status()
		{
			CInGameController controller = CInGameController.Instance;
			if (controller == null)
			{
				CMainGameController main = CMainGameController.Instance;
				return string.Format(CultureInfo.InvariantCulture, "t={0:0.00} scene={1}", Time.time, main != null ? CScenes.C_MAIN_MENU + " menu=" + main.menuManager.GetActualMenu() : "?");
			}

			CPlayerManager player = controller.playerManager;
			Vector3 position = player.transform.position;
			EBlockType held = controller.bottomBar.backpackItems != null ? controller.bottomBar.selectedItemType : EBlockType.Default;
			return string.Format(CultureInfo.InvariantCulture, "t={0:0.00} pos=({1:0.00}, {2:0.00}, {3:0.00}) health={4} chunks={5} menu={6} hand={7} x{8}",
				Time.time, position.x, position.y, position.z, player.damageHandler != null ? player.damageHandler.health : 0,
				controller.world.currentChunks.Count, controller.inGameManager.GetActualMenu(), held,
				player.GetComponent<CInventoryManager>().GetItemAmount(held));
		}
	}
}
