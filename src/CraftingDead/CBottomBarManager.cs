using SolvoTix;
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	/// <summary>
	/// The hotbar: five item slots (buttons 1 to 5) whose selected item is held in the hand, and a
	/// sixth button that opens or closes the cross menu.
	/// </summary>
	public class CBottomBarManager : CMonoBehaviour
	{
		private const int C_SLOTS_COUNT = 5;

		[SerializeField]
		private CInventoryManager inventory;
		[Tooltip("Icon of each slot")]
		[SerializeField]
		private Image[] itemImages;
		[Tooltip("Item count of each slot")]
		[SerializeField]
		private Text[] itemTexts;
		[Tooltip("Mark of each slot, shown on the selected one")]
		[SerializeField]
		private GameObject[] selectionMarks;

		/// <summary>
		/// The slots' items; EBlockType.Default is an empty slot.
		/// </summary>
		public EBlockType[] backpackItems { get; private set; }
		public int selectedIndex { get; private set; }

		public EBlockType selectedItemType
		{
			get
			{
				return this.backpackItems[this.selectedIndex];
			}
		}

		public void Init(EBlockType[] pItems, int pSelectedIndex = 0)
		{
			this.backpackItems = new EBlockType[C_SLOTS_COUNT];
			for (int i = 0; i < C_SLOTS_COUNT; i++)
			{
				this.backpackItems[i] = i < pItems.Length ? pItems[i] : EBlockType.Default;
				// Items in the bar are left out of the inventory menu.
				this.inventory.SetItemState(this.backpackItems[i], true);
			}
			this.SelectSlot(pSelectedIndex);
		}

		#region Buttons
		public void Item1Click()
		{
			this.SelectSlot(0);
		}

		public void Item2Click()
		{
			this.SelectSlot(1);
		}

		public void Item3Click()
		{
			this.SelectSlot(2);
		}

		public void Item4Click()
		{
			this.SelectSlot(3);
		}

		public void Item5Click()
		{
			this.SelectSlot(4);
		}

		public void Item6Click()
		{
			CInGameManager menu = MonoSingleton<CInGameController>.Instance.inGameManager;
			if (menu.GetActualMenu() == "CrossMenu")
			{
				menu.CloseActualMenu(true);
			}
			else
			{
				menu.ShowMenu("CrossMenu", false);
			}
		}
		#endregion

		public void SetItemOnSelectedPlace(EBlockType pType)
		{
			this.backpackItems[this.selectedIndex] = pType;
			this.SelectSlot(this.selectedIndex);
		}

		public void OnAddedPiece(EBlockType pType)
		{
			this.ReloadGUI();
		}

		public void OnRemovedPiece(EBlockType pType)
		{
			if (this.inventory.IsInInventory(pType))
			{
				this.ReloadGUI();
				return;
			}

			// The last piece is gone: its slots empty, and so does the hand if it held it.
			bool held = this.selectedItemType == pType;
			for (int i = 0; i < C_SLOTS_COUNT; i++)
			{
				if (this.backpackItems[i] == pType)
				{
					this.backpackItems[i] = EBlockType.Default;
				}
			}

			if (held)
			{
				this.SelectSlot(this.selectedIndex);
			}
			else
			{
				this.ReloadGUI();
			}
		}

		public void ReloadGUI()
		{
			for (int i = 0; i < C_SLOTS_COUNT; i++)
			{
				EBlockType type = this.backpackItems[i];
				this.itemImages[i].enabled = type != EBlockType.Default;
				if (type != EBlockType.Default)
				{
					this.itemImages[i].sprite = CConfigBlocks.GetBlockData(type).sprite;
				}
				int amount = this.inventory.GetItemAmount(type);
				this.itemTexts[i].text = amount > 0 ? amount.ToString() : string.Empty;
				this.selectionMarks[i].SetActive(i == this.selectedIndex);
			}
		}

		private void SelectSlot(int pIndex)
		{
			this.selectedIndex = pIndex;
			this.ReloadGUI();
			MonoSingleton<CInGameController>.Instance.playerManager.SelectItem(this.selectedItemType);
		}
	}
}
