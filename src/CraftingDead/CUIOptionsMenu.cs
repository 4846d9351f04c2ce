/*
 * Runs the options menu sliders for render distance and look sensitivity in either the main menu
 * or the game, chosen by inGame, and the back button closes the matching menu.
 */
namespace CraftingDead
{
    using SolvoTix;
    using UnityEngine;
    using UnityEngine.UI;

    public class CUIOptionsMenu : CMonoBehaviour
    {
        [SerializeField]
        [Tooltip("")]
        private Slider renderDistanceSlider;
        [SerializeField]
        [Tooltip("")]
        private Slider sensitivitySlider;
        [Tooltip("")]
        [SerializeField]
        private bool inGame;

        private CMenuManager menuManager
        {
            get
            {
                // inGame decides whether Back closes through the in-game manager or the main
                // menu's manager, and it is passed to SetRenderDistance.
                return this.inGame ? MonoSingleton<CInGameController>.GetInstance().inGameManager : MonoSingleton<CMainGameController>.GetInstance().menuManager;
            }
        }

        private void OnEnable()
        {
            var game = CCraftingDead.GetInstance();
            // The slider holds a tenth of the render distance: a distance of 6 shows as 0.6, and
            // moving the slider to 0.6 sets 6.
            this.renderDistanceSlider.value = game.renderDistance / 10f;
            this.sensitivitySlider.value = game.sensitivity;
        }

        public void ButtonBack()
        {
            this.menuManager.CloseActualMenu(true);
        }

        public void SliderRenderDistanceMove(float pValue)
        {
            CCraftingDead.GetInstance().SetRenderDistance(pValue * 10, this.inGame);
        }

        public void SliderSensitivityMove(float pValue)
        {
            CCraftingDead.GetInstance().SetSensitivity(pValue);
        }
    }
}
