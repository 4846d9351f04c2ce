namespace CraftingDead
{
    using UnityEngine.SceneManagement;

    public class CUILoadGameButton : CUILoadWorldPoiButton
    {
        /// <summary>
        /// The game scene continues a world of that name that exists on disk.
        /// </summary>
        public override void ButtonClick()
        {
            CCraftingDead.Instance.worldName = this.nameText.text;
            SceneManager.LoadScene("Game");
        }
    }
}
