using UnityEngine;

namespace CraftingDead
{
	/// <summary>
	/// The weapon held in the first-person hand: its children are the weapon models, each named
	/// after its block type, and the animator plays the hand's moves.
	/// </summary>
	public class CHandItemController : CMonoBehaviour
	{
		[SerializeField]
		private Animator animator;

		public void ShowWeapon(EBlockType pType)
		{
			this.ShowModel(pType.ToString());
		}

		public void HideWeapon()
		{
			this.ShowModel(null);
		}

		public void ResetAnimation()
		{
			this.animator.ResetTrigger(Animations.Idle);
			this.animator.ResetTrigger(Animations.Run);
			this.animator.ResetTrigger(Animations.Swing);
		}

		public void SetAnimation(int pAnimation)
		{
			this.animator.SetTrigger(pAnimation);
		}

		private void ShowModel(string pName)
		{
			for (int i = 0; i < this.transform.childCount; i++)
			{
				GameObject model = this.transform.GetChild(i).gameObject;
				model.SetActive(model.name == pName);
			}
		}
	}
}
