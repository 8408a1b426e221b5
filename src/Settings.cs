using UnityEngine;

/// <summary>
/// Device-dependent settings, read from the screen. Screens 960 pixels wide and up are the
/// high-resolution ones: their textures carry the "@2x" suffix and the GUI is drawn at scale 2.
/// </summary>
public static class Settings
{
	public static int Quality => Screen.width >= 960 ? 3 : 2;
	public static float Scale => Screen.width >= 960 ? 2 : 1;
	public static string Suffix => Scale > 1 ? "@2x" : "";
	/// <summary>163 is the baseline screen density that every gesture threshold is measured at.</summary>
	public static float DPI => Screen.dpi > 0 ? Screen.dpi : 163;
	/// <summary>This is the free edition.</summary>
	public static bool IsPro => false;
}
