/*
 * Builds a full-screen consent prompt in code and reacts to the player's choice. ShowConsentDialog
 * creates an overlay canvas with a dimmed backdrop named "Panel", a white box, two text blocks and
 * three buttons, and wires each button to one of the static click handlers. The two consent
 * handlers find the backdrop again by name, call the matching Enhance opt-in or opt-out method,
 * and hide the backdrop with everything under it. The third handler opens the privacy page. The
 * consent handlers need ShowConsentDialog to have run first, because they look up an object it
 * created.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace CraftingDead
{
	/// <summary>
	/// Builds the consent dialog from code. Each call adds another canvas and dialog, so it
	/// should run once per dialog shown.
	/// </summary>
	internal class gdpr
	{
		public static int B;
		public static int C;
		public static int D;
		public static GameObject buttonPrefab;
		public static GameObject Panel;
		public static GameObject Panel2;
		/// <summary>
		/// Holds the backdrop found by the most recent consent click. It is reassigned on every
		/// click and is not set by ShowConsentDialog.
		/// </summary>
		public static GameObject Panel5;

		public static void ShowConsentDialog ()
		{
			//Create Canvas
			GameObject myCanvas = new GameObject ("Canvas10");
			Canvas myCanvasComponents = myCanvas.AddComponent<Canvas> ();
			myCanvasComponents.renderMode = RenderMode.ScreenSpaceOverlay;
			// Sort order 1000 draws this overlay above overlay canvases with a lower order, so the
			// prompt covers the game UI.
			myCanvasComponents.sortingOrder = 1000;
			CanvasScaler myCanvasScaler = myCanvas.AddComponent<CanvasScaler> ();
			// With ScaleWithScreenSize and an 800x600 reference, every size and offset below is in
			// reference units and scales with the real screen.
			myCanvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
			myCanvasScaler.referenceResolution = new Vector2(800f,600f);
			myCanvas.AddComponent<CanvasScaler> ();
			myCanvas.AddComponent<GraphicRaycaster> ();

			//PANEL
			GameObject myPanel = new GameObject ("Panel");
			myPanel.AddComponent<CanvasRenderer> ();
			Image BackgroundImage = myPanel.AddComponent<Image> ();
			// Black at 80% alpha dims the game behind the dialog. As a raycast target, this Image
			// also catches clicks aimed at UI underneath it.
			BackgroundImage.color = new Color (0f, 0f, 0f, 0.8f);

			RectTransform myrectTransform5 = myPanel.transform as RectTransform;
			myrectTransform5.sizeDelta = new Vector2(200000f, myrectTransform5.sizeDelta.y);
			// The first assignment sets x to 200000. The second moves that value into y and sets x
			// to 100000. With the default centred anchors, the backdrop is 100000 by 200000 units,
			// far larger than the 800x600 reference, so it covers any screen.
			myrectTransform5.sizeDelta = new Vector2(100000f, myrectTransform5.sizeDelta.x);
			// The backdrop has no parent yet, so this world position equals the local one.
			// Parenting with worldPositionStays false then keeps it as a local offset of 24 units
			// down.
			myrectTransform5.transform.position = new Vector2(0f,-24f);
			myPanel.transform.SetParent (myCanvas.transform, false);
			myPanel.gameObject.SetActive (true);

			//PANEL2
			GameObject myPanel2 = new GameObject ("Panel2");

			myPanel2.AddComponent<CanvasRenderer> ();
			Image BackgroundImage2 = myPanel2.AddComponent<Image> ();
			BackgroundImage2.color = Color.white;

			RectTransform myrectTransform = myPanel2.transform as RectTransform;
			myrectTransform.sizeDelta = new Vector2(500f, myrectTransform.sizeDelta.y);
			// This uses the same two-step pattern: the 500 moves into y, giving a box 700 wide and
			// 500 tall.
			myrectTransform.sizeDelta = new Vector2(700f, myrectTransform.sizeDelta.x);
			// The 0.7 vertical scale also shrinks every child. The box shows 500 * 0.7 = 350 units
			// tall, and a button offset of -35 lands at -24.5 on screen.
			myrectTransform.localScale = new Vector2(1f,0.7f);
			myrectTransform.transform.position = new Vector2(0f,0f);
			myPanel2.transform.SetParent (myPanel.transform, false);
			myPanel2.gameObject.SetActive (true);

			//TEXTE 1
			GameObject myText = new GameObject("myText");
			myText.AddComponent<CanvasRenderer>();
			Text myText_text = myText.AddComponent<Text>();
			myText_text.text = "Can your data be used to show ads tailored for you?";
			myText_text.color = Color.black;
			// The built-in Arial font is loaded once and shared by all five Text objects, and each
			// Text also takes the font's material.
			Font ArialFont_text = (Font)Resources.GetBuiltinResource (typeof(Font), "Arial.ttf");
			myText_text.font = ArialFont_text;
			myText_text.material = ArialFont_text.material;
			myText_text.fontSize = 16;
			myText_text.fontStyle = FontStyle.Bold;
			myText_text.rectTransform.localScale.Set(0f, 0f,0f);
			RectTransform myrectTransformText = myText.transform as RectTransform;
			myrectTransformText.sizeDelta = new Vector2(600f, myrectTransformText.sizeDelta.y);
			// Once parented, offsets are measured from the white box's centre. This title sits
			// just below centre, the body text above it at 115, and the buttons at -35, -100 and
			// -165, spaced 65 units apart.
			myrectTransformText.transform.position = new Vector2(0f,-5f);
			myText.transform.SetParent(myPanel2.transform, false);

			//TEXTE 2
			GameObject myText2 = new GameObject("myText2");
			myText2.AddComponent<CanvasRenderer>();
			Text myText2_text = myText2.AddComponent<Text>();
			myText2_text.text = "Dear user!"+"\n\n"+"We use Google Admob to show ads. Ads support our work, and enable futher development of this app."+"\n"+"In line with the new European Data Protection Regulation (GDPR), we need your consent to serve ads tailored for you.";
			myText2_text.color = Color.black;
			myText2_text.font = ArialFont_text;
			myText2_text.material = ArialFont_text.material;
			myText2_text.fontSize = 16;
			// Overflow lets the multi-line body draw past its rect height instead of being cut
			// off.
			myText2_text.verticalOverflow = VerticalWrapMode.Overflow;
			RectTransform myrectTransformText2 = myText2.transform as RectTransform;
			myrectTransformText2.sizeDelta = new Vector2(600f, myrectTransformText2.sizeDelta.y);
			myrectTransformText2.transform.position = new Vector2(0f,115f);
			myText2.transform.SetParent(myPanel2.transform, false);

			//BUTTON1
			GameObject myButton1 = new GameObject("myButton1");
			myButton1.AddComponent<CanvasRenderer>();
			// The Button has no graphic of its own. Clicks on its child image or label bubble up
			// to it, so the child image's rect is the clickable area.
			Button myButton_Button1 = myButton1.AddComponent<Button>();
			GameObject imageObject = new GameObject ("image");
			imageObject.transform.SetParent(myButton1.transform);
			imageObject.AddComponent<Image> ().color = new Color(0f, 0f, 0f, 0.15f);
			imageObject.transform.position = new Vector2(0f,0f);
			imageObject.transform.SetParent(myButton1.transform, false);
			RectTransform myrectTransformButton1 = imageObject.transform as RectTransform;
			myrectTransformButton1.sizeDelta = new Vector2(50f, myrectTransformButton1.sizeDelta.y);
			// The 50 moves into y, so the image is 600 wide and 50 tall.
			myrectTransformButton1.sizeDelta = new Vector2(600f, myrectTransformButton1.sizeDelta.x);
			// The button is still unparented here and sits at the origin, so this world offset
			// becomes the image's local -35. Parenting the button with worldPositionStays false
			// keeps that layout.
			myrectTransformButton1.transform.position = new Vector2(0f,-35f);

			GameObject myText3 = new GameObject("myText3");
			myText3.transform.SetParent (myButton1.transform);
			Text myText3_text = myText3.AddComponent<Text>();
			myText3_text.text = "YES, CONTINUE TO SHOW RELEVANT ADS";
			myText3_text.color = Color.black;
			myText3_text.font = ArialFont_text;
			myText3_text.material = ArialFont_text.material;
			RectTransform myrectTransformText3 = myText3_text.transform as RectTransform;
			myrectTransformText3.sizeDelta = new Vector2(600f, myrectTransformText3.sizeDelta.y);
			myrectTransformText3.transform.position = new Vector2(0f,-35f);
			myText3_text.fontSize = 14;
			myText3_text.alignment = TextAnchor.UpperCenter;
			myText3_text.alignment = TextAnchor.MiddleCenter;
			myText3_text.fontStyle = FontStyle.BoldAndItalic;
			myButton_Button1.onClick.AddListener (OnClick1);
			myText3_text.transform.SetParent(myButton1.transform, false);

			myButton1.transform.SetParent(myPanel2.transform, false);

			//BUTTON2
			GameObject myButton2 = new GameObject("myButton2");
			myButton2.AddComponent<CanvasRenderer>();
			Button myButton_Button2 = myButton2.AddComponent<Button>();
			GameObject imageObject2 = new GameObject ("image2");
			imageObject2.transform.SetParent(myButton2.transform);
			imageObject2.AddComponent<Image> ().color = new Color(0f, 0f, 0f, 0.15f);
			imageObject2.transform.position = new Vector2(0f,0f);
			imageObject2.transform.SetParent(myButton2.transform, false);
			RectTransform myrectTransformButton2 = imageObject2.transform as RectTransform;
			myrectTransformButton2.sizeDelta = new Vector2(50f, myrectTransformButton2.sizeDelta.y);
			myrectTransformButton2.sizeDelta = new Vector2(600f, myrectTransformButton2.sizeDelta.x);
			myrectTransformButton2.transform.position = new Vector2(0f,-100f);

			GameObject myText4 = new GameObject("myText4");
			myText4.transform.SetParent(myButton2.transform);
			Text myText4_text = myText4.AddComponent<Text>();
			myText4_text.text = "NO, SHOW IRRELEVANT ADS";
			myText4_text.color = Color.black;
			myText4_text.font = ArialFont_text;
			myText4_text.material = ArialFont_text.material;
			RectTransform myrectTransformText4 = myText4_text.transform as RectTransform;
			// This label is 250 units wide, narrower than the 600-unit image behind it, while the
			// YES label uses the full 600.
			myrectTransformText4.sizeDelta = new Vector2(250f, myrectTransformText4.sizeDelta.y);
			myrectTransformText4.transform.position = new Vector2(0f,-100f);
			myText4_text.fontSize = 14;
			myText4_text.alignment = TextAnchor.UpperCenter;
			myText4_text.alignment = TextAnchor.MiddleCenter;
			myText4_text.fontStyle = FontStyle.BoldAndItalic;
			myButton_Button2.onClick.AddListener (OnClick2);
			myText4_text.transform.SetParent(myButton2.transform, false);

			myButton2.transform.SetParent(myPanel2.transform, false);

			//BUTTON3
			GameObject myButton3 = new GameObject("myButton3");
			myButton3.AddComponent<CanvasRenderer>();
			Button myButton_Button3 = myButton3.AddComponent<Button>();
			GameObject imageObject3 = new GameObject ("image3");
			imageObject3.transform.SetParent(myButton3.transform);
			imageObject3.AddComponent<Image> ().color = new Color(0f, 0f, 0f, 0.15f);
			imageObject3.transform.position = new Vector2(0f,0f);
			imageObject3.transform.SetParent(myButton3.transform, false);
			RectTransform myrectTransformButton3 = imageObject3.transform as RectTransform;
			myrectTransformButton3.sizeDelta = new Vector2(50f, myrectTransformButton3.sizeDelta.y);
			myrectTransformButton3.sizeDelta = new Vector2(600f, myrectTransformButton3.sizeDelta.x);
			myrectTransformButton3.transform.position = new Vector2(0f,-165f);

			GameObject myText5 = new GameObject("myText5");
			myText5.transform.SetParent(myButton3.transform);
			Text myText5_text = myText5.AddComponent<Text>();
			myText5_text.text = "PRIVACY POLICY";
			myText5_text.color = Color.black;
			myText5_text.font = ArialFont_text;
			myText5_text.material = ArialFont_text.material;
			RectTransform myrectTransformText5 = myText5_text.transform as RectTransform;
			myrectTransformText5.sizeDelta = new Vector2(250f, myrectTransformText5.sizeDelta.y);
			myrectTransformText5.transform.position = new Vector2(0f,-165f);
			myText5_text.fontSize = 14;
			myText5_text.alignment = TextAnchor.UpperCenter;
			myText5_text.alignment = TextAnchor.MiddleCenter;
			myText5_text.fontStyle = FontStyle.BoldAndItalic;
			myText5_text.transform.SetParent(myButton3.transform, false);
			myButton_Button3.onClick.AddListener (OnClick3);

			myButton3.transform.SetParent(myPanel2.transform, false);
		}

		static void OnClick1()
		{
			// GameObject.Find matches by name and returns only active objects. This lookup
			// therefore depends on the dialog still being shown, and any other active object named
			// Panel could be matched instead.
			Panel5 = GameObject.Find ("Panel");
			Enhance.ServiceTermsOptIn();
			// Hiding the backdrop also hides the white box, texts and buttons under it, while the
			// canvas itself stays in the scene.
			Panel5.gameObject.SetActive (false);
		}

		static void OnClick2()
		{
			new GoogleMobileAds.Api.AdRequest.Builder ().AddExtra ("npa", "1").Build ();
			Panel5 = GameObject.Find ("Panel");
			// This mirrors OnClick1 but calls the opt-out method before hiding the same backdrop.
			Enhance.ServiceTermsOptOut();
			Panel5.gameObject.SetActive (false);
		}

		static void OnClick3()
		{
			// This opens the privacy policy outside the game and does not hide the dialog, so the
			// player can still choose afterwards.
			Application.OpenURL ("https://sites.google.com/site/prinotia2019/");
		}
	}
}
