using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

namespace SolvoTix
{
	public static class CExtensions
	{
		#region Null
		/// <summary>
		/// Unity-aware: a destroyed object counts as null.
		/// </summary>
		public static bool IsNull(this UnityEngine.Object pObject)
		{
			return pObject == null;
		}

		public static bool IsNotNull(this UnityEngine.Object pObject)
		{
			return pObject != null;
		}
		#endregion

		#region Random
		public static TKey RandomKey<TKey, TValue>(this Dictionary<TKey, TValue> pDictionary)
		{
			return pDictionary.Keys.ElementAt(Random.Range(0, pDictionary.Count));
		}

		public static TValue RandomValue<TKey, TValue>(this Dictionary<TKey, TValue> pDictionary)
		{
			return pDictionary.Values.ElementAt(Random.Range(0, pDictionary.Count));
		}

		public static T RandomValue<T>(this T[] pArray)
		{
			return pArray[Random.Range(0, pArray.Length)];
		}
		#endregion

		#region Timer
		/// <summary>
		/// Runs pAction once after pDelay seconds, as a coroutine of pBehaviour; pRealtime ignores
		/// the time scale.
		/// </summary>
		public static Coroutine Timer(this MonoBehaviour pBehaviour, Action pAction, float pDelay, bool pRealtime = false)
		{
			return pBehaviour.StartCoroutine(TimerRoutine(pAction, pDelay, -1, pRealtime));
		}

		/// <summary>
		/// Runs pAction after pDelay seconds and then every pInterval seconds while pBehaviour lives.
		/// </summary>
		public static Coroutine Timer(this MonoBehaviour pBehaviour, Action pAction, float pDelay, float pInterval, bool pRealtime = false)
		{
			return pBehaviour.StartCoroutine(TimerRoutine(pAction, pDelay, pInterval, pRealtime));
		}

		private static IEnumerator TimerRoutine(Action pAction, float pDelay, float pInterval, bool pRealtime)
		{
			float wait = pDelay;
			do
			{
				// At least one frame passes, as with WaitForSeconds.
				float end = Now(pRealtime) + wait;
				do
				{
					yield return null;
				}
				while (Now(pRealtime) < end);
				pAction();
				wait = pInterval;
			}
			while (pInterval >= 0);
		}

		private static float Now(bool pRealtime)
		{
			return pRealtime ? Time.unscaledTime : Time.time;
		}
		#endregion
	}
}
