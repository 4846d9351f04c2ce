/*
 * Creates a second overlay canvas and puts a black bar across the top edge of the screen. The bar
 * is built in code and left in the scene, and nothing here keeps a reference to it or removes it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CraftingDead
{
	internal class admob_barre
	{
		public static void AddTopBar()
		{
			//Create Canvas
			GameObject myCanvas2 = new GameObject ("Canvas11");
			Canvas myCanvasComponents2 = myCanvas2.AddComponent<Canvas> ();
			myCanvasComponents2.renderMode = RenderMode.ScreenSpaceOverlay;
			myCanvasComponents2.sortingOrder = 1000;
			CanvasScaler myCanvasScaler2 = myCanvas2.AddComponent<CanvasScaler> ();
			myCanvasScaler2.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			myCanvasScaler2.referenceResolution = new Vector2(800f,600f);
			myCanvas2.AddComponent<CanvasScaler> ();
			myCanvas2.AddComponent<GraphicRaycaster> ();

			GameObject myPanel2 = new GameObject ("Panel2");
			myPanel2.AddComponent<CanvasRenderer> ();
			Image BackgroundImage2 = myPanel2.AddComponent<Image> ();
			BackgroundImage2.color = Color.black;

			RectTransform myrectTransform2 = myPanel2.transform as RectTransform;
			myrectTransform2.sizeDelta = new Vector2(60f, myrectTransform2.sizeDelta.y);
			// The first assignment sets x to 60. The second moves that 60 into y and sets x to 0.
			// With the anchors below stretching horizontally across the parent, the bar spans the
			// full width and is 60 reference units tall.
			myrectTransform2.sizeDelta = new Vector2(0f, myrectTransform2.sizeDelta.x);
			// This is set while the panel has no parent, so world and local position match.
			// SetParent with worldPositionStays false then keeps it as the local offset.
			myrectTransform2.transform.position = new Vector2(0f,-30f);
			myrectTransform2.anchorMin = new Vector2(0f, 1f);
			myrectTransform2.anchorMax = new Vector2(1f, 1f);
			myrectTransform2.pivot = new Vector2(0.5f, 0.5f);
			myPanel2.gameObject.SetActive (true);
			myPanel2.transform.SetParent(myCanvas2.transform, false);
		}
	}
}
