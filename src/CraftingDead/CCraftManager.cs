using System.Collections.Generic;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	/// <summary>
	/// The crafting list: every recipe of CConfigCrafting that the station in use allows, one
	/// button each. A click takes the ingredients from the inventory and gives the product once
	/// its time has passed.
	/// </summary>
	public class CCraftManager : CMonoBehaviour
	{
		[SerializeField]
		private CInventoryManager inventory;
		[Tooltip("Button with an Image (the product's icon) and a Text child (its count), copied per recipe")]
		[SerializeField]
		private GameObject itemPrefab;
		[SerializeField]
		private Transform container;

		private ECraftingSource source;
		private readonly List<GameObject> items = new List<GameObject>();

		/// <summary>
		/// The station the list is filtered by, read when the list opens.
		/// </summary>
		public void SetSourceObject(ECraftingSource pSource)
		{
			this.source = pSource;
		}

		private void OnEnable()
		{
			foreach (GameObject item in this.items)
			{
				Destroy(item);
			}
			this.items.Clear();

			foreach (ECraftingCombo combo in CConfigCrafting.GetAllItems())
			{
				if (CConfigCrafting.CheckCraftComboSource(combo, this.source))
				{
					SCraftingResource product = CConfigCrafting.craftingCombosProducts[combo].product;
					GameObject item = Instantiate(this.itemPrefab);
					item.transform.SetParent(this.container, false);
					item.SetActive(true);
					item.GetComponent<Image>().sprite = CConfigBlocks.GetBlockData(product.blockType).sprite;
					item.GetComponentInChildren<Text>().text = product.amount.ToString();
					item.GetComponent<Button>().onClick.AddListener(() => this.Craft(combo));
					this.items.Add(item);
				}
			}
		}

		private void Craft(ECraftingCombo pCombo)
		{
			SCraftingResource[] resources = CConfigCrafting.craftingCombosResources[pCombo];
			foreach (SCraftingResource resource in resources)
			{
				if (!this.inventory.IsInInventoryAmount(resource.blockType, resource.amount))
				{
					return;
				}
			}

			foreach (SCraftingResource resource in resources)
			{
				this.inventory.RemovePiece(resource.blockType, resource.amount);
			}
			SCraftingProduct product = CConfigCrafting.craftingCombosProducts[pCombo];
			// On the controller, so the product comes even if the menu closes meanwhile.
			MonoSingleton<CInGameController>.Instance.Timer(() => this.inventory.AddPiece(product.product.blockType, product.product.amount), product.produceTime);
		}
	}
}
