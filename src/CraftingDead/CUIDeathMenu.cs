/*
 * Handles the death menu buttons: respawn the player and close the current menu, open
 * "LoadGameDeathMenu", or return to the main menu.
 */
namespace CraftingDead
{
    using SolvoTix;

    public class CUIDeathMenu : CMonoBehaviour
    {
        public void ButtonRespawnAction()
        {
            var inGameController = MonoSingleton<CInGameController>.GetInstance();
            inGameController.playerManager.Respawn();
            inGameController.inGameManager.CloseActualMenu(true);
        }

        public void ButtonLoadGameMenuAction()
        {
            MonoSingleton<CInGameController>.GetInstance().inGameManager.ShowMenu("LoadGameDeathMenu", false);
        }

        public void ButtonBackToMainMenuAction()
        {
            MonoSingleton<CInGameController>.GetInstance().GoToMainMenu();
        }
    }
}
