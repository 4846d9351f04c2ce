using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix
{
	/// <summary>
	/// Stand-in for the Google Analytics service: it sends nothing, it logs each hit and keeps it
	/// in hits.
	/// </summary>
	public class CGoogleAnalytics : MonoSingletonPersistent<CGoogleAnalytics>
	{
		public readonly List<string> hits = new List<string>();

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
			hits.Add(pHit);
			Debug.Log("Analytics: " + pHit);
		}
	}
}
