using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	/// <summary>
	/// The health left of the aimed NPC or block, from 0 to 1.
	/// </summary>
	public class CHealthSlider : CMonoBehaviour
	{
		[SerializeField]
		private Slider slider;

		public void ShowSlider(CDamageHandlerBase pDamageHandler)
		{
			this.slider.value = (float)pDamageHandler.health / pDamageHandler.maxHealth;
			this.slider.gameObject.SetActive(true);
		}

		public void HideSlider()
		{
			this.slider.gameObject.SetActive(false);
		}
	}
}
