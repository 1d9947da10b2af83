/*
 * Static tuning numbers shared across the game, plus three layer masks computed on first read and
 * then cached. Each mask holds a single bit, shifted by the layer's index. A cached value of 0
 * means not yet computed, so the lookup by layer name runs at most once per mask while it gives a
 * nonzero result.
 */
using UnityEngine;

public class GameConfig
{
	public GameConfig()
	{
	}
	
	/// <summary>
	/// WorldDomHUD uses this value, or fanChallengeTime, as its half length depending on the game
	/// mode.
	/// </summary>
	public static int worldDomTime = 45;
	public static int allStarTime = 60;
	public static int allStarBoughtTime = 30;
	public static int allStarCountDownInterval = 30;
	public static int fanChallengeTime = 45;
	public static int goalScore = 4000;
	public static int goalTime = 2;
	public static int saveScore = 500;
	public static int hitPostScore = 200;
	public static int hitBallScore = 100;
	public static int numberOfWorldDomForUpsell = 5;
	public static int topDogNumGames = 10;
	public static int numGoldenBalls = 10;
	public static int numMissedBalls = 3;
	
	public static string stickHomeId = "StickHome";
	public static string stickAwayId = "StickAway";


	static int _hudLayerMask;
	public static int hudLayerMask
	{
		get
		{
			if (_hudLayerMask == 0)
			{
				// A layer index of 8 gives the mask 1 << 8 = 256.
				_hudLayerMask = 1 << LayerMask.NameToLayer(LayerNames.HUDLayer);
			}
			return _hudLayerMask;
		}
	}
	
	static int _pitchLayerMask;
	public static int pitchLayerMask
	{
		get
		{
			if (_pitchLayerMask == 0)
			{
				_pitchLayerMask = 1 << LayerMask.NameToLayer(LayerNames.PitchLayer);
			}
			return _pitchLayerMask;
		}
	}

	static int _clickableMaskLayerMask;
	public static int clickableMaskLayerMask
	{
		get
		{
			if (_clickableMaskLayerMask == 0)
			{
				_clickableMaskLayerMask = 1 << LayerMask.NameToLayer(LayerNames.ClickableMaskLayer);
			}
			return _clickableMaskLayerMask;
		}
	}
}
