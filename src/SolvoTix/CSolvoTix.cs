using UnityEngine;

namespace SolvoTix
{
	public static class CSolvoTix
	{
		/// <summary>
		/// True when pObject is null (or destroyed); the message is logged then.
		/// </summary>
		public static bool TestIsNull(Object pObject, string pMessage)
		{
			if (pObject == null)
			{
				Debug.Log(pMessage);
				return true;
			}
			return false;
		}
	}
}
