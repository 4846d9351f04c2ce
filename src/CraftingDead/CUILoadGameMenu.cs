namespace CraftingDead
{
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// The saved worlds, a button each, laid out as the editors' load list.
    /// </summary>
    public class CUILoadGameMenu : CMonoBehaviour
    {
        [SerializeField]
        public GameObject loadButtonPrefab;
        [SerializeField]
        public RectTransform containerTransform;
        [SerializeField]
        public float buttonXPosition;
        [SerializeField]
        public Vector2 startPosition;
        [SerializeField]
        public Scrollbar scrollBarGameObject;

        private GameObject[] buttons = null;

        /// <summary>
        /// Builds a fresh set of buttons each time the menu opens.
        /// </summary>
        private void OnEnable()
        {
            List<string> worlds = CStorage.GetSavedWorlds();
            int worldCount = worlds.Count;

            if (worldCount > 0)
            {
                this.buttons = new GameObject[worldCount];

                for (int i = 0; i < worldCount; i++)
                {
                    this.CreateButton(worlds[i], i);
                }
            }

            // Four or fewer entries fit without scrolling.
            scrollBarGameObject.interactable = worldCount > 4;
        }

        /// <summary>
        /// Destroys the buttons on close so the next opening does not create duplicates.
        /// </summary>
        private void OnDisable()
        {
            if (this.buttons != null)
            {
                foreach (var button in this.buttons)
                {
                    Destroy(button);
                }

                this.buttons = null;
            }
        }

        private void CreateButton(string pWorldName, int pWorldIndex)
        {
            var button = Instantiate(this.loadButtonPrefab);
            button.name = "ButtonLoadGame_" + pWorldName;
            button.transform.SetParent(this.containerTransform, false);

            // Two a row, even indices left of centre, each row 120 units below the last.
            float buttonXPosition = this.startPosition.x + ((pWorldIndex % 2 == 0) ? -this.buttonXPosition : this.buttonXPosition);
            float buttonYPosition = this.startPosition.y - ((pWorldIndex / 2) * 120);

            button.transform.localPosition = new Vector3(buttonXPosition, buttonYPosition);

            button.GetComponent<CUILoadGameButton>().SetWorld(pWorldName);

            var size = this.containerTransform.sizeDelta;
            // Grows the content by 90 units per row, so the last row can be scrolled into view.
            size.y = ((pWorldIndex / 2) + 1) * 90f + ((RectTransform)this.containerTransform.parent).rect.y - 30f;
            this.containerTransform.sizeDelta = size;

            this.buttons[pWorldIndex] = button;
        }

        /// <summary>
        /// Slider value 0 to 1 moves the content across its full height.
        /// </summary>
        public void ScrollBarValueChanged(float pValue)
        {
            var pos = (Vector3)this.containerTransform.anchoredPosition;
            pos.y = pValue * this.containerTransform.sizeDelta.y;
            this.containerTransform.anchoredPosition = pos;
        }
    }
}
