/*
 * Builds small UI objects in a hosted scene and steps frames to check the alpha, moving and scale
 * animations, a button toggle, and a component that restores a transform on enable. Arrivals
 * measures how many times an animation repeats by counting the frames on which each watched value
 * newly reaches its target. Scene gives every test a fresh data folder before its objects are
 * built.
 */
using System;
using System.Collections.Generic;
using CraftingDead.Example;
using SolvoTix;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CraftingDead.Tests
{
	public class UiComponentTests
	{
		[Fact]
		public void AnimationsRunTheirCountThroughTheTweensAndStopOnRequest()
		{
			CAlphaAnimationComponent blink = null;
			CMovingAnimationComponent move = null;
			CScaleAnimationComponent pulse = null;
			Scene(() =>
			{
				blink = Ui("Blink").AddComponent<CAlphaAnimationComponent>();
				// CScenes.Set assigns fields by name: alpha should fall to 0.2 three times.
				CScenes.Set(blink, "minAlpha", 0.2f, "deltaTime", 0.1f, "counter", 3);
				move = Ui("Move").AddComponent<CMovingAnimationComponent>();
				move.transform.localPosition = new Vector3(5f, 0f, 0f);
				// Starting from local x 5 with a step of 10, the target is x 15, reached twice.
				CScenes.Set(move, "deltaPosition", new Vector2(10f, 0f), "deltaTime", 0.1f, "counter", 2);
				pulse = Ui("Pulse").AddComponent<CScaleAnimationComponent>();
				CScenes.Set(pulse, "deltaTime", 0.1f, "counter", 2);
			});
			Image image = blink.GetComponent<Image>();
			Func<float> alpha = () => image.color.a;
			Func<float> x = () => move.transform.localPosition.x;
			Func<float> scale = () => pulse.transform.localScale.x;

			// Over 60 frames each count equals its configured counter, and the lines below show
			// each value back at its start: alpha 1, x 5, scale 1.
			Assert.Equal(new[] { 3, 2, 2 }, Arrivals(new[] { alpha, x, scale }, new[] { 0.2f, 15f, 2f }, 60));
			Assert.Equal(1f, alpha());
			Assert.Equal(5f, x());
			Assert.Equal(1f, scale());
			// A later start runs the configured count again.
			blink.StartBlinking();
			move.StartMoving();
			pulse.StartPulse();
			Assert.Equal(new[] { 3, 2, 2 }, Arrivals(new[] { alpha, x, scale }, new[] { 0.2f, 15f, 2f }, 60));

			// A count of -1 repeats without end, so within 57 frames every target is reached more
			// than three times.
			blink.StartBlinking(-1);
			move.StartMoving(-1);
			pulse.StartPulse(-1);
			Assert.All(Arrivals(new[] { alpha, x, scale }, new[] { 0.2f, 15f, 2f }, 57), count => Assert.True(count > 3));
			blink.StopBlinking();
			move.StopMoving();
			pulse.StopPulse();
			// A start before the stopped tween ends runs its own count alone.
			blink.StartBlinking(3);
			move.StartMoving(3);
			pulse.StartPulse(3);
			Assert.Equal(new[] { 3, 3, 3 }, Arrivals(new[] { alpha, x, scale }, new[] { 0.2f, 15f, 2f }, 60));
			blink.StopBlinking();
			move.StopMoving();
			pulse.StopPulse();
			// Ten frames let the stopped tweens settle before the check that no value reaches its
			// target again.
			EngineHost.RunFrames(10);
			Assert.Equal(new[] { 0, 0, 0 }, Arrivals(new[] { alpha, x, scale }, new[] { 0.2f, 15f, 2f }, 60));
			Assert.Equal(1f, alpha());
			Assert.Equal(5f, x());
			Assert.Equal(1f, scale());
		}

		[Fact]
		public void ToggleLeavesOnlyTheChosenButtonNotInteractable()
		{
			var buttons = new List<Button>();
			Scene(() =>
			{
				CButtonToggleComponent toggle = Ui("Tabs").AddComponent<CButtonToggleComponent>();
				var objects = new GameObject[3];
				for (int i = 0; i < objects.Length; i++)
				{
					// The for variable is shared by all closures, so each listener captures its
					// own copy of the index.
					int index = i;
					objects[i] = Ui("Tab" + i);
					buttons.Add(objects[i].AddComponent<Button>());
					buttons[i].onClick.AddListener(() => toggle.ToggleButton(index));
				}
				CScenes.Set(toggle, "gameObjects", objects);
			});
			// Click returns false on the second click on Tab1 because the first click made that
			// button not interactable.
			Assert.True(CInput.Click("Tab1"));
			Assert.Equal(new[] { true, false, true }, buttons.ConvertAll(b => b.interactable));
			Assert.False(CInput.Click("Tab1"));
			Assert.True(CInput.Click("Tab2"));
			Assert.Equal(new[] { true, true, false }, buttons.ConvertAll(b => b.interactable));
		}

		[Fact]
		public void TheFirstTransformComesBackOnEveryLaterEnable()
		{
			GameObject rect = null;
			GameObject plain = null;
			Scene(() =>
			{
				rect = Ui("Rect");
				rect.transform.localPosition = new Vector3(1f, 2f, 0f);
				rect.AddComponent<CRestoreDefaultTransform>();
				plain = new GameObject("Plain");
				plain.transform.localScale = new Vector3(2f, 2f, 2f);
				plain.AddComponent<CRestoreDefaultTransform>();
			});
			// The size the RectTransform had at the start, expected back after every re-enable.
			var size = ((RectTransform)rect.transform).sizeDelta;
			for (int i = 0; i < 2; i++)
			{
				foreach (GameObject item in new[] { rect, plain })
				{
					item.transform.localPosition = new Vector3(7f, 7f, 7f);
					item.transform.localScale = Vector3.one * 3f;
					item.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
					item.SetActive(false);
					item.SetActive(true);
				}
				((RectTransform)rect.transform).sizeDelta = new Vector2(5f, 5f);
				rect.SetActive(false);
				rect.SetActive(true);
				Assert.Equal(new Vector3(1f, 2f, 0f), rect.transform.localPosition);
				Assert.Equal(Vector3.one, rect.transform.localScale);
				Assert.Equal(size, ((RectTransform)rect.transform).sizeDelta);
				// The plain object's expected values are the ones it had when the component was
				// added. Running the loop twice shows they come back on every enable, not only the
				// first.
				Assert.Equal(Vector3.zero, plain.transform.localPosition);
				Assert.Equal(new Vector3(2f, 2f, 2f), plain.transform.localScale);
				Assert.Equal(Quaternion.identity, plain.transform.rotation);
			}
		}

		private static void Scene(Action pBuild)
		{
			CGameFixture.NewDataFolder();
			EngineHost.BuildScene(pBuild);
		}

		private static GameObject Ui(string pName)
		{
			// Adding an Image also adds a RectTransform, which the casts to RectTransform rely on.
			return new GameObject(pName).AddComponent<Image>().gameObject;
		}

		/// <summary>
		/// Runs the frames and counts, for each value, how often it arrives at its target.
		/// </summary>
		private static int[] Arrivals(Func<float>[] pValues, float[] pTargets, int pFrames)
		{
			var counts = new int[pValues.Length];
			var at = new bool[pValues.Length];
			for (int frame = 0; frame < pFrames; frame++)
			{
				EngineHost.RunFrame();
				for (int i = 0; i < pValues.Length; i++)
				{
					// A value within 1e-4 of its target counts as there. It is counted only on the
					// frame it arrives, so a value that stays at 0.2 for three frames counts once.
					bool now = Mathf.Abs(pValues[i]() - pTargets[i]) < 1e-4f;
					counts[i] += now && !at[i] ? 1 : 0;
					at[i] = now;
				}
			}
			return counts;
		}
	}
}
