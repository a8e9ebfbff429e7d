// Stand-in for the bitmap-font text renderer (a ScriptableObject asset): measures text from its
// length and size, and records each rendered text among the frame's GUI draws (EngineHost.RecordDraw,
// kind "font") with its place (GUI space, y down), size and colour. Written from ChickenHud and
// LevelsBrowser.
using UnityEngine;

public class BitmapFont : ScriptableObject
{
	public enum TextAnchor { UpperLeft, UpperCenter }

	const float Advance = 0.5f;   // glyph width as a fraction of the size (a plain fixed-width face)

	public Color Color = Color.white;

	public Vector2 CalculateSize(string text, float size)
	{
		return new Vector2((text == null ? 0 : text.Length) * size * Advance, size);
	}

	// Draws with its upper-left corner at the position; the outline adds no width here.
	public void Render(Vector2 position, string text, float size, int outlineSize) { Render(position, text, size, TextAnchor.UpperLeft); }

	public void Render(Vector2 position, string text, float size, TextAnchor anchor)
	{
		Vector2 s = CalculateSize(text, size);
		float x = anchor == TextAnchor.UpperCenter ? position.x - s.x * 0.5f : position.x;
		EngineHost.RecordDraw("font", name, text, new Rect(x, position.y, s.x, s.y), Color);
	}
}
