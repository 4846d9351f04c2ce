namespace CraftingDead
{
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.UI;

    public class CUILoadGameButton : CMonoBehaviour
    {
        [SerializeField]
        private Text nameText;

        public void SetWorld(string pWorldName)
        {
            this.nameText.text = pWorldName;
        }

        /// <summary>
        /// The game scene continues a world of that name that exists on disk.
        /// </summary>
        public void ButtonClick()
        {
            CCraftingDead.Instance.worldName = this.nameText.text;
            SceneManager.LoadScene("Game");
        }
    }
}
