using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// The "CrossMenu": the inventory and the crafting list, one shown at a time.
	/// </summary>
	public class CCrossMenu : CMonoBehaviour
	{
		[SerializeField]
		private GameObject inventoryPanel;
		[Tooltip("On the crafting panel")]
		[SerializeField]
		private CCraftManager craftManager;

		public CCraftManager GetCraftManager()
		{
			return this.craftManager;
		}

		public void CraftClick()
		{
			this.ShowPanel(false);
		}

		public void InventoryClick()
		{
			this.ShowPanel(true);
		}

		private void ShowPanel(bool pInventory)
		{
			this.inventoryPanel.SetActive(pInventory);
			this.craftManager.gameObject.SetActive(!pInventory);
		}

		private void OnDisable()
		{
			// A station is used only while its menu is open; the hotbar opens it without one.
			this.craftManager.SetSourceObject(ECraftingSource.None);
		}
	}
}
