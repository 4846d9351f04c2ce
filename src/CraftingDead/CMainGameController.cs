using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	public class CMainGameController : SolvoTix.MonoSingleton<CMainGameController>
	{
		[Tooltip("Reference na hlavni menu manger")]
		public CMenuManager menuManager;

		#region Methods
		void Start()
		{
			// Runs on every Start. The first-start hit goes before the MainMenu screen hit.
			MonoSingletonPersistent<CGoogleAnalytics>.GetInstance().FirstStartGameHit();
			MonoSingletonPersistent<CGoogleAnalytics>.GetInstance().SendScreenHit("MainMenu");
		}
		#endregion
	}
}
