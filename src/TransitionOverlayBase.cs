/*
 * Fades every renderer in renderers between transparent and opaque over 0.25 s. timeCounter runs
 * from 0 to fadeTime, and the alpha is timeCounter divided by fadeTime. fadeIn and fadeOut only
 * set flags; Update advances the counter each frame and writes the alpha into each renderer,
 * keeping its RGB. At the end of a fade it clamps the counter, clears the flag and raises
 * fadeComplete. setAlpha jumps to a value at once and also raises fadeComplete.
 */
using UnityEngine;
using System;

public abstract class TransitionOverlayBase : MonoBehaviour
{
    private const float fadeTime   = 0.25f;
    private const float minPauseTime = 0.0f;

    public Action fadeComplete;

    public SpriteRenderer[] renderers;

    private float  timeCounter;
    public  bool   fadingIn;
    public  bool   fadingOut;

	private int frameSkip;

    public float CurrentAlpha
    {
        // For example, a counter of 0.125 gives 0.5.
        get { return timeCounter / fadeTime; }
    }

    public virtual void init()
    {
        // Starts at full in counter terms; the renderer colors are not touched until a fade or
        // setAlpha.
        timeCounter = fadeTime;
    }

    protected virtual void Update()
    {
		if (frameSkip > 0) {
			frameSkip--;
			return;
		}

        // fadingIn is tested first, so if both flags are set the fade-in runs.
        if (fadingIn == true)
        {
            timeCounter += Time.deltaTime;
            float a = timeCounter / fadeTime;
            foreach(SpriteRenderer s in renderers)
            {
                Color rColor = s.color;
                s.color = new Color(rColor.r, rColor.g, rColor.b, a);
            }
            if (timeCounter >= fadeTime)
            {
                timeCounter = fadeTime;
                fadingIn = false;
                if (fadeComplete != null) fadeComplete();
            }
        } 
        else if (fadingOut == true)
        {
            timeCounter -= Time.deltaTime;
            float a = timeCounter / fadeTime;
            foreach(SpriteRenderer s in renderers)
            {
                Color rColor = s.color;
                s.color = new Color(rColor.r, rColor.g, rColor.b, a);
            }
            if (timeCounter <= minPauseTime)
            {
                timeCounter = minPauseTime;
                fadingOut = false;
				// Subclass cleanup runs before fadeComplete listeners react.
				handleFadedOut();
                if (fadeComplete != null) fadeComplete();
            }                
        }
    }

	public virtual void handleFadedOut()
	{
	}

    public virtual void setAlpha(float a)
    {
        foreach(SpriteRenderer s in renderers)
        {
            Color rColor = s.color;
            s.color = new Color(rColor.r, rColor.g, rColor.b, a);
        }            
        // Keeps the counter consistent with the alpha just set, so a later fade continues from it;
        // 0.5 stores 0.125.
        timeCounter = a * fadeTime;
        fadingIn = false;
        fadingOut = false;
        if (fadeComplete != null) fadeComplete();            
    }

    public virtual void fadeIn()
    {
        fadingIn = true;
        fadingOut = false;
    }

    public virtual void fadeOut()
    {
        fadingOut = true;
        fadingIn = false;
		// Update skips five frames before the fade-out starts, holding the current alpha
		// meanwhile.
		frameSkip = 5;
    }
}
