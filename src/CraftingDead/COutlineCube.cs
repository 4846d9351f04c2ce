using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// The outline drawn around the aimed cell (its own object).
	/// </summary>
	public class COutlineCube : CMonoBehaviour
	{
		public void Show(Vector3 pPosition)
		{
			this.transform.position = pPosition;
			this.gameObject.SetActive(true);
		}

		public void Hide()
		{
			this.gameObject.SetActive(false);
		}
	}
}
