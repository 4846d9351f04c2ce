using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// The survival button that gives health for watching an ad. It is offered after a hit and, once
	/// used, not again for a while. There is no ad service, so a click gives the health at once.
	/// </summary>
	public class CAdHealthController : CMonoBehaviour
	{
		[SerializeField]
		private GameObject button;

		private float readyTime;

		public void Init()
		{
			this.readyTime = 0f;
			this.HideButton();
		}

		public void ShowButton()
		{
			if (MonoSingleton<CInGameController>.Instance.gameMode == CCraftingDead.EGameMode.SurvivalMode && Time.time >= this.readyTime)
			{
				this.button.SetActive(true);
			}
		}

		public void HideButton()
		{
			this.button.SetActive(false);
		}

		public void ButtonClick()
		{
			MonoSingleton<CInGameController>.Instance.playerManager.GainHealth(CConfigGame.Ads.C_AD_HEALTH_GAIN);
			this.readyTime = Time.time + CConfigGame.Ads.C_TIME_BETWEEN_BUTTON_REACTIVATE;
			this.HideButton();
		}
	}
}
