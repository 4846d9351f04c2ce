using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	/// <summary>
	/// A short message on the screen for some seconds.
	/// </summary>
	public class CTooltipController : CMonoBehaviour
	{
		[SerializeField]
		private Text text;

		private float hideTime;

		public void SetTooltip(string pText, float pSeconds)
		{
			this.text.text = pText;
			this.text.gameObject.SetActive(true);
			this.hideTime = Time.time + pSeconds;
		}

		private void Update()
		{
			if (this.text.gameObject.activeSelf && Time.time >= this.hideTime)
			{
				this.text.gameObject.SetActive(false);
			}
		}
	}
}
