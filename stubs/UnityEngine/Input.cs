// Stand-in for UnityEngine.Input (mouse, one touch, keys), KeyCode, Touch and TouchPhase.
// The player sets the pointer and keys (SetPointer, SetKey); each frame sees them, with Down/Up edges.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		static Vector3 pointer, lastPointer, nextPointer;
		static bool pressed, wasPressed, nextPressed;
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), wasHeld = new HashSet<KeyCode>(), nextHeld = new HashSet<KeyCode>();

		/// <summary>Player: the pointer (mouse / finger 0) from the next frame on, pressed or not.</summary>
		public static void SetPointer(Vector2 position, bool isPressed) { nextPointer = position; nextPressed = isPressed; }
		/// <summary>Player: a key held down or let go from the next frame on.</summary>
		public static void SetKey(KeyCode key, bool down) { if (down) nextHeld.Add(key); else nextHeld.Remove(key); }

		internal static void BeginFrame()
		{
			lastPointer = pointer; pointer = nextPointer;
			wasPressed = pressed; pressed = nextPressed;
			wasHeld = held; held = new HashSet<KeyCode>(nextHeld);
		}

		internal static void Clear()
		{
			pointer = lastPointer = nextPointer = Vector3.zero;
			pressed = wasPressed = nextPressed = false;
			held.Clear(); wasHeld.Clear(); nextHeld.Clear();
		}

		public static Vector3 mousePosition { get { return pointer; } }
		/// <summary>
		/// Only button 0 is modelled, so buttons 1 and 2 always read as up here, while Unity tracks
		/// the right and middle mouse buttons.
		/// </summary>
		public static bool GetMouseButton(int button) { return button == 0 && pressed; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && pressed && !wasPressed; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !pressed && wasPressed; }

		/// <summary>
		/// The pointer doubles as finger 0, so pressing it gives one touch, and so does the frame
		/// it is released on, while Unity reports mouse input as no touches.
		/// </summary>
		public static int touchCount { get { return pressed || wasPressed ? 1 : 0; } }
		public static Touch GetTouch(int index)
		{
			var phase = !wasPressed ? TouchPhase.Began : !pressed ? TouchPhase.Ended : pointer != lastPointer ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { fingerId = 0, position = pointer, deltaPosition = wasPressed ? (Vector2)(pointer - lastPointer) : Vector2.zero, phase = phase };
		}
		public static Touch[] touches { get { return touchCount == 0 ? new Touch[0] : new[] { GetTouch(0) }; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return held.Contains(key) && !wasHeld.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && wasHeld.Contains(key); }
		public static bool anyKey { get { return held.Count > 0 || pressed; } }
		public static bool anyKeyDown { get { return held.Any(k => !wasHeld.Contains(k)) || GetMouseButtonDown(0); } }
	}
}
