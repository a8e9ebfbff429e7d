// Stand-in for the Unity 3 engine's run-time services: Time, Screen, Application, Debug, Input
// (finger, touches and keys fed by the host through EngineHost), the GUI event, the Unity 3 iPhone
// orientation API, and the editor-only Gizmos.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// deltaTime, time and timeSinceLevelLoad are plain writable fields here, starting at 0; in
		/// Unity they are read-only properties that the engine advances each frame.
		/// </summary>
		public static float deltaTime;
		public static float time;
		public static float timeSinceLevelLoad;
		public static float timeScale = 1f;
	}

	public static class Screen
	{
		/// <summary>
		/// The size is a fixed 800 by 480 unless assigned; Unity's Screen.width and height are
		/// read-only and give the real screen's size in pixels.
		/// </summary>
		public static int width = 800;
		public static int height = 480;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown;
		public static bool autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		public static int loadedLevel;
		public static string loadedLevelName = "";
		/// <summary>
		/// This is always Android, whatever machine runs it; Unity reports the platform the player
		/// is actually running on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static void LoadLevel(int index) { EngineHost.RequestLoad(index); }
		public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }
		/// <summary>
		/// This only prints a line; Unity hands the URL to the system to open.
		/// </summary>
		public static void OpenURL(string url) { EngineHost.Print("[Application] open URL " + url); }
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.AddLog(message == null ? "Null" : message.ToString()); }
	}

	public static class Gizmos
	{
		// Editor-only drawing: never called at run time.
		public static Color color;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
	}

	public enum EventType { MouseDown, MouseUp, Repaint, Layout }
	public class Event
	{
		public static Event current;
		public EventType type;
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space, Delete,
		UpArrow, DownArrow, LeftArrow, RightArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Menu
	}

	public static class Input
	{
		// Two fingers. While finger 0 is down, mouse button 0 is down too (Unity on Android emulates the
		// mouse from the first touch). A touch is still reported, as Ended, on the frame it lifts.
		static readonly bool[] down = new bool[2], wasDown = new bool[2];
		static readonly Vector2[] pos = new Vector2[2], lastPos = new Vector2[2];
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> frameKeys = new HashSet<KeyCode>();
		static Touch[] frameTouches = new Touch[0];
		static bool frameDown, frameWasDown;
		static Vector2 frameMouse;

		internal static void SetTouch(int finger, bool isDown, float x, float y)
		{
			down[finger] = isDown;
			if (isDown) pos[finger] = new Vector2(x, y);
		}
		internal static void SetKey(KeyCode key, bool isDown) { if (isDown) keys.Add(key); else keys.Remove(key); }
		internal static void Clear()
		{
			for (int i = 0; i < 2; i++) { down[i] = wasDown[i] = false; pos[i] = lastPos[i] = new Vector2(0f, 0f); }
			keys.Clear(); lastKeys.Clear(); pressed.Clear(); released.Clear(); frameKeys.Clear();
			frameTouches = new Touch[0];
			frameDown = frameWasDown = false;
		}

		internal static void BeginFrame()
		{
			List<Touch> touches = new List<Touch>();
			for (int i = 0; i < 2; i++)
			{
				if (!down[i] && !wasDown[i]) continue;
				TouchPhase phase = !wasDown[i] ? TouchPhase.Began : !down[i] ? TouchPhase.Ended
					: pos[i].x != lastPos[i].x || pos[i].y != lastPos[i].y ? TouchPhase.Moved : TouchPhase.Stationary;
				touches.Add(new Touch { fingerId = i, position = pos[i], phase = phase });
			}
			frameTouches = touches.ToArray();
			frameDown = down[0]; frameWasDown = wasDown[0];
			frameMouse = pos[0];
			pressed.Clear(); released.Clear(); frameKeys.Clear();
			foreach (KeyCode k in keys) { frameKeys.Add(k); if (!lastKeys.Contains(k)) pressed.Add(k); }
			foreach (KeyCode k in lastKeys) if (!keys.Contains(k)) released.Add(k);
		}
		internal static void EndFrame()
		{
			for (int i = 0; i < 2; i++) { wasDown[i] = down[i]; lastPos[i] = pos[i]; }
			lastKeys.Clear();
			lastKeys.UnionWith(keys);
		}

		public static Vector3 mousePosition { get { return new Vector3(frameMouse.x, frameMouse.y, 0f); } }
		public static bool GetMouseButton(int button) { return button == 0 && frameDown; }
		public static bool GetMouseButtonDown(int button) { return button == 0 && frameDown && !frameWasDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && !frameDown && frameWasDown; }
		public static int touchCount { get { return frameTouches.Length; } }
		public static Touch GetTouch(int index) { return frameTouches[index]; }
		public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
		public static bool GetKey(KeyCode key) { return frameKeys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return released.Contains(key); }
	}

	public enum iPhoneOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum iPhoneScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight }
	public static class iPhoneInput
	{
		/// <summary>
		/// It stays LandscapeLeft unless code assigns it; Unity's iPhoneInput.orientation is
		/// read-only and follows how the device is held.
		/// </summary>
		public static iPhoneOrientation orientation = iPhoneOrientation.LandscapeLeft;
	}
	public static class iPhoneSettings
	{
		/// <summary>
		/// This is a plain field here; in Unity, assigning it turns the screen to that orientation.
		/// </summary>
		public static iPhoneScreenOrientation screenOrientation = iPhoneScreenOrientation.LandscapeLeft;
	}
	public static class iPhoneKeyboard
	{
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
	}
}
