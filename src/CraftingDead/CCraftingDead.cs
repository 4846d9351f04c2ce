using SolvoTix;

namespace CraftingDead
{
	/// <summary>
	/// The program's object that outlives scene loads: the world and mode chosen in the menu, the
	/// settings, and the save storage with the threads that write it.
	/// </summary>
	public class CCraftingDead : MonoSingletonPersistent<CCraftingDead>
	{
		public enum EGameMode
		{
			None = 0,
			SurvivalMode,
			CreativeMode,
			EditorPoi,
			EditorMap
		}

		public CStorage storage { get; } = new CStorage();
		public CThreadPool threadPool { get; } = new CThreadPool();

		public string worldName;
		public EGameMode gameMode;
		public bool firstStartHelpShown;

		public float renderDistance { get; private set; } = CConfigGame.Settings.C_DEFAULT_RENDER_DISTANCE;
		public float sensitivity { get; private set; } = CConfigGame.Settings.C_DEFAULT_SENSITIVITY;

		private void Start()
		{
			CConfigGame.Start();
			gdpr.ShowConsentDialog();
		}

		public void SetRenderDistance(float pDistance, bool pInGame)
		{
			this.renderDistance = pDistance;
			if (pInGame)
			{
				MonoSingleton<CInGameController>.Instance.levelGenerator.SetChunkVisibility(pDistance);
			}
		}

		public void SetSensitivity(float pSensitivity)
		{
			this.sensitivity = pSensitivity;
		}
	}
}
