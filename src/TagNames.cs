/*
 * Holds tag strings as static fields so code can compare or find objects by tag without repeating
 * literals.
 */
using UnityEngine;

public class TagNames
{
	// Tag names
	public TagNames ()
	{
	}

	public static string Ball = "Ball";
	public static string Defender = "Defender";
	public static string MenuCamera = "MenuCamera";
	public static string Pitch = "Pitch";
	public static string Goal = "Goal";
	public static string Post = "Post";
	public static string Stadium = "Stadium";
	public static string CrossBar = "CrossBar";
}
