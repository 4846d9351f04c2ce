/*
 * Each time it is enabled, lists the saved names from GetNames as instantiated load buttons laid
 * out in two columns, and it destroys them again when disabled. Each new button also resizes the
 * scroll container. The scrollbar moves the container in proportion to its height.
 */
namespace CraftingDead
{
    using System.Collections.Generic;
    using SolvoTix;
    using UnityEngine;
    using UnityEngine.UI;

    public class CUILoadWorldPoiMenu : CMonoBehaviour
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

        private void OnEnable()
        {
            List<string> poi = this.GetNames();

            int poiCount = poi.Count;

            // With no names, buttons stays null and OnDisable has nothing to destroy.
            if (poiCount > 0)
            {
                this.buttons = new GameObject[poiCount];

                for (int i = 0; i < poiCount; i++)
                {
                    this.CreateButton(poi[i], i);
                }
            }

            // Four names fill two rows, so scrolling is enabled only from five names on.
            scrollBarGameObject.interactable = poiCount > 4;
        }

        /// <summary>
        /// The names listed: the saved maps in the map editor, the POI templates otherwise.
        /// </summary>
        protected virtual List<string> GetNames()
        {
            List<string> poi;

			if (CCraftingDead.Instance.gameMode == CCraftingDead.EGameMode.EditorMap)
			{
				poi = CCraftingDead.Instance.storage.GetSavedMaps();
			}
			else
			{
				poi = CCraftingDead.Instance.storage.GetSavedPOI();
			}

            return poi;
        }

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

        private void CreateButton(string pPoiName, int pPoiIndex)
        {
            var button = Instantiate(this.loadButtonPrefab);
            button.name = "ButtonLoadWorldPoi_" + pPoiName;
            button.transform.SetParent(this.containerTransform, false);


            // Even indexes go in the left column and odd ones in the right. Rows are 120 units
            // apart: index 3 sits at startPosition.x + buttonXPosition and startPosition.y − 120.
            float buttonX = this.startPosition.x + ((pPoiIndex % 2 == 0) ? -this.buttonXPosition : this.buttonXPosition);
            float buttonY = this.startPosition.y - ((pPoiIndex / 2) * 120);

            button.transform.localPosition = new Vector3(buttonX, buttonY);

            var script = button.GetComponent<CUILoadWorldPoiButton>();
            script.SetPoi(pPoiName);

            var size = this.containerTransform.sizeDelta;
            // Each button recomputes the height, so the last one sets it: 90 per row plus the
            // parent rect's y minus 30. For index 3, that is 180 + parent y − 30.
            size.y = ((pPoiIndex / 2) + 1) * 90f + ((RectTransform)this.containerTransform.parent).rect.y - 30f;
            this.containerTransform.sizeDelta = size;

            this.buttons[pPoiIndex] = button;
        }

        public void ScrollBarValueChanged(float pValue)
        {
            var pos = (Vector3)this.containerTransform.anchoredPosition;
            // A scrollbar value from 0 to 1 moves the container by that fraction of its height.
            pos.y = pValue * this.containerTransform.sizeDelta.y;
            this.containerTransform.anchoredPosition = pos;

        }
    }
}
