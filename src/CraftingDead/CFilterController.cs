using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	/// <summary>
	/// The full-screen filter: it flashes when the player is hurt and covers the screen at death.
	/// </summary>
	public class CFilterController : CMonoBehaviour
	{
		[SerializeField]
		private Image filter;
		[Tooltip("Opacity of the flash on a hit")]
		[SerializeField]
		private float damageAlpha = 0.5f;
		[Tooltip("Seconds the flash takes to fade")]
		[SerializeField]
		private float damageFadeTime = 0.5f;

		private float targetAlpha;
		private float fadeSpeed;

		public void Reset()
		{
			this.targetAlpha = 0f;
			this.SetAlpha(0f);
		}

		public void PlayDamageAnimation(DamageInfo pDamageInfo)
		{
			this.SetAlpha(this.damageAlpha);
			this.targetAlpha = 0f;
			this.fadeSpeed = this.damageAlpha / this.damageFadeTime;
		}

		/// <summary>
		/// The filter grows opaque over the seconds and stays so until Reset.
		/// </summary>
		public void PlayDeathAnimation(float pSeconds)
		{
			this.targetAlpha = 1f;
			this.fadeSpeed = (1f - this.filter.color.a) / pSeconds;
		}

		private void Update()
		{
			float alpha = this.filter.color.a;
			if (alpha != this.targetAlpha)
			{
				this.SetAlpha(Mathf.MoveTowards(alpha, this.targetAlpha, this.fadeSpeed * Time.deltaTime));
			}
		}

		private void SetAlpha(float pAlpha)
		{
			Color color = this.filter.color;
			color.a = pAlpha;
			this.filter.color = color;
		}
	}
}
