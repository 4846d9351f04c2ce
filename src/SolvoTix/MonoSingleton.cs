using UnityEngine;

namespace SolvoTix
{
	/// <summary>
	/// The scene's single instance of T, looked up on first use, so another object's Awake can ask
	/// for it before the instance's own Awake has run.
	/// </summary>
	public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static T Instance
		{
			get { return GetInstance(); }
		}

		public static T GetInstance()
		{
			// Unity's == also holds for an instance destroyed by a scene load, so the new scene's
			// object is found again.
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}
}
