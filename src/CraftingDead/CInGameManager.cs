/*
 * Registers the in-game menus with the inherited menu manager, hooks menu showing to the game
 * controller's SetPause and to analytics screen hits, and opens "InGameMenu". Start shows
 * "FirstStartHelp" in survival mode only while the persistent firstStartHelpShown flag is unset
 * and the debug noShowHelp flag is off, then sets the flag. Update turns Escape into navigation:
 * from "InGameMenu" it opens the pause or editor menu, from "CrossMenu" it goes through the
 * hotbar's Item6Click, and from any other menu it closes the current one. IntersectsWithUI lets
 * other code test a screen point against the HUD rectangles.
 */
namespace CraftingDead
{
    using SolvoTix;
    using UnityEngine;

    public class CInGameManager : CMenuManager
    {
        [SerializeField]
        [Tooltip("Povinne. Reference na vsetky menu.")]
        private CAddMenuComponent[] menus;
        [Tooltip("HUD objekty v hre.")]
        [SerializeField]
        private RectTransform[] uiRectTransforms;

        private void Awake()
        {
            foreach (var menu in this.menus)
            {
                this.AddMenu(menu);
            }

            this.SetShowMenuAction(MonoSingleton<CInGameController>.GetInstance().SetPause);
            this.SetGoogleAnalytics(MonoSingletonPersistent<CGoogleAnalytics>.GetInstance().SendScreenHit);
            this.ShowMenu("InGameMenu");
        }

        private void Start()
        {
            MonoSingletonPersistent<CGoogleAnalytics>.GetInstance().SendScreenHit("InGameMenu");
            if (MonoSingleton<CInGameController>.Instance.gameMode == CCraftingDead.EGameMode.SurvivalMode 
                && !AutoSerializedAsset<CConfigDebug>.Instance.noShowHelp  
                && !MonoSingletonPersistent<CCraftingDead>.Instance.firstStartHelpShown)
            {
                this.ShowMenu("FirstStartHelp", false);
                MonoSingletonPersistent<CCraftingDead>.Instance.firstStartHelpShown = true;
            }
        }

        /// <summary>
        /// Returns true for the first active rectangle that contains the point; inactive ones are
        /// skipped, and an empty array gives false.
        /// </summary>
        public bool IntersectsWithUI(Vector2 pPosition)
        {
            foreach (var control in this.uiRectTransforms)
            {
                if (control.gameObject.activeInHierarchy && RectTransformUtility.RectangleContainsScreenPoint(control, pPosition))
                {
                    return true;
                }
            }

            return false;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (this.actualShowingMenu != "InGameMenu")
                {
                    var controller = SolvoTix.MonoSingleton<CInGameController>.Instance;
                    // The cross menu is left through the hotbar's Item6Click instead of
                    // CloseActualMenu.
                    if (controller.inGameManager.GetActualMenu() == "CrossMenu")
                    {
                        controller.bottomBar.Item6Click();
                    }
                    else 
                    {
                        this.CloseActualMenu(true);
                    }
                }
                else
                {
                    // Both editor modes get "EditorMenu" and every other mode gets "PausaMenu".
                    if (SolvoTix.MonoSingleton<CInGameController>.Instance.gameMode != CCraftingDead.EGameMode.EditorPoi && SolvoTix.MonoSingleton<CInGameController>.Instance.gameMode != CCraftingDead.EGameMode.EditorMap)
                    {
                        this.ShowMenu("PausaMenu", false);
                    }
                    else
                    {
                        this.ShowMenu("EditorMenu", false);
                    }
                }
            }
        }
    }
}
