/*
 * One entry in the load list: SetPoi shows a name, and a click loads that name as a map in
 * map-editor mode or as a POI otherwise. It then calls CloseActualMenu twice on the in-game
 * manager. The label text is the name that is loaded.
 */
namespace CraftingDead
{
    using SolvoTix;
    using UnityEngine;
    using UnityEngine.UI;

    public class CUILoadWorldPoiButton : CMonoBehaviour
    {
        [SerializeField]
        protected Text nameText;

        public void SetPoi(string pPoiName)
        {
            this.nameText.text = pPoiName;
        }

        public virtual void ButtonClick()
        {
            var controller = SolvoTix.MonoSingleton<CInGameController>.Instance;

			if (CCraftingDead.Instance.gameMode == CCraftingDead.EGameMode.EditorMap)
			{
				controller.levelGenerator.poiGenerator.LoadMap(nameText.text);
			}
			else
			{
				controller.levelGenerator.poiGenerator.LoadPoi(nameText.text);
			}

            controller.inGameManager.CloseActualMenu(true);
            controller.inGameManager.CloseActualMenu(true);
        }
    }
}
