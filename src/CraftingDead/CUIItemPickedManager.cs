/*
 * A pickup shows the panel with the block's sprite and a "+count" label. Update hides it once
 * showTime seconds have passed, and a new pickup while it is shown replaces the content and
 * restarts the timer.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	/// <summary>
	/// Shows the item just picked up, with its count, for a moment.
	/// </summary>
	public class CUIItemPickedManager : CMonoBehaviour
	{
		[SerializeField]
		private GameObject panel;
		[SerializeField]
		private Image icon;
		[SerializeField]
		private Text amountText;
		[SerializeField]
		private float showTime = 1.5f;

		private float hideTime;

		public void PickedItem(EBlockType pType, int pAmount)
		{
			this.icon.sprite = CConfigBlocks.GetBlockData(pType).sprite;
			this.amountText.text = "+" + pAmount;
			this.panel.SetActive(true);
			this.hideTime = Time.time + this.showTime;
		}

		private void Update()
		{
			if (this.panel.activeSelf && Time.time >= this.hideTime)
			{
				this.panel.SetActive(false);
			}
		}
	}
}
