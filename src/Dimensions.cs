using UnityEngine;

public class Dimensions
{
	public static int cameraOrthographicSize {
		get {
			return displayHeight / 2;
		}
	}

	public static int deviceWidth;
	public static int deviceHeight;

	public static float deviceDpi;
	public static float aspectRatio;
	public static float screenSize;

	// screenWidth and screenHeight are the actual number of pixels divided up for the game
	private static int coreWidth = 1280;
	private static int coreHeight = 1920;

	private static int maxWidth = 1536;
	private static int maxHeight = 2280;

	// these two properties correspond to the pixel dimensions of the display
	public static int displayWidth;
	public static int displayHeight;

	public static bool isTablet;

	// these are the corners of the display
	public static int top;
	public static int bottom;
	public static int left;
	public static int right;

	// gets you from screen units to display pixels
	public static float scale;

	// Setting if SD content should be used.  Set at startup during SmartResolution
	public static bool useSD;

	// Auto detection if device is better off with SD graphics.
	public static bool preferSD;

	public static int screenWidth {
		get {return displayWidth;}
	}

	public static int screenHeight {
		get {return displayHeight;}
	}

	/// <summary>
	/// Must run before any other member is read, since every derived field here is set only by this
	/// call.
	/// </summary>
	public static void Init(int width, int height, float dpi)
	{
		deviceWidth = width;
		deviceHeight = height;
		deviceDpi = dpi;

		aspectRatio = (float)deviceHeight / (float)deviceWidth;
		// Diagonal length in pixels divided by dpi gives the physical diagonal in inches; a dpi of
		// zero makes this infinite, so the tablet branch is taken.
		screenSize = Mathf.Sqrt(deviceHeight * deviceHeight + deviceWidth * deviceWidth) / deviceDpi;

        // THIS IS THE FORMULA FOR HD
        float widthScale = (float)coreWidth / (float)deviceWidth;
        float heightScale = (float)coreHeight / (float)deviceHeight;
        // Takes the larger ratio so that the whole 1280 x 1920 core area fits on both axes; for
        // example, 640 x 960 gives 2.0 on each axis.
        scale = (widthScale > heightScale) ? widthScale : heightScale;

        // Above 5.5 inches the display may grow to 1536 x 2280, but scale is only ever raised
        // here, never lowered.
        if (screenSize > 5.5f)
        {
            // THIS IS THE FORMULA FOR 7" TABLETS
            widthScale = (float)maxWidth / (float)deviceWidth;
            heightScale = (float)maxHeight / (float)deviceHeight;
            float tabletDisplayScalar = (widthScale < heightScale) ? widthScale : heightScale;
            if (tabletDisplayScalar > scale)
            {
                scale = tabletDisplayScalar;
            }
            isTablet = true;
        }
        else
        {
            isTablet = false;
        }


		displayWidth = Mathf.RoundToInt(deviceWidth * scale);
		displayHeight = Mathf.RoundToInt(deviceHeight * scale);

		useSD = false;

		// A scale of 2 or more means each device pixel covers at least two display units, so HD
		// detail would not be visible.
		preferSD = scale >= 2f;
		Debug.Log("Your device prefers " + ((preferSD) ? "SD" : "HD") + " graphics");

		// The origin sits at the centre; with a height of 1920, top is 960 and bottom is -960.
		top = displayHeight / 2;
		bottom = top - displayHeight;
		right = displayWidth / 2;
		left = right - displayWidth;

		Debug.Log("Device screen = "  + deviceWidth + " x " + deviceHeight + ", Effective screeen = " + screenWidth + " x " + screenHeight + ", size = " + screenSize + "\nYour device prefers " + ((preferSD) ? "SD" : "HD") + " graphics");
	}
}
