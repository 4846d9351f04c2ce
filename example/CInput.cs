using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

namespace CraftingDead.Example
{
	/// <summary>
	/// The player's fingers and keys, fed to the engine a frame at a time (the host's part).
	/// Positions are screen pixels from the lower left corner.
	/// </summary>
	public static class CInput
	{
		private const int C_AIM_FINGER = 0;
		private const int C_JOYSTICK_FINGER = 1;
		private const int C_DRAG_FRAMES = 10;

		public static Vector2 screenCentre
		{
			get { return new Vector2(Screen.width / 2f, Screen.height / 2f); }
		}

		public static void Tap(float pX, float pY)
		{
			Hold(pX, pY, 0f);
		}

		/// <summary>
		/// A touch that rests in place for the seconds and is lifted; 0 seconds is a tap.
		/// </summary>
		public static void Hold(float pX, float pY, float pSeconds)
		{
			var position = new Vector2(pX, pY);
			Touch(C_AIM_FINGER, position, TouchPhase.Began);
			for (int i = Frames(pSeconds); i > 0; i--)
			{
				Touch(C_AIM_FINGER, position, TouchPhase.Stationary);
			}
			Touch(C_AIM_FINGER, position, TouchPhase.Ended);
		}

		/// <summary>
		/// A drag from the screen's centre by the offset, over a few frames.
		/// </summary>
		public static void Drag(float pX, float pY)
		{
			Vector2 last = screenCentre;
			Touch(C_AIM_FINGER, last, TouchPhase.Began);
			for (int i = 1; i <= C_DRAG_FRAMES; i++)
			{
				Vector2 position = screenCentre + new Vector2(pX, pY) * i / C_DRAG_FRAMES;
				Touch(C_AIM_FINGER, position, TouchPhase.Moved);
				last = position;
			}
			Touch(C_AIM_FINGER, last, TouchPhase.Ended);
		}

		/// <summary>
		/// A touch that begins in the joystick's middle and is held moved by the offset, in units
		/// of the joystick's range (1 is full tilt), for the seconds.
		/// </summary>
		public static void Walk(float pX, float pY, float pSeconds)
		{
			Joystick joystick = Object.FindObjectOfType<Joystick>();
			var rect = (RectTransform)joystick.transform;
			Vector2 start = rect.TransformPoint((rect.rect.min + rect.rect.max) / 2f);
			Vector2 held = start + new Vector2(pX, pY) * joystick.movementRange;
			Touch(C_JOYSTICK_FINGER, start, TouchPhase.Began);
			Touch(C_JOYSTICK_FINGER, held, TouchPhase.Moved);
			for (int i = Frames(pSeconds) - 1; i > 0; i--)
			{
				Touch(C_JOYSTICK_FINGER, held, TouchPhase.Stationary);
			}
			Touch(C_JOYSTICK_FINGER, held, TouchPhase.Ended);
		}

		public static void Key(KeyCode pKey)
		{
			EngineHost.PressKey(pKey);
			EngineHost.RunFrame();
		}

		/// <summary>
		/// Clicks the active button of that name, or the list entry that shows the icon of the
		/// block type of that name, as a touch on it would; false when there is none.
		/// </summary>
		public static bool Click(string pName)
		{
			GameObject found = GameObject.Find(pName);
			Button button = found != null ? found.GetComponent<Button>() : null;
			EBlockType type;
			CBlockDataBase block = button == null && System.Enum.TryParse(pName, out type) ? CConfigBlocks.GetBlockData(type) : null;
			if (block != null)
			{
				// The entries of a list are copies of one prefab, told apart by their icons.
				button = System.Array.Find(Object.FindObjectsOfType<Button>(), pEntry => pEntry.GetComponent<Image>()?.sprite == block.sprite);
			}
			if (button == null || !button.isActiveAndEnabled || !button.interactable)
			{
				return false;
			}

			try
			{
				button.onClick.Invoke();
			}
			catch (System.Exception e)
			{
				// As Unity's event system does, a listener's exception is logged and play goes on.
				Debug.LogException(e);
			}
			EngineHost.RunFrame();
			return true;
		}

		public static void Wait(float pSeconds)
		{
			EngineHost.RunFrames(Frames(pSeconds));
		}

		private static int Frames(float pSeconds)
		{
			return Mathf.RoundToInt(pSeconds / Time.unscaledDeltaTime);
		}

		private static void Touch(int pFinger, Vector2 pPosition, TouchPhase pPhase)
		{
			EngineHost.AddTouch(new Touch { fingerId = pFinger, position = pPosition, phase = pPhase });
			EngineHost.RunFrame();
		}
	}
}
