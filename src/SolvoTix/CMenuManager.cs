using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix
{
	/// <summary>
	/// Menus shown by name, each over the one it was opened from; closing the top one goes back to
	/// the one beneath. It declares no Unity messages, so subclasses keep their own.
	/// </summary>
	public class CMenuManager : MonoBehaviour
	{
		private readonly Dictionary<string, GameObject> menus = new Dictionary<string, GameObject>();
		private readonly List<string> shownMenus = new List<string>();
		private Action<bool> showMenuAction;
		private Action<string> googleAnalytics;

		/// <summary>
		/// The menu on top, or null before the first is shown.
		/// </summary>
		protected string actualShowingMenu
		{
			get
			{
				return this.shownMenus.Count > 0 ? this.shownMenus[this.shownMenus.Count - 1] : null;
			}
		}

		public string GetActualMenu()
		{
			return this.actualShowingMenu;
		}

		/// <summary>
		/// A registered menu stays hidden until it is shown.
		/// </summary>
		public void AddMenu(CAddMenuComponent pMenu)
		{
			this.menus[pMenu.menuName] = pMenu.menu;
			pMenu.menu.SetActive(false);
		}

		/// <summary>
		/// Told on every change whether a menu other than the first one is open.
		/// </summary>
		public void SetShowMenuAction(Action<bool> pAction)
		{
			this.showMenuAction = pAction;
		}

		/// <summary>
		/// Told the name of every menu shown.
		/// </summary>
		public void SetGoogleAnalytics(Action<string> pAction)
		{
			this.googleAnalytics = pAction;
		}

		/// <summary>
		/// With pCloseActual the current menu is hidden until it is gone back to; without it, it
		/// stays shown beneath the new one.
		/// </summary>
		public void ShowMenu(string pMenuName, bool pCloseActual = true)
		{
			if (pCloseActual && this.shownMenus.Count > 0)
			{
				this.menus[this.actualShowingMenu].SetActive(false);
			}
			this.shownMenus.Add(pMenuName);
			this.menus[pMenuName].SetActive(true);
			this.OnMenusChanged();
			if (this.googleAnalytics != null)
			{
				this.googleAnalytics(pMenuName);
			}
		}

		/// <summary>
		/// Closes the top menu; pShowPrevious shows the one beneath again. The first menu stays.
		/// </summary>
		public void CloseActualMenu(bool pShowPrevious)
		{
			if (this.shownMenus.Count < 2)
			{
				return;
			}

			this.menus[this.actualShowingMenu].SetActive(false);
			this.shownMenus.RemoveAt(this.shownMenus.Count - 1);
			if (pShowPrevious)
			{
				this.menus[this.actualShowingMenu].SetActive(true);
			}
			this.OnMenusChanged();
		}

		private void OnMenusChanged()
		{
			if (this.showMenuAction != null)
			{
				this.showMenuAction(this.shownMenus.Count > 1);
			}
		}
	}
}
