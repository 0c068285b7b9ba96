using UnityEngine;

/// <summary>
/// Small maths helpers and extension methods shared by the tweens, the windows and the game.
/// </summary>
public static class Util {
	/// <summary>
	/// The larger of the two: value never goes below min.
	/// </summary>
	public static float Min(float value, float min) {
		return value < min ? min : value;
	}
	/// <summary>
	/// The smaller of the two: value never goes above max.
	/// </summary>
	public static float Max(float value, float max) {
		return value > max ? max : value;
	}
	/// <summary>
	/// Unclamped; t outside 0..1 extrapolates.
	/// </summary>
	public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
		return a*(1-t) + b*t;
	}
	/// <summary>
	/// Eases in and out on 0..1: 0 stays 0, 0.5 stays 0.5, 1 stays 1.
	/// </summary>
	public static float Smooth(float t) {
		return t*t*(3F - 2F*t);
	}
	public static Vector2 ToVector2(Vector3 v) {
		return new Vector2(v.x, v.y);
	}
	/// <summary>
	/// The unit vector at that many degrees from +x, counter-clockwise: "0" is right, "90" up.
	/// </summary>
	public static Vector3 DirectionPreset(string degrees) {
		float angle = float.Parse(degrees) * Mathf.Deg2Rad;
		return new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0F);
	}
	/// <summary>
	/// From 0..255 channels, e.g. (255, 53, 53, 255), to a Color.
	/// </summary>
	public static Color ConvertColor(float r, float g, float b, float a) {
		return new Color(r/255F, g/255F, b/255F, a/255F);
	}
	public static Vector3 SetX(this Vector3 v, float x) {
		v.x = x;
		return v;
	}
	public static Vector3 SetY(this Vector3 v, float y) {
		v.y = y;
		return v;
	}
	public static Color SetAlpha(this Color c, float a) {
		c.a = a;
		return c;
	}
}
