/*
 * Keeps a single transition overlay across scene loads: the first instance registers itself and
 * persists, and any later one destroys itself. It adds two things to the base fade. One is a
 * background sprite and color set through static SetBackground and applied on init, on fade in and
 * on every setAlpha. The other is a loading animation that runs while the overlay shows and stops
 * when alpha is set to 0 or a fade-out ends.
 */
using UnityEngine;

public class TransitionOverlay : TransitionOverlayBase
{
	/// <summary>
	/// Static so a background can be chosen before the overlay exists. A null sprite leaves the
	/// renderer's own sprite and color in place.
	/// </summary>
	private static Sprite sBackgroundSprite = null;
	private static Color  sBackgroundColor  = Color.white;

	public SpriteRenderer backgroundSprite;
	public GameObject     loadingAni;

	private static TransitionOverlay instance_ = null;

	public void Awake()
	{
		if (instance_ != null)
		{
			Debug.LogError("Istantiating second TransitionOverlay, self-destructing");
			Destroy(gameObject);
		}
		else
		{
			instance_ = this;
			name = "TransitionOverlay";
			DontDestroyOnLoad(gameObject);
		}
	}

	public void OnDestroy()
	{
		// Only the registered instance clears the slot, so a self-destroying duplicate does not
		// unregister the live one.
		if (instance_ == this)
		{
			instance_ = null;
		}
	}

	public static void SetBackground(Sprite s, Color c)
	{
		sBackgroundSprite = s;
		sBackgroundColor  = c;
	}

	public static void SetBackground(Sprite s)
	{
		SetBackground(s, Color.white);
	}

	public override void init()
	{
		base.init();
		SetBackgroundSprite();
	}

	public override void fadeIn()
	{
		StartLoadingAni();
		SetBackgroundSprite();
		base.fadeIn();
	}

	public override void setAlpha(float a)
	{
		SetBackgroundSprite();
		if (a == 0.0f) {
			StopLoadingAni();
		} else {
			StartLoadingAni();
		}
		base.setAlpha(a);
	}

	public override void handleFadedOut()
	{
		StopLoadingAni();
	}
		
	private void SetBackgroundSprite()
	{
		if (sBackgroundSprite != null)
		{
			backgroundSprite.sprite = sBackgroundSprite;
			backgroundSprite.color  = sBackgroundColor;
		}
	}

	private void StartLoadingAni()
	{
		if (loadingAni != null && !loadingAni.activeSelf)
		{
			loadingAni.SetActive(true);
		}
	}

	private void StopLoadingAni()
	{
		if (loadingAni != null && loadingAni.activeSelf)
		{
			loadingAni.SetActive(false);
		}
	}
}
