/*
 * Makes every button in the configured list interactable except the one at the given index, like a
 * tab selector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SolvoTix
{
	public class CButtonToggleComponent : MonoBehaviour
	{
	    #region Member Properties
		[SerializeField]
		protected GameObject[] gameObjects;

		protected Button[] buttonComponents;

		protected bool isInit = false;
	    #endregion
	
	    #region GB_Methods
		protected void Init()
		{
			if( isInit == true )
				return;

			// Components are looked up once, on first use; later changes to gameObjects are not
			// picked up.
			buttonComponents = new Button[ gameObjects.Length ];

			for(int i = 0;i < buttonComponents.Length; i++)
			{
				buttonComponents[i] = gameObjects[i].GetComponent<Button>();
			}

			isInit = true;
		}

		public void ToggleButton( int pIndex )
		{
			Init();

			for(int i = 0;i < buttonComponents.Length; i++)
			{
				buttonComponents[i].interactable = pIndex != i;

			}
		}
	    #endregion
	}
}
