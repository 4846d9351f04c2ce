using UnityEngine;

namespace SolvoTix
{
	/// <summary>
	/// A settings object read once from the TextAsset named after the type in Resources (JSON of
	/// its fields); without that asset it keeps the type's defaults.
	/// </summary>
	public class AutoSerializedAsset<T> where T : AutoSerializedAsset<T>, new()
	{
		private static T instance;

		public static T Instance
		{
			get { return GetInstance(); }
		}

		public static T GetInstance()
		{
			if (instance == null)
			{
				instance = new T();
				TextAsset asset = Resources.Load<TextAsset>(typeof(T).Name);
				if (asset != null)
				{
					JsonUtility.FromJsonOverwrite(asset.text, instance);
				}
			}
			return instance;
		}
	}
}
