using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// The survival button that offers health for watching an ad, shown after a hit.
	/// </summary>
	public class CAdHealthController : CMonoBehaviour
	{
		[SerializeField]
		private GameObject button;

		public void Init()
		{
			this.HideButton();
		}

		public void ShowButton()
		{
			if (MonoSingleton<CInGameController>.Instance.gameMode == CCraftingDead.EGameMode.SurvivalMode)
			{
				this.button.SetActive(true);
			}
		}

		public void HideButton()
		{
			this.button.SetActive(false);
		}

		/// <summary>
		/// Health is given only when the ad reports its reward.
		/// </summary>
		public void ButtonClick()
		{
			Enhance.ShowRewardedAd(() => MonoSingleton<CInGameController>.Instance.playerManager.GainHealth(CConfigGame.Ads.C_AD_HEALTH_GAIN));
		}
	}
}
