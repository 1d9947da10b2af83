/*
 * Boots the app from the splash scene. Start sets the frame rate, screen dimensions and language,
 * shows the splash menu with its disclaimer, and starts database loading and Unibill
 * initialisation, which each report back through an event. When the database is ready, the code
 * may first wait for EncryptionFixer, then either fetches the signed-in player's profile or runs a
 * network check. Any of those outcomes sets readyToLoad. Update loads the "Main" scene once
 * readyToLoad is set and minTimeOnSplash has run out. The Unibill callback adds progress but does
 * not gate loading.
 */
using System;
using System.Threading;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Unibill;

public class SplashMenu : MonoBehaviour
{
    public Camera menuCamera;

	GarteNoLogin garteNoLoginHandler;
	bool readyToLoad = false;
	JsonRequest request;

	private IxroBexSplashMenu ixroBexSplashMenu;

	//***************
	
	private float minTimeOnSplash = 3.0f;
	
	//***************
	
	void Start()
	{
		Application.targetFrameRate = 60;
		
		Dimensions.Init(Screen.width, Screen.height, Screen.dpi);

		menuCamera.orthographicSize = (float)Dimensions.cameraOrthographicSize;
		
		// Only five system languages get their own strings. Every other language falls back to
		// "English".
		string language = "English";

		if(Application.systemLanguage.Equals(SystemLanguage.French))
		{
			language = "French";
		}
		else if(Application.systemLanguage.Equals(SystemLanguage.German))
		{
			language = "German";
		}
		else if(Application.systemLanguage.Equals(SystemLanguage.Italian))
		{
			language = "Italian";
		}
		else if(Application.systemLanguage.Equals(SystemLanguage.Portuguese))
		{
			language = "Portuguese";
		}
		else if(Application.systemLanguage.Equals(SystemLanguage.Spanish))
		{
			language = "Spanish";
		}
		
		StringsStore.language = language;
		string disclaimerText = DisclamerTextCopies.retrieveDisclaimerForLanguage(language);
		// The disclaimer is stored on the static field so SplashTransitionOverlay shows the same
		// text.
		SplashTransitionOverlay.disclaimerText = disclaimerText;
		
		FlurryAnalytics.startSession("YOUR_FLURRY_API_KEY", "YOUR_FLURRY_SECONDARY_KEY");
		
		ixroBexSplashMenu = MenuManager.instance.instantiateIxroBexSplashMenu();
		ixroBexSplashMenu.init(disclaimerText);
		// The progress steps are 0.2 here, 0.25 from Unibill, 0.25 from the database, 0.05 after
		// an encryption wait, and 0.25 from a profile fetch or the network check. For example, a
		// signed-in player with no encryption fix and a successful profile fetch reaches 0.95.
		ixroBexSplashMenu.addToLoadingProgress(0.2f, "Initial");
		
		// Subscribing before initialiseDatabases catches the completion event even if it fires
		// during that call.
		SqliteUtils.instance.databaseLoadComplete += onDatabaseLoadCompleted;
		SqliteUtils.instance.initialiseDatabases(language);

        MessageBus.instance.clear();

        Unibiller.onBillerReady += onUnibillInitialised;
        Unibiller.Initialise(null);

        CrossPromotionManager.Instance.CheckForPromotion();
	}

    void Update()
    {
        // Example: if loading finishes after 1 s, the scene still loads only once about 3 s have
        // elapsed.
        minTimeOnSplash -= Time.deltaTime;

        if (readyToLoad && minTimeOnSplash <= 0.0f)
        {
            loadMainLevel();
        }
    }

    private void onUnibillInitialised(UnibillState result)
    {
        // Restore transactions to be tolerant against app crashes and battery dies
        Unibiller.restoreTransactions();

        UnibillerCheck.init();

		ixroBexSplashMenu.addToLoadingProgress(0.25f, "Unibill");

        // The handler unsubscribes itself whatever the result. All three branches only log, so
        // startup continues even after CRITICAL_ERROR.
        Unibiller.onBillerReady -= onUnibillInitialised;

        if (result == UnibillState.SUCCESS)
        {
            Debug.Log("Unibill Init Success");
        }
        else if (result == UnibillState.SUCCESS_WITH_ERRORS)
        {
            Debug.Log("Unibill Init Success with errors");
        }
        else if (result == UnibillState.CRITICAL_ERROR)
        {
            Debug.Log("Unibill Init Critical Error");
        }
    }

	private void onDatabaseLoadCompleted()
	{
		onDatabaseLoadCompleted(false);
	}

	/// <summary>
	/// ignoreEncryptionFixer is true only when WaitForEncryptionFixer resumes here. NeedFix is
	/// therefore not checked again, and the wait cannot repeat.
	/// </summary>
	private void onDatabaseLoadCompleted(bool ignoreEncryptionFixer)
	{
		ixroBexSplashMenu.addToLoadingProgress(0.25f, "Database");
		SqliteUtils.instance.databaseLoadComplete -= onDatabaseLoadCompleted;

		if (!ignoreEncryptionFixer && EncryptionFixer.Instance.NeedFix())
		{
			StartCoroutine(WaitForEncryptionFixer());
			return;
		}

		// A non-empty stored domain that differs from the hard-coded one clears local player
		// progress before the new domain is saved. A stored empty value skips the clear.
		string serverDomain = SettingsStore.retrieveSetting<string>(SettingsIds.serverDomain);
		if (serverDomain != "http://www.sports-server.example"
		    && serverDomain != string.Empty)
		{
			ProgressStore.ClearPlayerProgressForCleanLogin();
		}
		SettingsStore.storeSetting(SettingsIds.serverDomain, "http://www.sports-server.example");

		bool isSignedIn = SettingsStore.retrieveSetting<bool>(SettingsIds.isSignedIn);
		// The profile is fetched only for a signed-in player with a non-zero playerId. Otherwise
		// control falls through to the network check.
		if(isSignedIn == true)
		{
			int playerId = SettingsStore.retrieveSetting<int>(SettingsIds.playerId);
			
			if(playerId != 0)
			{
				garteNoLoginHandler = new GarteNoLogin();
				garteNoLoginHandler.fetchProfileComplete += onProfileComplete;
				garteNoLoginHandler.fetchProfileFailed += onProfileFailed;
				garteNoLoginHandler.fetchPlayerProfile(playerId);

				return;
			}
		}

		request = new JsonRequest();
		request.networkCheckComplete += networkCheckComplete;
		request.checkNetworkAvailability();
	}

	private IEnumerator WaitForEncryptionFixer()
	{
		Debug.Log("Splash screen will wait for encryption fix before resuming.");
		EncryptionFixer.Instance.FixError();

		const int WAIT_TICK = 10; // 0.5 sec
		const int MAX_WAIT  = 10; // 5 sec

		// Polls up to MAX_WAIT times at WAIT_TICK*0.05 = 0.5 s each, about 5 s in all. timeout
		// stays true unless a check finds IsFixing false.
		bool timeout = true;
		for(int i = 0; i < MAX_WAIT; i++)
		{
			yield return new WaitForSeconds(WAIT_TICK*0.05F);
			if (!EncryptionFixer.Instance.IsFixing())
			{
				timeout = false;
				break;
			}
		}

		if (timeout)
		{
			Debug.LogWarning("Timeout while waiting for encryption fix. Moving on.");
		}
		else
			Debug.Log("Splash screen is done waiting for encryption fix and will resume.");

		ixroBexSplashMenu.addToLoadingProgress(.05f, "Encryption");
		onDatabaseLoadCompleted(true);
	}

	private void onProfileComplete(UserData userData)
	{
		ixroBexSplashMenu.addToLoadingProgress(.25f, "Profile");
		
		garteNoLoginHandler.fetchProfileComplete -= onProfileComplete;
		garteNoLoginHandler.fetchProfileFailed -= onProfileFailed;
		garteNoLoginHandler = null;

		// Update player progress localy with remote server info
		ProgressStore.StorePlayerProgress(userData);

		// Retry to send posts that failed to be sent during previous sessions
		RetryingPostManager.sendPendingPosts();

		readyToLoad = true;
	}
	
	/// <summary>
	/// A failed fetch adds no progress but still sets readyToLoad, so the splash moves on.
	/// </summary>
	private void onProfileFailed()
	{
		garteNoLoginHandler.fetchProfileComplete -= onProfileComplete;
		garteNoLoginHandler.fetchProfileFailed -= onProfileFailed;
		garteNoLoginHandler = null;
		
		readyToLoad = true; 
	}
	
	/// <summary>
	/// readyToLoad is set whatever the check found, since this callback carries no result.
	/// </summary>
	private void networkCheckComplete()
	{
		ixroBexSplashMenu.addToLoadingProgress(.25f, "Network");
		
		request.networkCheckComplete -= networkCheckComplete;
		
		readyToLoad = true; 
	}
	
	private void loadMainLevel()
	{
		Application.LoadLevel("Main");
	}
	
	private void loadIncompatibleLevel()
	{
		Application.LoadLevel("IncompatibleDevice");
	}
}
