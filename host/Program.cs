// The start: registers the scenes, loads the one asked for (default 0, as the game starts) on an
// 800 x 480 screen at a fixed 1/30 s frame, then plays typed commands from standard input.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
	const string Usage = "commands: wait S | down X Y | move X Y [S] | up | click X Y | drag X1 Y1 X2 Y2 [S] | spread | key NAME [S] | background | foreground | screen   (# comment)";
	static float fingerX = Screen.width / 2f, fingerY = Screen.height / 2f;

	public static int Main(string[] args)
	{
		Screen.width = 800;
		Screen.height = 480;
		EngineHost.FrameTime = 1f / 30f;
		Scenes.Register();
		string scene = args.Length > 0 ? args[0] : "0";
		try
		{
			int index;
			if (int.TryParse(scene, NumberStyles.Integer, CultureInfo.InvariantCulture, out index)) EngineHost.LoadLevel(index);
			else EngineHost.LoadLevel(scene);
		}
		catch (ArgumentException e)
		{
			Console.Error.WriteLine(e.Message + " (scenes: 0 LoadingScene, 1 ChickenMenuScene, 2 TutorialScene, 3 Farm)");
			return 1;
		}
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!Command(line)) Console.WriteLine(Usage);
		return 0;
	}

	/// <summary>Plays one typed command (the tests feed the game through it too); false if it is not one.</summary>
	public static bool Command(string line)
	{
		int hash = line.IndexOf('#');
		if (hash >= 0) line = line.Substring(0, hash);
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		return w.Length == 0 || Run(w);
	}

	static bool Run(string[] w)
	{
		w[0] = w[0].ToLowerInvariant();
		float[] n = new float[w.Length - 1];
		KeyCode key = KeyCode.None;
		bool keyOk = w.Length > 1 && Enum.TryParse(w[1], true, out key);
		for (int i = 1; i < w.Length; i++)
			if (!float.TryParse(w[i], NumberStyles.Float, CultureInfo.InvariantCulture, out n[i - 1]) && !(w[0] == "key" && i == 1)) return false;
		switch (w[0])
		{
			case "wait": if (n.Length != 1) return false; EngineHost.Run(n[0]); return true;
			case "down": if (n.Length != 2) return false; Down(n[0], n[1]); return true;
			case "move": if (n.Length < 2 || n.Length > 3) return false; Glide(n[0], n[1], n.Length > 2 ? n[2] : 0f); return true;
			case "up": if (n.Length != 0) return false; Up(); return true;
			case "click": if (n.Length != 2) return false; Down(n[0], n[1]); Up(); return true;
			case "drag":
				if (n.Length < 4 || n.Length > 5) return false;
				Down(n[0], n[1]); Glide(n[2], n[3], n.Length > 4 ? n[4] : 1f); Up(); return true;
			case "spread": if (n.Length != 0) return false; Spread(); return true;
			case "key":
				if (!keyOk || w.Length > 3) return false;
				EngineHost.KeyDown(key); EngineHost.Step(Frames(w.Length > 2 ? n[1] : 0f));
				EngineHost.KeyUp(key); EngineHost.Step(1); return true;
			case "background": if (n.Length != 0) return false; EngineHost.ApplicationPause(true); return true;
			case "foreground": if (n.Length != 0) return false; EngineHost.ApplicationPause(false); return true;
			case "screen": if (n.Length != 0) return false; Console.Write(EngineHost.DescribeLastFrame()); return true;
		}
		return false;
	}

	static int Frames(float seconds) { return Math.Max(1, (int)Math.Round(seconds / EngineHost.FrameTime)); }

	// down and up each take one frame, so the press and the release are each seen by a frame.
	static void Down(float x, float y) { fingerX = x; fingerY = y; EngineHost.FingerDown(x, y); EngineHost.Step(1); }
	static void Up() { EngineHost.FingerUp(); EngineHost.Step(1); }

	// The finger slides in a straight line to (x, y) over the given seconds (at least one frame).
	static void Glide(float x, float y, float seconds)
	{
		float x0 = fingerX, y0 = fingerY;
		int frames = Frames(seconds);
		for (int i = 1; i <= frames; i++)
		{
			fingerX = x0 + (x - x0) * i / frames;
			fingerY = y0 + (y - y0) * i / frames;
			EngineHost.FingerMove(fingerX, fingerY);
			EngineHost.Step(1);
		}
	}

	// Two fingers put down 40 pixels apart at the screen centre, spread to 360 apart over eight
	// frames, then lifted.
	static void Spread()
	{
		float cx = Screen.width / 2f, cy = Screen.height / 2f;
		EngineHost.FingerDown(cx - 20f, cy);
		EngineHost.SecondFingerDown(cx + 20f, cy);
		EngineHost.Step(1);
		for (int i = 1; i <= 8; i++)
		{
			EngineHost.FingerMove(cx - 20f - 20f * i, cy);
			EngineHost.SecondFingerMove(cx + 20f + 20f * i, cy);
			EngineHost.Step(1);
		}
		EngineHost.FingerUp();
		EngineHost.SecondFingerUp();
		EngineHost.Step(1);
		fingerX = cx - 180f; fingerY = cy;
	}
}
