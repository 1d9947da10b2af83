/*
 * Fades the alpha of every listed SpriteRenderer over fadeTime (1 s), driven by Update.
 * timeCounter holds elapsed fade time and alpha is timeCounter / fadeTime. fadeOut waits five
 * frames before alpha starts to drop, then calls the handleFadedOut hook once it reaches 0.
 * setAlpha jumps to a value and stops any fade.
 */
using UnityEngine;

public class MenuBackground : MonoBehaviour {

    private const float fadeTime = 1;
    public GameObject backgroundOverlay;
    private float timeCounter;
    public bool fadingIn;
    public bool fadingOut;

    private int frameSkip = 0;

    public SpriteRenderer[] renderers;

    /// <summary>
    /// Derived from timeCounter, so for example 0.25 s elapsed gives 0.25.
    /// </summary>
    public float CurrentAlpha
    {
        get
        {
            return timeCounter/fadeTime;
        }
    }

	// Use this for initialization
    public void Start()
    {
        hideOverlay();
        timeCounter = 0;
	}

    public void showOverlay(bool show)
    {
        if (backgroundOverlay != null)
        {
            backgroundOverlay.SetActive(show);
        }
    }

    public void hideOverlay()
    {
        showOverlay(false);
    }
    
    public void showOverlay()
    {
        showOverlay(true);
    }
	
	// Update is called once per frame
	protected virtual void Update () {
        // The frame delay applies to both fades, but only fadeOut sets it.
        if (frameSkip > 0)
	        frameSkip--;
        else if (fadingIn)
        {
            // At 0.016 s per frame, 30 frames give timeCounter 0.48 and alpha 0.48; once fadeTime
            // is passed, the counter is clamped and the fade stops.
            timeCounter += Time.deltaTime;
            float alpha = timeCounter / fadeTime;
            foreach (SpriteRenderer sr in renderers)
            {
                Color color = sr.color;
                sr.color = new Color(color.r, color.g, color.b, alpha);
            }
            if (timeCounter >= fadeTime)
            {
                timeCounter = fadeTime;
                fadingIn = false;
            }
        }
        else if (fadingOut)
        {
            // Counts back toward 0, so a fade-out started at alpha 1 takes 1 s after the frame
            // delay.
            timeCounter -= Time.deltaTime;
            float alpha = timeCounter / fadeTime;
            foreach (SpriteRenderer sr in renderers)
            {
                Color color = sr.color;
                sr.color = new Color(color.r, color.g, color.b, alpha);
            }
            if (timeCounter <= 0 )
            {
                timeCounter = 0;     
                fadingOut = false;
                handleFadedOut();
            }
        }
	}

    public virtual void handleFadedOut()
    {
    }

    public virtual void setAlpha(float a)
    {
       foreach (SpriteRenderer sr in renderers)
        {
            Color color = sr.color;
            sr.color = new Color(color.r, color.g, color.b, a);
        }
        // Keeps timeCounter in step with the new alpha, so a later fade continues from a; for
        // example, a 0.5 starts fadeOut halfway.
        timeCounter = a * fadeTime;
        fadingIn = false;
        fadingOut = false;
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
        // Update skips five calls before alpha starts to fall.
        frameSkip = 5;
    }
}
