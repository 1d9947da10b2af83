/*
 * Holds login platform names as static strings, each equal to its field name; None marks no
 * platform.
 */
using UnityEngine;

public class LoginPlatform
{
	public static string GarteNo = "GarteNo";
	public static string GameCenter = "GameCenter";
	public static string Facebook = "Facebook";
	public static string GooglePlus = "GooglePlus";
	public static string None = "None";
}
