/*
 * Runs one gameplay scene: it links the scene's controls to shared interface objects supplied by
 * Service, drives the start, play, pause and complete states, and reacts to Ball throw, goal and
 * fail events to feed achievements. A round starts through ShowStartPanel or StartPlay. It ends
 * through Complete, which the first time only opens the continue dialog. After a continue has been
 * used, Complete shows the results, plays the coin reward animation through GetReward and submits
 * the score to the leaderboard picked on scene load. The static data field lets other scripts
 * reach the live instance.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class GameController : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so it points at the most recently awakened controller.
	/// </summary>
	public static GameController data;

	public RectTransform Canvas;
	public GameObject GameUI;
	public Shooter shooter;


	/// <summary>
	/// True only between StartPlay and Complete, and false while paused.
	/// </summary>
	public bool isPlaying = false;

	private TextMeshProUGUI ResultScoreValue;
	private TextMeshProUGUI ResultRewardValue;

    GameObject GetRewardButton;
    ParticleSystem CoinsBurst;

    /// <summary>
    /// PlayerPrefs key that remembers, per mode, whether the start panel is skipped; chosen in
    /// Start from the loaded scene index.
    /// </summary>
    private string skip_keystring;

    GameObject StartPanel;
	Transform RewardIcon;
	TextMeshProUGUI CurrentCoinsValue;
	GameObject CompletePanel;
	GameObject ContinueDialog;
	public enum State
	{
		InGame,
		Paused,
		Complete,
		StartUp
	}
	public State gameState;
	int currentReward;
	/// <summary>
	/// Allows a single continue per round: StartPlay clears it, and accepting or declining the
	/// dialog sets it, so the next Complete shows results instead.
	/// </summary>
	public bool used_continue;
	/// <summary>
	/// Leaderboard that scores are submitted to and loaded from; SceneLoaded picks it from the
	/// active build index.
	/// </summary>
	public string LEADERBOARD_CURRENT;

	/// <summary>
	/// Goals in a row since the last fail or scene load; clearGoalsCombo counts only clear goals in
	/// that run.
	/// </summary>
	int goalsCombo;
	int clearGoalsCombo;

	#region Achievements
	string achievementNewbieNearBasket="ACHIEVEMENT_ID_NEWBIE_NEAR_BASKET";
	string achievementSkilledHand="ACHIEVEMENT_ID_SKILLED_HAND";
	string achievementProShooter="ACHIEVEMENT_ID_PRO_SHOOTER";
	string achievementVeteran="ACHIEVEMENT_ID_VETERAN";
	string achievementSoldier="ACHIEVEMENT_ID_SOLDIER";
	string achievementCorporal="ACHIEVEMENT_ID_CORPORAL";
	string achievementCaptain="ACHIEVEMENT_ID_CAPTAIN";
	string achievementGeneral="ACHIEVEMENT_ID_GENERAL";
	string achievementAdmiral="ACHIEVEMENT_ID_ADMIRAL";
	string achievementBasketbomber="ACHIEVEMENT_ID_BASKETBOMBER";
	string achievementCalibratedSight="ACHIEVEMENT_ID_CALIBRATED_SIGHT";
	string achievementInOneBreath="ACHIEVEMENT_ID_IN_ONE_BREATH";
	string achievementUnknowingAMiss="ACHIEVEMENT_ID_UNKNOWING_A_MISS";
	string achievementTornBasket="ACHIEVEMENT_ID_TORN_BASKET";
	string achievementExactly="ACHIEVEMENT_ID_EXACTLY";
	string achievementPeasInABucket="ACHIEVEMENT_ID_PEAS_IN_A_BUCKET";
	string achievementClearHundred="ACHIEVEMENT_ID_CLEAR_HUNDRED";
	string achievementApFits="ACHIEVEMENT_ID_AP_FITS";
	string achievementUnrealSniper="ACHIEVEMENT_ID_UNREAL_SNIPER";
	string achievementBasketMutant="ACHIEVEMENT_ID_BASKET_MUTANT";
	string achievementJeweler="ACHIEVEMENT_ID_JEWELER";
	string achievementKeenEye="ACHIEVEMENT_ID_KEEN_EYE";
	string achievementSecondChance="ACHIEVEMENT_ID_SECOND_CHANCE";
	string achievementBirdBall="ACHIEVEMENT_ID_BIRD_BALL";
	string achievementDoublet="ACHIEVEMENT_ID_DOUBLET";
	string achievementTriplet="ACHIEVEMENT_ID_TRIPLET";


	string LEADERBOARD_ARCADE="LEADERBOARD_ID_ARCADE";
	string LEADERBOARD_TIME="LEADERBOARD_ID_TIME";
	string LEADERBOARD_DISTANCE="LEADERBOARD_ID_DISTANCE";
	#endregion

	void Awake()
	{
		data=this;
		// 1.5 is the normal game speed here; TogglePause and LoadMenu restore this same value.
		Time.timeScale=1.5f;
	}
	/// <summary>
	/// Every subscription here is undone in OnDisable, so a disabled or destroyed controller
	/// receives no events from Ball, ads or scene loads.
	/// </summary>
	void OnEnable()
	{
		AdsController.OnWatchedRewardVideoAd += OnWatchedRewardVideoAd;
		SceneManager.sceneLoaded+=SceneLoaded;
		Ball.OnGoal+=Goal;
		Ball.OnFail+=Fail;
		Ball.OnThrow+=Throw;
	}
	void OnDisable()
	{
		AdsController.OnWatchedRewardVideoAd -= OnWatchedRewardVideoAd;
		SceneManager.sceneLoaded-=SceneLoaded;
		Ball.OnGoal-=Goal;
		Ball.OnFail-=Fail;
		Ball.OnThrow-=Throw;
	}
	/// <summary>
	/// Build indices 1 to 3 map to the arcade, time and distance boards and index 0 clears the
	/// board; any other index keeps the previous value. Both combos restart with each loaded scene.
	/// </summary>
	void SceneLoaded(Scene scene,LoadSceneMode mode)
	{
		switch (SceneManager.GetActiveScene().buildIndex)
		{
			case 0:
				LEADERBOARD_CURRENT = string.Empty;
				break;
			case 1:
				LEADERBOARD_CURRENT = LEADERBOARD_ARCADE;
				break;
			case 2:
				LEADERBOARD_CURRENT = LEADERBOARD_TIME;
				break;
			case 3:
				LEADERBOARD_CURRENT = LEADERBOARD_DISTANCE;
				break;
		}
		goalsCombo=0;
		clearGoalsCombo=0;
	}

	void Start ()
	{

		// The shared canvas is switched to camera space and bound to this scene's main camera.
		Canvas.GetComponent<Canvas>().renderMode=RenderMode.ScreenSpaceCamera;
		Canvas.GetComponent<Canvas>().worldCamera=Camera.main;

        // Indices 1 to 3 get their own skip key; any other index leaves the key unassigned.
        switch (Service.instance.sharedUI.loadedSceneIndex)
        {
            case 1:
                skip_keystring="arcade_skip_startpanel";
                break;
            case 2:
                skip_keystring="time_skip_startpanel";
                break;
            case 3:
                skip_keystring="distance_skip_startpanel";
                break;
        }

        GameUI.SetActive(false);

        // Shared interface references are cached once here, so later methods depend on Start
        // having run.
        StartPanel = Service.instance.sharedUI.StartPanel;
        CompletePanel = Service.instance.sharedUI.CompletePanel;
        ContinueDialog = Service.instance.sharedUI.ContinueDialog;
        CoinsBurst = Service.instance.sharedUI.CoinsBurst;
        GetRewardButton = Service.instance.sharedUI.GetRewardButton;
        ResultScoreValue = Service.instance.sharedUI.ResultScoreValue;
        ResultRewardValue = Service.instance.sharedUI.ResultRewardValue;
        CurrentCoinsValue = Service.instance.sharedUI.CurrentCoinsValue;
        RewardIcon = Service.instance.sharedUI.RewardIcon;

        CompletePanel.SetActive(false);

        ContinueDialog.SetActive(false);

		gameState=State.StartUp;

		ShowStartPanel();
        
	}

	void Update () 
	{
		if(Input.GetKeyDown("escape"))
		{
			TogglePause();
		}
		// GetKey is true on every frame the key is held, so the scene reloads repeatedly while R
		// is down.
		if (Input.GetKey(KeyCode.R))
		{
			SceneManager.LoadScene (SceneManager.GetActiveScene().buildIndex);
		}
	}


	public void ShowStartPanel()
	{
        // A stored 0, or no stored value, shows the panel; any other value starts the round at
        // once.
        if (PlayerPrefs.GetInt(skip_keystring,0)==0)
        {
        	StartPanel.SetActive(true);
        }
        else
        {
        	StartPanel.SetActive(false);
        	StartPlay();
        }
	}

	public void ToggleSkip()
	{
        // Flips the stored flag between 0 and 1; a missing key counts as 0 and becomes 1.
        PlayerPrefs.SetInt(skip_keystring,PlayerPrefs.GetInt(skip_keystring,0)==1 ? 0 : 1);
    }

	public void StartPlay ()
	{
		GameUI.SetActive(true);
		used_continue=false;
		isPlaying=true;
		gameState = State.InGame;
	}

	public void Complete (int score, int reward, bool newRecord)
	{
		// First end of a round: only the continue dialog opens and nothing is scored or shown yet.
		if (!used_continue)
		{
			ContinueDialog.SetActive(true);
			return;
		}

		currentReward = reward;

		CompletePanel.SetActive(true);

		RewardIcon.gameObject.SetActive(true);

		Service.instance.sharedUI.OpenTab("info");

        GameUI.SetActive(false);
		isPlaying = false;

		gameState = State.Complete;

        SoundController.data.playGameOver();

		SoundController.data.musicSource.DOFade(0,2);

		ResultScoreValue.text = score.ToString();
		ResultRewardValue.text = currentReward.ToString();

		// The scale is reset and old tweens are killed before the endless yoyo pulse starts, so
		// repeated completes don't stack animations.
		RewardIcon.localScale = Vector3.one;
		RewardIcon.DOKill();
		RewardIcon.DOScale(new Vector3(0.9f,0.9f,0.9f),0.75f).SetLoops(-1,LoopType.Yoyo);

		if (newRecord)
		{
			GameObject NewBestScore = Service.instance.sharedUI.NewBestScore;
			NewBestScore.SetActive(true);
			NewBestScore.transform.DOScale(new Vector3(1.2f,1.2f,1.2f),1f).SetLoops(-1,LoopType.Yoyo);
		}
		// Zero scores are not submitted to the leaderboard.
		if (score>0)
		{
       		Service.instance.playCenter.SubmitScore(LEADERBOARD_CURRENT,score);
		}
		Service.instance.TriggerBreak();
	}

	public void GetReward ()
	{	
		RewardIcon.gameObject.SetActive(false);
		if (currentReward>0)
		{
            // Coins fly from the reward button to the coin counter, and a counter tween then runs.
            // Example: basketcoins 100 and reward 20. After the 3 second delay the counter counts
            // up from 100 to 120 over 1.5 seconds. When it shows 110, the remainder label shows
            // 10, and it is emptied when the counter reaches 120.
            Service.instance.sharedUI.StartCoinsParticle(GetRewardButton.transform.position,Service.instance.sharedUI.CurrentCoinsIcon.transform.position,currentReward);

			int coinsCount = Service.instance.data.basketcoins;
			float animationDelay=3;
			float animationTime=1.5f;

			DOTween.To(()=> coinsCount, x=> coinsCount = x, coinsCount+currentReward, animationTime)
				.OnUpdate(()=>{
					CurrentCoinsValue.text = coinsCount.ToString();

					int remainder = Service.instance.data.basketcoins+currentReward-coinsCount;
					ResultRewardValue.text = remainder > 0 ? remainder.ToString() : string.Empty;
				})
				.SetDelay(animationDelay)
				.OnComplete(()=>{
					// The coins are only added and saved once the tween completes, so basketcoins
					// stays at its old value while the remainder is computed during the count.
					Service.instance.data.basketcoins += currentReward;
		        	Service.instance.data.Save();
					Service.instance.sharedUI.OpenTab("leaders");
					SoundController.data.playCoinsFall();
				});

            CoinsBurst.Stop();
            CoinsBurst.Play();
            SoundController.data.playCoinsFall();
            SoundController.data.playClearSpecialGoal();
		}
	}

	public void Restart()
	{
		SceneManager.LoadScene (SceneManager.GetActiveScene().name);
		Service.instance.TriggerBreak();
	}

	public void TogglePause ()
	{
		// Pausing is ignored before play starts and after the round is complete.
		if (gameState == State.StartUp || gameState == State.Complete)
			return;

		isPlaying = !isPlaying;
		Time.timeScale = isPlaying ? 1.5f : 0f;
		gameState = isPlaying ? State.InGame : State.Paused;

		Transform SettingsWindow = Service.instance.settings.SettingsWindow.transform;

		if (!isPlaying) {
			SettingsWindow.DOKill();
			SettingsWindow.gameObject.SetActive(true);
			SettingsWindow.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			// SetUpdate(true) lets this tween run while timeScale is 0, otherwise the window would
			// stay at 0.7 scale during pause.
			SettingsWindow.DOScale (1f, 0.3f)
				.SetUpdate (true);
		} else {
			SettingsWindow.gameObject.SetActive(false);
        }
	}

	public void ShowContinueDialog()
	{
		ContinueDialog.SetActive(true);
		used_continue = true;
	}

	/// <summary>
	/// Any answer other than "yes" declines. "yes" only requests a rewarded ad, and the dialog
	/// closes when OnWatchedRewardVideoAd fires. BroadcastMessage reaches this object and all of
	/// its children.
	/// </summary>
	public void ContinueDialogAnswer(string answer)
	{
		used_continue = true;
		if (answer == "yes")
			Service.instance.ads.ShowRewardedAd();
		else
		{
			Debug.Log("[MyLog] ContinueDialogAnswer "+answer);
			ContinueDialog.SetActive(false);
			BroadcastMessage("DeclineContinue");
		}
	}

	public void OnWatchedRewardVideoAd()
	{
		ContinueDialog.SetActive(false);
		BroadcastMessage("AcceptContinue");
	}

	public void LoadMenu ()
	{
		// Restores normal speed in case the menu is left from a paused state with timeScale 0.
		Time.timeScale=1.5f;
		SceneManager.LoadScene (0);
	}
	void UnlockAchievement(string id)
	{
		Service.instance.playCenter.UnlockAchievement(id);
	}
	void IncrementAchievement(string id)
	{
		Service.instance.playCenter.IncrementAchievement(id);
	}
	/// <summary>
	/// Every goal bumps the five incremental goal achievements and the goal combo; clear goals also
	/// feed their own incremental achievements and combo.
	/// </summary>
	void Goal(float distance,float height,bool floored,bool clear,bool special)
	{
		IncrementAchievement(achievementSoldier);
		IncrementAchievement(achievementCorporal);
		IncrementAchievement(achievementCaptain);
		IncrementAchievement(achievementGeneral);
		IncrementAchievement(achievementAdmiral);
		goalsCombo++;

		#region Goals achievements
		if (clear)
		{
			UnlockAchievement(achievementExactly);
			IncrementAchievement(achievementPeasInABucket);
			IncrementAchievement(achievementClearHundred);
			IncrementAchievement(achievementApFits);
			IncrementAchievement(achievementUnrealSniper);
			clearGoalsCombo++;
		}

		// Only the highest reached tier is unlocked on each goal. Because the combo rises by one
		// per goal, a run of 12 has already passed 5 and unlocked Basketbomber before
		// CalibratedSight at 10.
		if (goalsCombo>=100)
		{
			UnlockAchievement(achievementTornBasket);
		}
		else if (goalsCombo>=50)
		{
			UnlockAchievement(achievementUnknowingAMiss);
		}
		else if (goalsCombo>=25)
		{
			UnlockAchievement(achievementInOneBreath);
		}
		else if (goalsCombo>=10)
		{
			UnlockAchievement(achievementCalibratedSight);
		}
		else if (goalsCombo>=5)
		{
			UnlockAchievement(achievementBasketbomber);
		}
		if (clearGoalsCombo>=24)
		{
			UnlockAchievement(achievementKeenEye);
		}
		else if (clearGoalsCombo>=12)
		{
			UnlockAchievement(achievementJeweler);
		}
		else if (clearGoalsCombo>=3)
		{
			UnlockAchievement(achievementBasketMutant);
		}
		if (floored)
		{
			UnlockAchievement(achievementSecondChance);
		}
		if (special)
		{
			UnlockAchievement(achievementBirdBall);
		}
		// The combination unlocks come in addition to the single ones above, so a floored,
		// special, clear goal unlocks SecondChance, BirdBall, Doublet and Triplet together.
		if (floored && clear)
		{
			UnlockAchievement(achievementDoublet);
		}
		if (floored && special && clear)
		{
			UnlockAchievement(achievementTriplet);
		}
		#endregion
	}
	void Fail()
	{
		// A missed throw ends both the goal run and the clear goal run.
		goalsCombo = clearGoalsCombo = 0;
	}
	void Throw()
	{
		IncrementAchievement(achievementNewbieNearBasket);
		IncrementAchievement(achievementSkilledHand);
		IncrementAchievement(achievementProShooter);
		IncrementAchievement(achievementVeteran);
	}
	public void ReloadLBTable()
	{
		Service.instance.playCenter.LoadLBData(LEADERBOARD_CURRENT);
	}
}
