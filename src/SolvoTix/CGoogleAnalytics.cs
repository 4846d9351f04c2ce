using UnityEngine;

namespace SolvoTix
{
	/// <summary>
	/// Stand-in for the Google Analytics service: it sends nothing, it logs each hit.
	/// </summary>
	public class CGoogleAnalytics : MonoSingletonPersistent<CGoogleAnalytics>
	{
		public void SendScreenHit(string pScreenName)
		{
			Hit("screen " + pScreenName);
		}

		public void FirstStartGameHit()
		{
			Hit("first start");
		}

		private void Hit(string pHit)
		{
			Debug.Log("Analytics: " + pHit);
		}
	}
}
