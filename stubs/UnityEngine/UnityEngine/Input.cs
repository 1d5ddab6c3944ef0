// Stand-in for UnityEngine.Input (+ Touch, TouchPhase, KeyCode): no touches; the player presses a key
// or taps the screen for one frame (PressKeyForOneFrame, TapForOneFrame), cleared by EndFrame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		Escape = 27
	}

	public enum TouchPhase
	{
		Began = 0
	}

	public struct Touch
	{
		public TouchPhase phase { get; }
		public Vector2 position { get; }
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> hs_Keys = new HashSet<KeyCode>();
		static bool bl_MouseDown;
		static Vector3 v3_Mouse;

		public static Vector3 mousePosition { get { return v3_Mouse; } }
		public static int touchCount { get { return 0; } }

		public static Touch GetTouch(int index)
		{
			// Unity throws the same way when asked for a touch that is not there.
			throw new ArgumentException("Index out of bounds.");
		}

		public static bool GetMouseButtonDown(int button) { return button == 0 && bl_MouseDown; }

		public static bool GetKey(KeyCode key) { return hs_Keys.Contains(key); }

		// Player: `back` holds the key for the next frame.
		public static void PressKeyForOneFrame(KeyCode k) { hs_Keys.Add(k); }

		// Player: `tap x y` presses mouse button 0 at the viewport point for the next frame.
		public static void TapForOneFrame(float viewportX, float viewportY)
		{
			v3_Mouse = new Vector3(viewportX * Screen.width, viewportY * Screen.height, 0f);
			bl_MouseDown = true;
		}

		// Runtime.Step, at the end of each frame. The mouse keeps its last position.
		internal static void EndFrame()
		{
			hs_Keys.Clear();
			bl_MouseDown = false;
		}
	}
}
