/*
 * Runs a countdown that shows whole seconds on a label and feeds each second's fractional part to
 * a circle, then fires onCountDownEnd once. init sets the time, and Update advances it each frame
 * until it ends. initFontThenDestroy is a separate path: it shows "0" off screen for one frame and
 * then destroys the overlay.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class AllStarCountDownOverlay : Overlay
{
    public Action onCountDownEnd;
	
    public TextMesh countdownLabel;
	
	public CountdownCircle countdownCircle;
	
	private bool hasEnded;
	
	private float countdown;
    
        
    private Vector3 offScreenPos = new Vector3(2000.0f, 0f, 0f);

    public IEnumerator initFontCR()
    {
        countdown = 0.0f;
        Vector3 pos = countdownLabel.transform.position;

        countdownLabel.transform.position = offScreenPos;
        
        
        countdownLabel.text = "0";

        yield return null;

        
        countdownLabel.transform.position = pos;
        
        Destroy(gameObject);
    }

    public void initFontThenDestroy()
    {
        StartCoroutine(initFontCR());
    }
    
    public void init(float countdown)
    {
        countdownCircle.init(300.0f, 250.0f, 100);
        
        hasEnded = false;
		
		this.countdown = countdown;
    }

    void Update()
    {
        if (!hasEnded)
        {
            updateCountDown(Time.deltaTime);
        }
    }
    
    /// <summary>
    /// Example: with 2.3 s left the label shows "3" and the circle gets 0.3. Once the value reaches
    /// zero or below, the next call sets hasEnded, so the callback fires one frame later and only
    /// once.
    /// </summary>
    void updateCountDown(float time)
    {
        if (countdown > 0.0f)
        {
            countdown -= time;
			
			countdownLabel.text = Mathf.CeilToInt(countdown).ToString();
			
			float offset = countdown - (int) countdown;
			
			if (offset > 0.0f)
			{
				countdownCircle.forceUpdate(offset);
			}
        }
        else
        {
            hasEnded = true;
            
            if (onCountDownEnd != null)
            {
                onCountDownEnd();
            }
        }
    }
}
