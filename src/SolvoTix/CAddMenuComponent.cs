using UnityEngine;

namespace SolvoTix
{
	/// <summary>
	/// One menu for a CMenuManager: the name it is shown by and its object.
	/// </summary>
	public class CAddMenuComponent : MonoBehaviour
	{
		public string menuName;
		public GameObject menu;
	}
}
