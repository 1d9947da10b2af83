/*
 * Static helpers for a Unity game: time and version formatting, color conversion, Unix time, debug
 * drawing, timed pauses, interstitial pacing and a store link. The debug primitives and time
 * pauses run coroutines on EntityManager.instance, so that object must exist and stay active until
 * they finish. The interstitial checks share two counters kept in SettingsStore.
 * shouldShowInterstitial records the game count whenever it returns true, while
 * willShowInterstitial predicts the next answer without writing anything. The private formatTime00
 * and formatTime000 pad every time string built here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Unibill.Impl;

public class StickUtil
{
	/// <summary>
	/// Built once at class load through hexToColor, so it is fully opaque.
	/// </summary>
	public static Color greenColor = hexToColor("94D532");
	public StickUtil ()
	{
	}
	public static float iOSVersion {
		get {
			float version = -1;
			// Example: "iPhone OS 7.1" becomes "7.1", giving 7 here and 1 from iOSSubVersion at
			// index 2. The stripped string needs at least one character here and at least three
			// there.
			string systemOS = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
			// When the character is not a digit, TryParse sets version to 0, so the -1 is not
			// returned.
			float.TryParse(systemOS.Substring(0,1), out version);
			return version;
		}
	}
	
	public static float iOSSubVersion
	{
		get {
			float version = -1;
			string systemOS = SystemInfo.operatingSystem.Replace("iPhone OS ", string.Empty);
			float.TryParse(systemOS.Substring(2,1), out version);
			return version;
		}
	}
	
	public static int randomRangeWithExclusion(int min, int max, int exclude) {
		// The int overload of Range excludes max, so results lie in [min, max). Values equal to
		// exclude are drawn again.
		int rand = UnityEngine.Random.Range (min, max);
		while (rand == exclude) {
			rand = UnityEngine.Random.Range (min, max);
		}
		return rand;
	}
	
	public static string streamingAssetsPath {
		get {
			if (Application.platform == RuntimePlatform.Android) {
				// On Android the streaming assets sit inside the packaged archive, so a jar: URL
				// into dataPath is built. Other platforms get a plain file URL.
				return "jar:file://" + Application.dataPath + "!/assets";
			} else {
				return "file://" + Application.streamingAssetsPath;
			}
		}
	}
	
	
	public static string formatTime(float time) {
		int seconds = Mathf.FloorToInt (time);
		int minutes = Mathf.FloorToInt(seconds / 60.0f);
		int secs = seconds % 60;
		// Example: 75.25 gives seconds 75, minutes 1, secs 15 and milliseconds 250, formatted as
		// "1.15.250".
		int milliseconds = (int) ((time - seconds) * 1000.0f);
		
		return minutes + "." + formatTime00(secs) + "." + formatTime000(milliseconds);
	}
	
	public static string formatTimeSecondsAndMilliseconds(float time) {
		int seconds = Mathf.FloorToInt (time);
		int milliseconds = (int) ((time - seconds) * 1000.0f);
		
		// Seconds are not wrapped at 60, so 75.5 gives "75.500".
		return formatTime00(seconds) + "." + formatTime000(milliseconds);
	}
	
	public static string formatTimeSeconds(float time) {
		int seconds = Mathf.FloorToInt (time);
		
		// Whole seconds followed by a double-quote mark, so 12.9 gives 12".
		return seconds.ToString() + "\"";
	}
	
	public static void setVertexColor(Mesh mesh, Color color) {
		int numVerts = mesh.vertices.Length;
		// The array needs one entry per vertex because Mesh.colors must match the vertex count.
		Color[] colors = new Color[numVerts];
		for (int i = 0; i < numVerts; i++) {
			colors[i] = color;
		}
		
		mesh.colors = colors;
	}
	
	public static bool isIPadRetina() {
		return true;
	}	
	
	public static bool isIphone4() {
		return false;
	}
	
	public static Color hexToColor(string hex) {
		byte r = byte.Parse (hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte g = byte.Parse (hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte b = byte.Parse (hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		// Color32 converts implicitly to Color. Characters after the sixth are ignored, and alpha
		// is always 255.
		return new Color32(r,g,b,255);
	}
	
	public static string colorToHex(Color c) {
		int r =  (int) (255 * c.r);
		int g =  (int) (255 * c.g);
		int b =  (int) (255 * c.b);
		int a =  (int) (255 * c.a);
		// Writes four uppercase two-digit hex bytes in RGBA order, so the result has eight
		// characters and includes alpha, unlike the input hexToColor reads.
		return string.Format("{0:X02}{1:X02}{2:X02}{3:X02}", r, g, b, a);
	}
	
	public static string formatPassword(string password) {
		string retString = string.Empty;
		for (int i = 0; i < password.Length; i++) {
			// Adds one asterisk per character, so an empty password gives an empty string.
			retString += "*";
		}
		return retString;
	}
	
	public static string formatFanChallengeTime(long time, bool noDays = false) {
		int timeRemaining = Mathf.FloorToInt (time);
		
		int tempTime = timeRemaining;
		// Example: 90061 seconds gives 1 day, leaving 3661, then 1 hour, leaving 61, then 1 minute
		// and 1 second, so the result is "01:01:01:01". With noDays the day count is dropped
		// rather than added to hours, so the result is "01:01:01".
		int days = Mathf.FloorToInt(tempTime / (60.0f*60.0f*24.0f));
		tempTime -= days * (60 * 60 * 24);
		
		int hours = Mathf.FloorToInt(tempTime / (60.0f*60.0f));
		tempTime -= hours * (60 * 60);
		
		int minutes = Mathf.FloorToInt(tempTime / (60.0f));
		tempTime -= minutes * (60);
		
		int seconds = Mathf.FloorToInt(tempTime);
		
		if (noDays) {
			return formatTime00(hours) + ":" + formatTime00(minutes) + ":" + formatTime00(seconds);
		} else {
			return formatTime00(days) + ":" + formatTime00(hours) + ":" + formatTime00(minutes) + ":" + formatTime00(seconds);
		}
	}
	
	/// <summary>
	/// Does the same day/hour/minute/second breakdown as formatFanChallengeTime but returns the
	/// parts through ref parameters.
	/// </summary>
	public static void parseTime(long time, ref int days, ref int hours, ref int minutes, ref int seconds) {
		int timeRemaining = Mathf.FloorToInt (time);
		
		int tempTime = timeRemaining;
		days = Mathf.FloorToInt(tempTime / (60.0f*60.0f*24.0f));
		tempTime -= days * (60 * 60 * 24);
		
		hours = Mathf.FloorToInt(tempTime / (60.0f*60.0f));
		tempTime -= hours * (60 * 60);
		
		minutes = Mathf.FloorToInt(tempTime / (60.0f));
		tempTime -= minutes * (60);
		
		seconds = Mathf.FloorToInt(tempTime);
	}
	
	/// <summary>
	/// Pads 0 to 9 to two digits. Larger values are left unchanged, so 100 yields three characters.
	/// </summary>
	private static string formatTime00(int time) {
		if (time == 0) {
			return "00";
		} else if (time < 10) {
			return "0" + time;
		} else {
			return time.ToString();
		}
	}
	
	/// <summary>
	/// Pads to three digits, matching the millisecond fields above.
	/// </summary>
	private static string formatTime000(int time) {
		if (time == 0) {
			return "000";
		} else if (time < 10) {
			return "00" + time;
		} else if (time < 100) {
			return "0" + time;
		} else {
			return time.ToString();
		}
	}
	
	public static uint getUnixEpochNow() {
		TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// The cast drops fractional seconds.
		return (uint)timeSpan.TotalSeconds;
	}

	/// <summary>
	/// For ten seconds, draws a square centred on position and perpendicular to normal, with both
	/// diagonals and a red ray along normal.
	/// </summary>
	public static void debugDrawPlane(Vector3 position, Vector3 normal) {
		Vector3 cornerOffset = Vector3.zero;
		// The cross product with forward is zero when normal points along forward, so up is used
		// in that case. Each half-diagonal is as long as normal.
		if (normal.normalized != Vector3.forward)
			cornerOffset = Vector3.Cross(normal, Vector3.forward).normalized * normal.magnitude;
		else
			cornerOffset = Vector3.Cross(normal, Vector3.up).normalized * normal.magnitude;		

		Vector3 corner0 = position + cornerOffset;
		Vector3 corner2 = position - cornerOffset;
		// Rotating the offset a quarter turn about normal gives the square's other diagonal.
		Quaternion quarterTurn = Quaternion.AngleAxis(90.0f, normal);
		cornerOffset = quarterTurn * cornerOffset;
		Vector3 corner1 = position + cornerOffset;
		Vector3 corner3 = position - cornerOffset;
		
		Debug.DrawLine(corner0, corner2, Color.green, 10.0f);
		Debug.DrawLine(corner1, corner3, Color.green, 10.0f);
		Debug.DrawLine(corner0, corner1, Color.green, 10.0f);
		Debug.DrawLine(corner1, corner2, Color.green, 10.0f);
		Debug.DrawLine(corner2, corner3, Color.green, 10.0f);
		Debug.DrawLine(corner3, corner0, Color.green, 10.0f);
		Debug.DrawRay(position, normal, Color.red, 10.0f);
	}
	
	public static void debugDrawPoint(float posx, float posy, float size, Color color, float time) {
		// Creates a square quad on the HUD layer, colours it through its vertices, and destroys it
		// after time seconds.
		GameObject point = GameObject.CreatePrimitive(PrimitiveType.Quad);
		point.layer = LayerMask.NameToLayer(LayerNames.HUDLayer);
		point.renderer.material = Resources.Load<Material>("Debug/VertexColor_Material");
		point.transform.position = new Vector3(posx, posy, 0.0f);
		point.transform.localScale = new Vector3(size, size, 0.0f);
		setVertexColor(point.GetComponent<MeshFilter>().mesh, color);
		
		// The removal coroutine runs on EntityManager.instance, which must stay active for the
		// quad to be destroyed.
		EntityManager.instance.StartCoroutine(removeDebugPrimitive(point, time));
	}
	
	public static void debugDrawHLine(float startx, float endx, float y, float width, Color color, float time) {
		float length = endx - startx;
		float objWidth = width;
		
		// The quad is centred on the midpoint, so its x scale is the length and its y scale is the
		// thickness. debugDrawVLine swaps these roles.
		float posx = startx + length / 2.0f;
		float posy = y;
		
		debugDrawLine(posx, posy, length, objWidth, color, time);
	}
	
	public static void debugDrawVLine(float starty, float endy, float x, float width, Color color, float time) {
		float length = width;
		float objHeight = endy - starty;
		
		float posx = x;
		float posy = starty + objHeight / 2.0f;
		
		debugDrawLine(posx, posy, length, objHeight, color, time);
	}
	
	private static void debugDrawLine(float posx, float posy, float scalex, float scaley, Color color, float time) {
		GameObject line = GameObject.CreatePrimitive(PrimitiveType.Quad);
		line.layer = LayerMask.NameToLayer(LayerNames.HUDLayer);
		line.renderer.material = Resources.Load<Material>("Debug/VertexColor_Material");
		line.transform.position = new Vector3(posx, posy, 0.0f);
		line.transform.localScale = new Vector3(scalex, scaley, 0.0f);
		setVertexColor(line.GetComponent<MeshFilter>().mesh, color);
		
		EntityManager.instance.StartCoroutine(removeDebugPrimitive(line, time));
	}
	
	private static IEnumerator removeDebugPrimitive(GameObject primitive, float time) {
		yield return new WaitForSeconds(time);
		UnityEngine.Object.Destroy(primitive);	
	}
	
	public static void pauseTime(int frames) {
		// Freezes game time for the given number of rendered frames, then sets the scale back to 1
		// rather than to any earlier value.
		Time.timeScale = 0;
		// StartCoroutine runs resumeTime up to its first yield immediately, so with frames of zero
		// or less the time scale is back to 1 before this method returns.
		EntityManager.instance.StartCoroutine(resumeTime(frames));
	}
	
	private static IEnumerator resumeTime(int frames) {
		int numFrames = 0;
		while (numFrames < frames) {
			// Yielding null waits one frame whatever the time scale is, so the count still
			// advances while time is frozen.
			yield return null;
			numFrames++;
		}
		Time.timeScale = 1.0f;
	}
	
	public static DateTime dateFromUnixEpoch(uint timestamp) {
		DateTime dateTime = new DateTime(1970,1,1,0,0,0, DateTimeKind.Utc);
		dateTime = dateTime.AddSeconds(timestamp);
		return dateTime;
	}
	
	public static string httpDate(uint timestamp) {
		DateTime date = dateFromUnixEpoch(timestamp);
		// The "R" pattern formats the date in RFC 1123 form in GMT, as used in HTTP headers.
		return date.ToString("R");
	}

	public static Vector3 screenToCameraCoordinates(Vector2 screenPosition) {
		
		// get x, y in normalized space between (-1, 1), where 0 is screen width / 2
		float x = (screenPosition.x - Screen.width * 0.5f) / (Screen.width * 0.5f);
		float y = (screenPosition.y - Screen.height * 0.5f) / (Screen.height * 0.5f);
		
		// scale based on how wide the ortho camera is
		float cameraX = x * Dimensions.displayWidth * 0.5f;
		float cameraY = y * Dimensions.displayHeight * 0.5f;
		
		// The Vector2 widens to Vector3 with z = 0. Example: with a width of 800, an x of 600 maps
		// to 0.5 and then to a quarter of displayWidth.
		return new Vector2(cameraX, cameraY);
		
	}
	
	public static GoTween createPosTween(Transform targetObject, Vector3 targetPos) {
		// Builds a position tween using the shared ease type and duration from TweenHelper.
		GoTweenConfig posTween = new GoTweenConfig().setEaseType(TweenHelper.EASE_TYPE).position(targetPos);
		return new GoTween(targetObject, TweenHelper.TWEEN_TIME, posTween);
	}

	public static bool shouldShowInterstitial() {
		int numberOfGames = SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGames);
		int lastInterstitial = SettingsStore.retrieveSetting<int>(SettingsIds.lastInterstitial);
		
		// Example: with lastInterstitial at 0, upperBound is ((-5)/4+1)*4+5 = 5, because integer
		// division truncates toward zero, so the fifth game shows an ad. After 9 is recorded,
		// upperBound becomes 13. From 25 games on, every call returns true.
		if (numberOfGames < 5) {
			return false;
		} else if (numberOfGames >= 25) {
			SettingsStore.storeSetting(SettingsIds.lastInterstitial, numberOfGames);
			return true;
		} else {
			// convert no of games into an index at 4games interval
			int upperBound = ((lastInterstitial -5) / 4 + 1) * 4 + 5;
			if (numberOfGames >= upperBound) {
				SettingsStore.storeSetting(SettingsIds.lastInterstitial, numberOfGames);
				return true;
			}
			else {
				return false;
			}
		}
	}

	public static bool willShowInterstitial() {
		// Adds one to count the game about to be played. It stores nothing, so calling it does not
		// change later results.
		int numberOfGames = SettingsStore.retrieveSetting<int>(SettingsIds.numberOfGames) + 1;
		int lastInterstitial = SettingsStore.retrieveSetting<int>(SettingsIds.lastInterstitial);

		if (numberOfGames < 5) {
			return false;
		} else if (numberOfGames >= 25) {
			return true;
		} else {
			// convert no of games into an index at 4games interval
			int upperBound = ((lastInterstitial -5) / 4 + 1) * 4 + 5;
			if (numberOfGames >= upperBound) {
				return true;
			}
			else {
				return false;
			}
		}
	}
	
	public static void linkOutToRateApp() {
		// The rated flag is stored before the platform check, so on other billing platforms the
		// flag is set but no link opens.
		SettingsStore.storeSetting (SettingsIds.hasRatedGame, true);
		
		if(Unibiller.BillingPlatform == BillingPlatform.GooglePlay) {
			Application.OpenURL("market://details?id=" + "com.garteno.ixrobex");
		} else if(Unibiller.BillingPlatform == BillingPlatform.AmazonAppstore) {
			Application.OpenURL("amzn://apps/android?p=" + "com.garteno.ixrobex");
		}
	}
	
	public static int versionAsInt(string version)
	{
		int value = 0;
		string[] versionArray = version.Split('.');
		if (versionArray.Length >= 3) {
			try {
				// Example: "1.2.3" gives 10203. Parts beyond the third are ignored. Fewer than
				// three parts return 0 with no warning, and non-numeric parts log a warning and
				// return 0.
				value = (10000 * (int.Parse(versionArray[0]))) + (100 * (int.Parse(versionArray[1]))) + (int.Parse(versionArray[2]));
			}
			catch (Exception e) {
				Debug.LogWarning("Failed to parse ints from version string '"+version+"', defaulting to zero\nException was: " + e.Message);
			}
		}
		return value;
	}
}
