/*
 * Acts as a global service object that persists across scenes. Awake publishes it as instance and
 * marks it DontDestroyOnLoad. Start subscribes to the "UpdateDayNightMode" notification, loads the
 * shared GameData, applies the music and background colour, then starts ads and Play Games. The
 * sound helpers respect the GameData on/off flags. The banner and interstitial are requested only
 * when ads are not removed, while rewarded videos are polled every 20 minutes. The rewarded-video
 * callbacks set flags that OnApplicationPause reads when the app resumes, to grant magic hats. Any
 * other resume tries to show an interstitial. GameData is saved on pause and on quit.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

using UnityEngine.UI;

using System;

public class GlobalServices : MonoBehaviour
{
	/// <summary>
	/// Assigned in both Awake and Start, so it points at whichever instance ran last.
	/// </summary>
	public static GlobalServices instance;

	/// <summary>
	/// Assigned in Start. The audio, day/night and ad methods read it, so they must not run before
	/// Start.
	/// </summary>
	GameData gameData;
	public static Color colorBackgroundDay = Color.white;
	public static Color colorBackgroundNight = new Color(36/255f, 36/255f, 36/255f);
		

	public Sprite spriteMusicOn;
	public Sprite spriteMusicOff;

	public Sprite spriteSoundOn;
	public Sprite spriteSoundOff;

	public Sprite spriteDay;
	public Sprite spriteNight;

	public AudioSource audioSourceMusic;
	public AudioSource audioSourceSound;

	public AudioClip music;
	public AudioClip soundButton;
	public AudioClip soundDrop;
	public AudioClip soundRandomBlock;
	public AudioClip soundGameOver;
	public AudioClip soundRotate;
	public AudioClip[] listSoundMerge;
	public AudioClip soundMergeM;
	public AudioClip soundUseMagicHat;
	public AudioClip soundScoreRun;
		

	//------------ ADS ---------

	public static string KEY_IP_3_MAGIC_HATS = "mergehexa.3magichats";
	public static string KEY_IP_REMOVE_ADS = "mergehexa.removeads";

	/// <summary>
	/// Ad unit identifiers passed to the banner, interstitial and rewarded requests.
	/// </summary>
	private string BANNER_ID = "YOUR_BANNER_AD_UNIT_ID";

	private string INTERSTITIAL_ID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	private string REWARDED_ID = "YOUR_REWARDED_AD_UNIT_ID";

	BannerView bannerView;
	InterstitialAd interstitial;
	/// <summary>
	/// RewardBasedVideoAd.Instance is one shared object. Without this flag, every RequestRewardAds
	/// call would add another copy of each handler.
	/// </summary>
	bool rewardBasedEventHandlersSet = false;


	/// <summary>
	/// Set by the rewarded-video callbacks and consumed and reset on the next resume.
	/// </summary>
	public bool didViewRewardAd = false;
	public bool didReceiveReward = false;
	/// <summary>
	/// Starts at 2 and is overwritten by the amount in each reward event.
	/// </summary>
	public int numHatsRewarded = 2;
	public GameObject canvasReceivedHatPrefab;

	//IAP
	public Purchaser purchaser;


	public GameObject canvasQuitPrefab;
	//------------ ADS ---------


	void Awake()
	{
		instance = this;

		DontDestroyOnLoad (gameObject);
	}


	void Start()
	{
		instance = this;

		// Registers for the "UpdateDayNightMode" notification. OnDestroy removes the observer
		// again.
		NotificationCenter.DefaultCenter.AddObserver(this, "UpdateDayNightMode");

		// Must be loaded before the calls below, because each of them reads gameData.
		gameData = GameData.GetSharedGameData ();

		UpdateMusic ();
		UpdateDayNightMode ();

		StartAdmob();

		InitPlayGameServices ();
	}

	void Update()
	{
		// Unity also reports the Android back button as Escape. No quit canvas is created while
		// CanvasQuit.didShow is true.
		if (Input.GetKeyUp (KeyCode.Escape)) 
		{
			if (!CanvasQuit.didShow) {
				Instantiate (canvasQuitPrefab);
			}
		}
	}
		

	//------------ ADS ---------

	public void InitPlayGameServices()
	{
		GooglePlayGames.PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = new 
			GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();

		GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
		GooglePlayGames.PlayGamesPlatform.Activate();

		// The sign-in result is ignored, so a failed authentication has no effect here.
		UnityEngine.Social.localUser.Authenticate((bool success) => {
		});
	}

	public void UpdateMusic()
	{
		if (!gameData.isMusicOff) 
		{
			// The isPlaying check keeps repeated calls from restarting the track from the
			// beginning.
			if (!audioSourceMusic.isPlaying)
			{
				audioSourceMusic.Play ();
			}
		}
		else 
		{
			audioSourceMusic.Stop ();
		}
	}

	public void PlaySound(AudioClip clip)
	{
		if (!gameData.isSoundOff) 
		{
			audioSourceSound.PlayOneShot (clip);
		}
	}

	/// <summary>
	/// Plays a caller-supplied AudioSource, muted by the same sound flag as PlaySound.
	/// </summary>
	public void PlayAudioSource(AudioSource audioSource)
	{
		if (!gameData.isSoundOff) 
		{
			audioSource.Play ();
		}
	}


	public void UpdateDayNightMode()
	{
		if (gameData.isDay) {
			Camera.main.backgroundColor = colorBackgroundDay;
		} else {
			Camera.main.backgroundColor = colorBackgroundNight;
		}
	}

	public void PlayButtonSound()
	{
		audioSourceSound.PlayOneShot (soundButton);
	}



	/// <summary>
	/// A pause saves GameData. On resume after a rewarded video was opened, the hats are granted
	/// only if the reward event arrived. Any other resume tries an interstitial.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{    
		if (pauseStatus) 
		{
			gameData.Save ();
		} 
		else 
		{
			if (didViewRewardAd) 
			{
				if (didReceiveReward) 
				{
					audioSourceSound.PlayOneShot (soundMergeM);

					// Example: a reward amount of 2 adds 2 hats and shows "You received 2 magic
					// hats!". The new count is only persisted by the next save on pause or quit.
					gameData.numMagicHat += numHatsRewarded;

					GameObject canvasReceivedHat = Instantiate (canvasReceivedHatPrefab);
					// The prefab must contain a MainPanel/Text child path, or Find returns null
					// here.
					Text text = canvasReceivedHat.transform.Find ("MainPanel").Find ("Text").GetComponent<Text> ();
					text.text = "You received " + numHatsRewarded + " magic hats!";
				}

				// Both flags are cleared even when no reward arrived, so a video closed early
				// grants nothing and the next resume goes to the interstitial branch.
				didViewRewardAd = false;
				didReceiveReward = false;
			} 
			else 
			{
				ShowInterstitial ();
			}
		}

	}

	void OnApplicationQuit()
	{
		gameData.Save ();
	}

	void OnDestroy()
	{ 
		NotificationCenter.DefaultCenter.RemoveObserver(this, "UpdateDayNightMode");    
	}
		

	public void StartAdmob()
	{
		if (!gameData.isAdsRemoved) 
		{
			RequestBanner();
			RequestInterstitial();
		}

		// Runs CheckRewardAds immediately, then every 1200 seconds, whether or not ads are
		// removed. It is invoked by name, so renaming CheckRewardAds breaks the polling.
		InvokeRepeating ("CheckRewardAds", 0, 20 * 60);
	}

	private AdRequest createAdRequest()
	{
		return new AdRequest.Builder().Build();
	}


	private void RequestBanner()
	{
		bannerView = new BannerView(BANNER_ID, AdSize.SmartBanner, AdPosition.Bottom);
		bannerView.LoadAd(createAdRequest());
	}

	/// <summary>
	/// Any previous interstitial is destroyed before a new one is created, and the handlers are
	/// attached to each new object.
	/// </summary>
	private void RequestInterstitial()
	{
		if (interstitial != null)
			interstitial.Destroy ();
		interstitial = new InterstitialAd(INTERSTITIAL_ID);
		// Called when an ad request has successfully loaded.
		interstitial.OnAdLoaded += HandleInterstitialLoaded;
		// Called when an ad request failed to load.
		interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
		// Called when the ad is closed.
		interstitial.OnAdClosed += HandleInterstitialClosed;

		interstitial.LoadAd(createAdRequest());
	}

	/// <summary>
	/// If nothing is loaded, this starts a new load and shows nothing this time. A later call can
	/// show it.
	/// </summary>
	public void ShowInterstitial()
	{
		if (gameData.isAdsRemoved)
			return;
		
		if (interstitial != null && interstitial.IsLoaded())
		{
			interstitial.Show();
		} 
		else 
		{
			RequestInterstitial ();
			print("Interstitial is not ready yet.");
		}
	}
		
	//------------ Rewarded Video

	public void RequestRewardAds()
	{
		RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;

		AdRequest request = new AdRequest.Builder().Build();
		rewardBasedVideo.LoadAd(request, REWARDED_ID);

		if (!rewardBasedEventHandlersSet)
		{
			// Called when an ad request has successfully loaded.
			rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
			// Called when an ad request failed to load.
			rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
			// Called when an ad is shown.
			rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
			// Called when the ad starts to play.
			rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
			// Called when the user should be rewarded for watching a video.
			rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
			// Called when the ad is closed.
			rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
			// Called when the ad click caused the user to leave the application.
			rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

			rewardBasedEventHandlersSet = true;
		}
	}

	/// <summary>
	/// When nothing is loaded, this only starts a load, so the user must try again for the video to
	/// show.
	/// </summary>
	public void ShowRewardAds()
	{
		RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;

		if (rewardBasedVideo.IsLoaded())
		{
			rewardBasedVideo.Show();
		} 
		else 
		{
			RequestRewardAds ();
		}
	}
	//------------Rewarded Video

	public void RemoveAds()
	{
		gameData.isAdsRemoved = true;
		gameData.Save ();

		if (bannerView != null) 
		{
			bannerView.Destroy ();
			bannerView = null;
		}

		if (interstitial != null) 
		{
			interstitial.Destroy ();
			interstitial = null;
		}
	}
	//------------ ADS ---------

	#region Interstitial Events
	public void HandleInterstitialLoaded (object sender, EventArgs args)
	{
		print("HandleInterstitialLoaded event received.");
	}

	public void HandleInterstitialFailedToLoad (object sender, AdFailedToLoadEventArgs args)
	{
		print("HandleInterstitialFailedToLoad event received with message: " 
			+ args.Message);
	}

	/// <summary>
	/// Preloads the next interstitial as soon as one closes.
	/// </summary>
	public void HandleInterstitialClosed (object sender, EventArgs args)
	{
		print("HandleInterstitialClosed event received");
		RequestInterstitial ();
	}
	#endregion


	private void CheckRewardAds()
	{
		RewardBasedVideoAd rewardBasedVideo = RewardBasedVideoAd.Instance;

		if (!rewardBasedVideo.IsLoaded()) 
		{
			RequestRewardAds ();
		}
	}

	#region RewardBasedVideo callback handlers

	public void HandleRewardBasedVideoLoaded(object sender, EventArgs eventArgs)
	{
		print("HandleRewardBasedVideoLoaded event received with message: "
			+ eventArgs);
	}

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs eventArgs)
	{
		print("HandleRewardBasedVideoFailedToLoad event received with message: "
			+ eventArgs);
	}

	/// <summary>
	/// Marks that a video was opened and clears any earlier reward, so OnApplicationPause judges
	/// this video alone.
	/// </summary>
	public void HandleRewardBasedVideoOpened(object sender, EventArgs eventArgs)
	{
		print("HandleRewardBasedVideoOpened event received with message: "
			+ eventArgs);
		didViewRewardAd = true;
		didReceiveReward = false;
	}

	public void HandleRewardBasedVideoStarted(object sender, EventArgs eventArgs)
	{
		print("HandleRewardBasedVideoStarted event received with message: "
			+ eventArgs);
	}

	/// <summary>
	/// Preloads the next rewarded video as soon as this one closes.
	/// </summary>
	public void HandleRewardBasedVideoClosed(object sender, EventArgs eventArgs)
	{
		print("HandleRewardBasedVideoClosed event received with message: "
			+ eventArgs);

		RequestRewardAds ();
	}

	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs eventArgs)
	{
		print("HandleRewardBasedVideoLeftApplication event received with message: "
			+ eventArgs);
	}

	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		print("HandleRewardBasedVideoRewarded event received");
		didReceiveReward = true;
		// The cast drops any fractional part, so an amount of 2.5 becomes 2.
		numHatsRewarded = (int)args.Amount;
	}
	#endregion
}
