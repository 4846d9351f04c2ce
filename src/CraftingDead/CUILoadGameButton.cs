namespace CraftingDead
{
    using UnityEngine.SceneManagement;

    public class CUILoadGameButton : CUILoadWorldPoiButton
    {
        /// <summary>
        /// The game scene continues a saved game of that name, in a saved game's mode until its
        /// world file gives its own.
        /// </summary>
        public override void ButtonClick()
        {
            CCraftingDead.Instance.worldName = this.nameText.text;
            CCraftingDead.Instance.gameMode = CCraftingDead.EGameMode.SurvivalMode;
            SceneManager.LoadScene("Game");
        }
    }
}
