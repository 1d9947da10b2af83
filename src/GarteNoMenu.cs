/*
 * Runs a menu made of a main panel, three sub-panels (how-to, disclaimer, credits) and nine
 * animated screen elements. init initialises the panels, wires their button events to the private
 * handlers here, and records where each element rests. tweenIn and tweenOut each run one staggered
 * GoTweenFlow that slides the elements between those rest positions and screen edges, and they
 * hold the inherited tweening flag while running. Sub-panel buttons swap which panel is active.
 * The change-country and change-fan-team buttons leave for other menus through App, and dontMove
 * limits that to one such move per enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unibill;

public class GarteNoMenu : Menu
{
	/// <summary>
	/// The click handlers below switch garteNoMain off while turning one of these three on, and
	/// each back handler reverses that pair.
	/// </summary>
	public GarteNoMain garteNoMain;
	public GarteNoHowTo garteNoHowTo;
	public GarteNoDisclaimer garteNoDisclaimer;
	public GarteNoCredits garteNoCredits;
	
	/// <summary>
	/// Each element slides to or from the screen edge paired with it in tweenIn and tweenOut.
	/// </summary>
	public Transform pitchT;
	public Transform aboutUsT;
	public Transform helpT;
	public Transform howToT;
	public Transform changeCountryT;
	public Transform changeFanTeamT;
	public Transform disclaimerT;
	public Transform moreT;
	
	/// <summary>
	/// Resting positions are recorded once in init. tweenIn tweens every element back to these, so
	/// they must be read while the elements still sit where the scene placed them.
	/// </summary>
	private Vector3 pitchPos;
	private Vector3 aboutUsPos;
	private Vector3 helpPos;
	private Vector3 howToPos;
	private Vector3 changeCountryPos;
	private Vector3 changeFanTeamPos;
	private Vector3 disclaimerPos;
	private Vector3 morePos;
	private Vector3 backPos;
	
	/// <summary>
	/// Set by the first change-country or change-fan-team click and cleared in OnEnable. While it
	/// is set, both handlers ignore clicks, so clicking one also blocks the other.
	/// </summary>
	private bool dontMove;
	
	public override void init() 
	{
		base.init();
		garteNoMain.init();
		garteNoHowTo.init();
		garteNoDisclaimer.init();
		garteNoCredits.init();
		
		// The change-country and change-fan-team subscriptions are also managed in OnEnable.
		garteNoMain.onAboutUsButtonClick += aboutUsButtonClicked;
		garteNoMain.onDisclaimerButtonClick += disclaimerButtonClicked;
		garteNoMain.onHelpButtonClick += helpButtonClicked;
		garteNoMain.onMoreGamesButtonClick += moreGamesButtonClicked;
		garteNoMain.onHowToButtonClick += howToButtonClicked;
		garteNoMain.onChangeCountryButtonClick += changeCountryButtonClicked;
		garteNoMain.onChangeFanTeamButtonClick += changeFanTeamButtonClicked;
		garteNoMain.onBackButtonClick += mainBackButtonClicked;
		
		// Each sub-panel's back button returns to the main panel.
		garteNoHowTo.onBackButtonClick += howToBackButtonClicked;
		garteNoDisclaimer.onBackButtonClick += disclaimerBackButtonClicked;
		garteNoCredits.onBackButtonClick += creditsBackButtonClicked;
		
		// These are captured before any tween has moved the elements. tweenIn uses them as its end
		// points, so capturing them after a tween would make the layout settle off-screen.
		pitchPos = pitchT.position;
		aboutUsPos = aboutUsT.position;
		helpPos = helpT.position; 
		howToPos = howToT.position;
		changeCountryPos = changeCountryT.position;
		changeFanTeamPos = changeFanTeamT.position;
		disclaimerPos = disclaimerT.position;
		morePos = moreT.position;
		backPos = backButton.transform.position;
	}

	/// <summary>
	/// Runs on every enable, so leaving for another menu and coming back re-arms the one-shot
	/// handlers removed on click. init also adds both handlers, so the first enable after init can
	/// leave them attached twice; each is removed before it is added, so later enables add no more.
	/// </summary>
	public void OnEnable()
	{
		dontMove = false;
		garteNoMain.onChangeFanTeamButtonClick -= changeFanTeamButtonClicked;
		garteNoMain.onChangeCountryButtonClick -= changeCountryButtonClicked;
		garteNoMain.onChangeFanTeamButtonClick += changeFanTeamButtonClicked;
		garteNoMain.onChangeCountryButtonClick += changeCountryButtonClicked;
	}
	
	public override IEnumerator tweenIn()
	{
        App.instance.hideBanner();
		tweening = true;
		
		// Each element first jumps to the position getTargetPosition derives from its current one
		// and a TweenHelper edge (top, left, right or a corner). The flow below then moves it from
		// there back to its rest position.
		pitchT.position = TweenHelper.getTargetPosition(pitchT.position, TweenHelper.instance.top, 
		                                                TweenHelper.TargetType.JUST_Y);
		aboutUsT.position = TweenHelper.getTargetPosition(aboutUsT.position, TweenHelper.instance.topLeft,                                                 TweenHelper.TargetType.X_AND_Y);
		helpT.position = TweenHelper.getTargetPosition(helpT.position, TweenHelper.instance.top,                                                      TweenHelper.TargetType.JUST_Y);
		howToT.position = TweenHelper.getTargetPosition(howToT.position, TweenHelper.instance.left,
		                                                TweenHelper.TargetType.JUST_X);
		changeCountryT.position = TweenHelper.getTargetPosition(changeCountryT.position, TweenHelper.instance.right,  TweenHelper.TargetType.JUST_X);
		changeFanTeamT.position = TweenHelper.getTargetPosition(changeFanTeamT.position, TweenHelper.instance.right,  TweenHelper.TargetType.JUST_X);
		disclaimerT.position = TweenHelper.getTargetPosition(disclaimerT.position, TweenHelper.instance.bottomLeft,
		                                                     TweenHelper.TargetType.X_AND_Y);
		moreT.position = TweenHelper.getTargetPosition(moreT.position, TweenHelper.instance.bottomRight,
		                                               TweenHelper.TargetType.X_AND_Y);
		backButton.transform.position = TweenHelper.getTargetPosition(backButton.transform.position, 
		                                                              TweenHelper.instance.left, TweenHelper.TargetType.JUST_X);

		// The start offsets stagger the elements. Pitch and back start at 0, aboutUs and help at
		// 0.05, howTo and both change buttons at 0.1, and disclaimer and more at 0.15.
		GoTweenFlow flow = new GoTweenFlow();
		
		flow.insert(0, createPosTween(pitchT, pitchPos));
		flow.insert(0, createPosTween(backButton.transform, backPos));
		flow.insert(0.05f, createPosTween(aboutUsT, aboutUsPos));
		flow.insert(0.05f, createPosTween(helpT, helpPos));
		flow.insert(0.1f, createPosTween(howToT, howToPos));
		flow.insert(0.1f, createPosTween(changeCountryT, changeCountryPos));
		flow.insert(0.1f, createPosTween(changeFanTeamT, changeFanTeamPos));
		flow.insert(0.15f, createPosTween(disclaimerT, disclaimerPos));
		flow.insert(0.15f, createPosTween(moreT, morePos));
		
		flow.play();
		
		// The loop yields one frame per pass until the whole flow reports Complete. That keeps
		// tweening true for the full animation, and the flow is destroyed only afterwards.
		while(flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		
		flow.destroy();
		tweening = false;
	}
	
	public override IEnumerator tweenOut()
	{
		tweening = true;
		
		// The stagger runs in the opposite order to tweenIn. More and disclaimer leave at 0, howTo
		// and the change buttons at 0.05, aboutUs and help at 0.1, and back and pitch last at
		// 0.15. Each target is computed from the element's position when these lines run.
		GoTweenFlow flow = new GoTweenFlow();
		
		flow.insert(0, createPosTween(moreT, TweenHelper.getTargetPosition(moreT.position, 
		                                                                   TweenHelper.instance.bottomRight,
		                                                                   TweenHelper.TargetType.X_AND_Y)));
		flow.insert(0, createPosTween(disclaimerT, TweenHelper.getTargetPosition(disclaimerT.position, 
		                                                                         TweenHelper.instance.bottomLeft,
		                                                                         TweenHelper.TargetType.X_AND_Y)));
		flow.insert(0.05f, createPosTween(howToT, TweenHelper.getTargetPosition(howToT.position, 
		                                                                         TweenHelper.instance.left,
		                                                                         TweenHelper.TargetType.JUST_X)));
		flow.insert(0.05f, createPosTween(changeCountryT, TweenHelper.getTargetPosition(changeCountryT.position, 
		                                                                                TweenHelper.instance.right,
		                                                                                TweenHelper.TargetType.JUST_X)));
		flow.insert(0.05f, createPosTween(changeFanTeamT, TweenHelper.getTargetPosition(changeFanTeamT.position, 
		                                                                                TweenHelper.instance.right,
		                                                                                TweenHelper.TargetType.JUST_X)));
		flow.insert(0.1f, createPosTween(aboutUsT, TweenHelper.getTargetPosition(aboutUsT.position, 
		                                                                         TweenHelper.instance.topLeft,
		                                                                         TweenHelper.TargetType.X_AND_Y)));
		flow.insert(0.1f, createPosTween(helpT, TweenHelper.getTargetPosition(helpT.position, 
		                                                                      TweenHelper.instance.topRight,
		                                                                      TweenHelper.TargetType.X_AND_Y)));
		flow.insert(0.15f, createPosTween(backButton.transform, 
		                                  TweenHelper.getTargetPosition(backButton.transform.position, 
		                                                                TweenHelper.instance.left,
		                                                                TweenHelper.TargetType.JUST_X)));
		
		
		flow.insert(0.15f, createPosTween(pitchT, TweenHelper.getTargetPosition(pitchT.position, 
		                                  TweenHelper.instance.top, TweenHelper.TargetType.JUST_Y)));
		
		flow.play();
		
		while(flow.state != GoTweenState.Complete)
		{
			yield return null;
		}
		
		flow.destroy();
		tweening = false;
	}
	
	/// <summary>
	/// The about-us button opens the credits panel, and its analytics event is named for credits.
	/// </summary>
	private void aboutUsButtonClicked()
	{
		FlurryAnalytics.logEvent ("Menu - Credits", false);

		garteNoMain.setActive(false);
		garteNoCredits.setActive(true);
	}
	
	private void disclaimerButtonClicked()
	{
		FlurryAnalytics.logEvent ("Menu - Disclamer", false);
		garteNoMain.setActive(false);
		garteNoDisclaimer.setActive(true);
	}
	
	/// <summary>
	/// Opens an external support page through the platform URL handler and logs it. The panels stay
	/// as they are.
	/// </summary>
	private void helpButtonClicked()
	{
		Application.OpenURL("http://www.sports-server.example/mobile/ixrobex-android-support.php");
		FlurryAnalytics.logEvent ("Help viewed", false);
	}
	
	/// <summary>
	/// The store page opened depends on the Unibill billing platform. On any other platform no URL
	/// is opened, but the event is still logged.
	/// </summary>
	private void moreGamesButtonClicked()
	{
        if (Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.GooglePlay)
        {
		    Application.OpenURL("market://search?q=\"GarteNo ltd\"");
        }
        else if (Unibiller.BillingPlatform == Unibill.Impl.BillingPlatform.AmazonAppstore)
        {
            Application.OpenURL(("http://www.amazon.com/gp/mas/dl/android?p=com.garteno.ixrobex&showAll=1"));
        }

		FlurryAnalytics.logEvent ("Menu - More Games", false);
	}
	
	private void howToButtonClicked()
	{
		FlurryAnalytics.logEvent ("Menu - How To", false);
		garteNoMain.setActive(false);
		garteNoHowTo.setActive(true);
	}
	
	/// <summary>
	/// The handler is guarded twice. dontMove stops a second click on either change button. The
	/// handler also unsubscribes itself, so later clicks do not reach it until OnEnable subscribes
	/// it again.
	/// </summary>
	private void changeCountryButtonClicked()
	{
		if(dontMove == false)
		{
			dontMove = true;
			garteNoMain.onChangeCountryButtonClick -= changeCountryButtonClicked;
			
			App.instance.showSelectCountryMenu();

			FlurryAnalytics.logEvent ("Menu - Change Country", false);
		}
	}
	
	/// <summary>
	/// Uses the same guard as changeCountryButtonClicked and shares its dontMove flag.
	/// </summary>
	private void changeFanTeamButtonClicked()
	{
		if(dontMove == false)
		{
			dontMove = true;
			garteNoMain.onChangeFanTeamButtonClick -= changeFanTeamButtonClicked;
			
			App.instance.showFanChallengeSelectFanTeamMenu();

			FlurryAnalytics.logEvent ("Menu - Change Fan-Team", false);
		}
	}
	
	private void mainBackButtonClicked()
	{
		App.instance.tweenBack();
	}
	
	private void howToBackButtonClicked()
	{
		garteNoMain.setActive(true);
		garteNoHowTo.setActive(false);
	}
	
	private void disclaimerBackButtonClicked()
	{
		garteNoMain.setActive(true);
		garteNoDisclaimer.setActive(false);
	}
	
	private void creditsBackButtonClicked()
	{
		garteNoMain.setActive(true);
		garteNoCredits.setActive(false);
	}
	
	/// <summary>
	/// The empty body means no base Update logic runs for this menu each frame.
	/// </summary>
	protected override void Update()
	{
		
	}
}
