using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	/// <summary>
	/// The inventory's items that are not in the hotbar, one button each; a button swaps its item
	/// with the hotbar's selected one.
	/// </summary>
	public class CInventoryMenuScript : CMonoBehaviour
	{
		[SerializeField]
		private CInventoryManager inventory;
		[Tooltip("Button with an Image (the icon) and a Text child (the count), copied per item")]
		[SerializeField]
		private GameObject itemPrefab;
		[SerializeField]
		private Transform container;

		private readonly Dictionary<EBlockType, GameObject> items = new Dictionary<EBlockType, GameObject>();
		private GameObject selectedPlace;
		private EBlockType selectedType;

		private void OnEnable()
		{
			this.inventory.ReloadGUI();
		}

		public IEnumerator ReloadGUI()
		{
			foreach (GameObject item in this.items.Values)
			{
				Destroy(item);
			}
			this.items.Clear();
			// The old buttons are gone at the end of this frame.
			yield return null;

			foreach (KeyValuePair<EBlockType, SInventoryItem> item in this.inventory.itemsInInventoryOnly)
			{
				this.LoadItemPrefab(item.Key);
			}
		}

		public void LoadItemPrefab(EBlockType pType)
		{
			// Default, the empty slot, is in the lists of all types of the other modes too.
			if (this.items.ContainsKey(pType) || pType == EBlockType.Default)
			{
				return;
			}

			GameObject item = Instantiate(this.itemPrefab);
			item.transform.SetParent(this.container, false);
			item.SetActive(true);
			item.GetComponent<Button>().onClick.AddListener(() => this.OnItemClick(item));
			this.items.Add(pType, item);
			this.ShowItem(item, pType);
		}

		public void UnloadItemPrefab(EBlockType pType)
		{
			GameObject item;
			if (this.items.TryGetValue(pType, out item))
			{
				Destroy(item);
				this.items.Remove(pType);
			}
		}

		public void RefreshItem(EBlockType pType, int pAmount)
		{
			GameObject item;
			if (this.items.TryGetValue(pType, out item))
			{
				item.GetComponentInChildren<Text>().text = pAmount.ToString();
			}
		}

		/// <summary>
		/// The clicked item went to the hotbar; its button now shows the item the hotbar gave back.
		/// </summary>
		public void SetGuiItemOnSelectedPlace(EBlockType pType)
		{
			this.items.Remove(this.selectedType);
			if (pType == EBlockType.Default || this.items.ContainsKey(pType))
			{
				Destroy(this.selectedPlace);
				return;
			}
			this.items.Add(pType, this.selectedPlace);
			this.ShowItem(this.selectedPlace, pType);
		}

		private void OnItemClick(GameObject pItem)
		{
			foreach (KeyValuePair<EBlockType, GameObject> item in this.items)
			{
				if (item.Value == pItem)
				{
					this.selectedPlace = pItem;
					this.selectedType = item.Key;
					// The switch changes the items, so it runs after the loop.
					break;
				}
			}
			this.inventory.SwitchItems(this.selectedType);
		}

		private void ShowItem(GameObject pItem, EBlockType pType)
		{
			pItem.GetComponent<Image>().sprite = CConfigBlocks.GetBlockData(pType).sprite;
			pItem.GetComponentInChildren<Text>().text = this.inventory.GetItemAmount(pType).ToString();
		}
	}
}
