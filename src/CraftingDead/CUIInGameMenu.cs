/*
 * Handles the in-game menu: its pause button opens "PausaMenu", or "EditorMenu" in the POI editor,
 * and SetHud turns every listed HUD object on or off together.
 */
namespace CraftingDead
{
    using SolvoTix;
    using UnityEngine;

    public class CUIInGameMenu : CMonoBehaviour
    {
        [SerializeField]
		[Tooltip("Povinne. Reference na vsetky menu.")]
        private GameObject[] hudObjects;

        public void ButtonPausaMenuAction()
        {
            // Only EditorPoi gets "EditorMenu" here; EditorMap gets "PausaMenu" from this button.
            if (SolvoTix.MonoSingleton<CInGameController>.Instance.gameMode != CCraftingDead.EGameMode.EditorPoi)
            {
                SolvoTix.MonoSingleton<CInGameController>.GetInstance().inGameManager.ShowMenu("PausaMenu", false);
            }
            else
            {
                SolvoTix.MonoSingleton<CInGameController>.GetInstance().inGameManager.ShowMenu("EditorMenu", false);
            }
        }

        public void SetHud(bool pToggle)
        {
            foreach (var hudObject in this.hudObjects)
            {
                hudObject.SetActive(pToggle);
            }
        }
    }
}
