/*
 * Sets up the main menu. Awake registers each serialized menu with the menu manager and shows the
 * first one, and Start sends a first-start hit and a MainMenu screen hit to Google Analytics.
 */
using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	public class CMainGameController : SolvoTix.MonoSingleton<CMainGameController>
	{
		[Tooltip("Reference na hlavni menu manger")]
		public CMenuManager menuManager;
		[Tooltip("The main menu's menus; the first is shown first.")]
		[SerializeField]
		private CAddMenuComponent[] menus;

		#region Methods
		void Awake()
		{
			// Registered before any ShowMenu call, as CInGameManager registers the game's.
			foreach (var menu in this.menus)
			{
				this.menuManager.AddMenu(menu);
			}
			this.menuManager.ShowMenu(this.menus[0].menuName);
		}

		void Start()
		{
			MonoSingletonPersistent<CGoogleAnalytics>.GetInstance().FirstStartGameHit();
			MonoSingletonPersistent<CGoogleAnalytics>.GetInstance().SendScreenHit("MainMenu");
		}
		#endregion
	}
}
