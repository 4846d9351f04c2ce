using SolvoTix;
using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// The day and night clock of CConfigGame.DayNight; tells the NPC manager when night falls and
	/// when the day breaks.
	/// </summary>
	public class CDayController : CMonoBehaviour
	{
		private const float C_QUICK_DAY_DURATION = 30f;

		private CInGameController gameController;

		/// <summary>
		/// Seconds since midnight of the current day.
		/// </summary>
		public float seconds { get; private set; }
		public bool isDay { get; private set; }
		public int dayCount { get; private set; }

		private float dayDuration
		{
			get
			{
				return AutoSerializedAsset<CConfigDebug>.Instance.quickDay ? C_QUICK_DAY_DURATION : CConfigGame.DayNight.C_DAY_DURATION;
			}
		}

		private void Awake()
		{
			this.gameController = MonoSingleton<CInGameController>.GetInstance();
			// A new world starts on the first morning; a loaded one calls Init later.
			this.Init(this.dayDuration * CConfigGame.DayNight.C_DAY_START_HOUR / 24f, true, 1);
		}

		public void Init(float pSeconds, bool pIsDay, int pDayCount)
		{
			this.seconds = pSeconds;
			this.isDay = pIsDay;
			this.dayCount = pDayCount;
		}

		private void Update()
		{
			if (this.gameController.paused)
			{
				return;
			}

			this.seconds = (this.seconds + Time.deltaTime) % this.dayDuration;
			float hour = this.seconds / this.dayDuration * 24f;
			bool day = hour >= CConfigGame.DayNight.C_DAY_START_HOUR && hour < CConfigGame.DayNight.C_NIGHT_START_HOUR;
			if (day == this.isDay)
			{
				return;
			}

			this.isDay = day;
			if (day)
			{
				this.dayCount++;
				this.gameController.npcManager.OnDayStart();
			}
			else
			{
				this.gameController.npcManager.OnNightStart();
			}
		}
	}
}
