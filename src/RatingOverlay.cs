/*
 * Shows a rating prompt with not-now and rate buttons whose click actions are exposed as
 * properties. init always shows the Android panel and message. The choice of entry point only
 * decides whether the blackout sprite appears.
 */
using UnityEngine;
using System;

public class RatingOverlay : MonoBehaviour
{
	public TextMesh         title;
	public GameObject       iOS;
	public GameObject       android;
    public TextMesh         iOSMessage;
    public TextMesh         androidMessage;
    public Button           notNowButton;
    public Button           rateGameButton;
    public SpriteRenderer blackout;

    void Update()
    {
        // The back key dismisses the prompt as not-now does.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Nothing happens if no not-now action has been set.
            if (notNowButton.click != null)
            {
                notNowButton.click();
            }
        }
    }


    public void initNoBlackout()
    {
        init (false);
    }

    public void initWithBlackout()
    {
        init (true);

    }

    void init(bool doBlackout)
    {
        // Only z is changed; x and y keep their current values.
        transform.position = new Vector3(transform.position.x, transform.position.y,-475);

        title.text = StringsStore.retrieve("ratingTitle");

		// The blackout is switched on or off on each init, so a reused prompt follows the latest
		// call.
		blackout.gameObject.SetActive(doBlackout);

        iOS.SetActive(false);
		android.SetActive(true);

        androidMessage.text = StringsStore.retrieve("androidRatingMessage");        
        notNowButton.setText(StringsStore.retrieve("notNowButton"));
        rateGameButton.setText(StringsStore.retrieve("rateGameButton"));
    }

    public Action onNotNowButtonClicked
    {
        get { return notNowButton.click; }
        set { notNowButton.click = value; }
    }
    
    public Action onRateGameButtonClicked
    {
        get { return rateGameButton.click; }
        set { rateGameButton.click = value; }
    }
}
