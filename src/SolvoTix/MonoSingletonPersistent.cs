using UnityEngine;

namespace SolvoTix
{
	/// <summary>
	/// The single instance of T, kept across scene loads. Asking for it when no object holds one
	/// creates it on its own GameObject; IsNull only looks.
	/// </summary>
	public class MonoSingletonPersistent<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		public static bool IsNull
		{
			get { return Find() == null; }
		}

		public static T Instance
		{
			get { return GetInstance(); }
		}

		public static T GetInstance()
		{
			if (Find() == null)
			{
				instance = new GameObject(typeof(T).Name).AddComponent<T>();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}

		private static T Find()
		{
			// A cached instance destroyed with its scene compares equal to null and is looked up
			// again.
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance != null)
				{
					DontDestroyOnLoad(instance.gameObject);
				}
			}
			return instance;
		}
	}
}
