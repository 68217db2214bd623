/*
 * Runs the main menu. It shows one panel at a time with a pop-in scale, and it toggles panels back
 * to main on a second open or on escape. It also remembers which game scene the ball store should
 * start. Start prepares a display ball from the player's current ball ID that throws itself at a
 * cloth net, and it keeps the sign-in button text in step with the game service player state. Thin
 * wrappers forward achievements, leaderboards, rating and sharing to Service and the
 * cross-platform social client.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using DG.Tweening;
using SA.CrossPlatform.GameServices;
using SA.CrossPlatform.Social;
using SA.Foundation.Templates;


public class MenuController : MonoBehaviour {

	public Canvas canvas;

	public enum Panels
	{
		none,
		main,
		settings,
        ballstore,
        shop,
        roulette
	}
	public Panels StartUpPanel;

	public GameObject Header;
	public GameObject panelMain;
	public GameObject panelBallStore;
	public Image panelBallStoreBody;
	public GameObject panelShop;
	public GameObject panelRoulette;

	public GameObject startPlayButton;

	/// <summary>
	/// Panel or window that is currently visible; OpenPanel hides it before showing the next one,
	/// and escape returns to main unless it is main.
	/// </summary>
	public GameObject _panelActive;

	public Sprite ballStoreBack;
	public Sprite ballStoreBackPlay;

	public static MenuController data;

	/// <summary>
	/// Build index that StartGame loads; -1 means no mode is chosen, and opening main resets it.
	/// </summary>
	public int sceneToLoad;

	[Space]

	#region Play Service

	public Button SignInOutButton;

	public Texture2D shareImage;

	// ball prefab and net cloth
	private GameObject ballPrefab;
	public Cloth net;

	/// <summary>
	/// Kept as a one-element array because Cloth takes its sphere colliders as an array of pairs.
	/// </summary>
	ClothSphereColliderPair[] colPair;

	float secretTimer;
	int secretTaps;

	#endregion

	/// <summary>
	/// Decides which way the next SwithPlayServiceMenu call moves the menu; each call flips it.
	/// </summary>
	bool PlayServiceMenuActive = true;
	public RectTransform PlayServiceMenu;

	/// <summary>
	/// Must run before other scripts use MenuController.data, which is assigned here rather than in
	/// Awake.
	/// </summary>
	void Start () 
	{
		canvas.renderMode=RenderMode.ScreenSpaceCamera;
		canvas.gameObject.SetActive(true);

		data = this;
		Header.SetActive(true);

        panelMain.SetActive(true);
		panelBallStore.SetActive(false);
		panelShop.SetActive(false);
		panelRoulette.SetActive(false);
		startPlayButton.SetActive(false);
		SwithPlayServiceMenu();

		// Main counts as open first, so OpenPanel hides it when another panel starts up and escape
		// returns from that panel to main.
		_panelActive=panelMain;

        OpenPanel(StartUpPanel);

		// Prefab names are 1-based while the stored ID is 0-based: ID 0 loads "Balls/ball_1".
		ballPrefab = Resources.Load("Balls/ball_"+(Service.instance.data.currentBallID+1).ToString()) as GameObject;
		GameObject ball = Instantiate(ballPrefab);
		ball.transform.position=new Vector3(6.45f,4.92f,0f);
		// The gameplay Ball component is swapped for AutoThrow, and the ball becomes the net's
		// collider so the cloth reacts when the display ball passes through.
		Destroy(ball.GetComponent<Ball>());
		ball.AddComponent<AutoThrow>();
		colPair = new ClothSphereColliderPair[1];
		colPair[0].first = ball.GetComponent<SphereCollider>();
		net.sphereColliders=colPair;

		Time.timeScale=1.5f;

		OnSignUpdated();
	}

	void OnEnable()
	{
		UM_GameService.SignInClient.OnPlayerUpdated.AddListener(OnSignUpdated);
	}
	void OnDisable()
	{
		UM_GameService.SignInClient.OnPlayerUpdated.RemoveListener(OnSignUpdated);
	}
	void OnSignUpdated()
	{
		SignInOutButton.interactable=true;
		UM_PlayerInfo info = UM_GameService.SignInClient.PlayerInfo;
		Debug.Log("[PlayCenter] OnSignUpdated: "+info.State);
		if (info.State==UM_PlayerState.Authenticated)
		{
			// The button is re-enabled on every player update, which ends the lock set by
			// ToggleSign.
			SignInOutButton.GetComponentInChildren<TextMeshProUGUI>().text="Sign out <br>\uF2F5";
		}
		else
		{
			SignInOutButton.GetComponentInChildren<TextMeshProUGUI>().text="Sign in <br>\uF2F6";
		}
	}
	public void ToggleSign()
	{
		// The button stays disabled until the service reports a player update, so repeated taps
		// can't queue sign-in and sign-out together.
		SignInOutButton.interactable=false;
		UM_PlayerInfo info = UM_GameService.SignInClient.PlayerInfo;
		if (info.State==UM_PlayerState.Authenticated)
		{
			Service.instance.playCenter.SignOut();
			Debug.Log("[MyLog] SignOut");
		}
		else
		{
			Service.instance.playCenter.SignIn();	
			Debug.Log("[MyLog] SignIn");
		}
	}

	void Update()
	{
		if ( Input.GetKeyDown( "escape" ) && _panelActive!=panelMain )
		{
			OpenPanel(MenuController.Panels.main);
		}
		if (Input.GetKey(KeyCode.R))
		{
			SceneManager.LoadScene (SceneManager.GetActiveScene().buildIndex);
		}
	}

    /// <summary>
    /// String overload for inspector button events; any unknown name falls back to the main panel.
    /// </summary>
    public void OpenPanel(string panel_to_open)
    {
    	switch (panel_to_open)
    	{
    		case "settings":
    			OpenPanel(Panels.settings);
    			break;
    		case "ballstore":
    			OpenPanel(Panels.ballstore);
    			break;
    		case "shop":
    			OpenPanel(Panels.shop);
    			break;
    		case "roulette":
    			OpenPanel(Panels.roulette);
    			break;
    		default:
    			OpenPanel(Panels.main);
    			break;
    	}
    }
	public void OpenPanel(Panels panel_to_open)
	{
        startPlayButton.SetActive(false);
        panelBallStoreBody.sprite = ballStoreBack;
        // The previous panel is hidden first, so the toggle checks below compare against a panel
        // that is already inactive.
        if (_panelActive)
		{
			_panelActive.SetActive(false);
		}

		switch (panel_to_open)
		{
			case Panels.main:
				panelMain.SetActive(true);

				sceneToLoad=-1;		
				_panelActive = panelMain;
				break;
			case Panels.settings:
				GameObject windowSettings = Service.instance.settings.SettingsWindow;

				// Opening settings while it is shown toggles back to main; clearing _panelActive
				// first stops the nested call from hiding the settings window a second time.
				if (_panelActive && _panelActive==windowSettings)
				{
					_panelActive = null;
					OpenPanel(Panels.main);
					return;
				}
				windowSettings.SetActive(true);
				_panelActive = windowSettings;
				break;
			case Panels.ballstore:
				if (_panelActive && _panelActive==panelBallStore)
				{
					OpenPanel(Panels.main);
				}
				else
				{
					panelBallStore.SetActive(true);
                
	                // The start button and play background only appear when the store was opened
	                // through SetSceneToLoad; opening it from the menu leaves sceneToLoad at -1.
	                if (sceneToLoad>-1)
	                {
	                    startPlayButton.SetActive(true);
	                    panelBallStoreBody.sprite = ballStoreBackPlay;
	                }

					_panelActive = panelBallStore;
				}
				break;
            case Panels.shop:
                if (_panelActive && _panelActive == panelShop)
                {
                    OpenPanel(Panels.main);
                }
                else
                {
                    panelShop.SetActive(true);

                    _panelActive = panelShop;
                }
                break;
            case Panels.roulette:
                if (_panelActive && _panelActive == panelRoulette)
                {
                    OpenPanel(Panels.main);
                }
                else
                {
                    panelRoulette.SetActive(true);

                    _panelActive = panelRoulette;
                }
                break;

            case Panels.none:
				_panelActive.SetActive(false);
				_panelActive=null;
				break;
		}

		// Whatever panel ends up active pops in from 0.7 to full scale over 0.3 seconds.
		if (_panelActive)
		{
			_panelActive.transform.localScale=new Vector3(0.7f,0.7f,0.7f);
			_panelActive.transform.DOScale(1f,0.3f);
		}
	}

	public void PopUpWindow(GameObject window)
	{
		window.SetActive(true);
		window.transform.localScale=Vector3.zero;
		window.transform.DOScale(Vector3.one,0.4f).SetEase(Ease.OutQuart);
	}

	public void AnimateButtonIcon(Transform icon)
    {
        // Killing tweens and resetting scale and rotation first lets repeated taps restart from
        // rest instead of drifting.
        icon.DOKill();
        icon.localScale = Vector3.one;
        icon.localEulerAngles = Vector3.zero;

        Vector3 scalePunch = -new Vector3(0.85f, 0.85f, 1f);
        Vector3 turnPunch = -new Vector3(0,0,360);
        float time = 0.6f;

        icon.transform.DOPunchScale(scalePunch, time);
        // LocalAxisAdd turns a full -360 degrees relative to the current angle, so the icon ends
        // where it started.
        icon.transform.DOLocalRotate(turnPunch, time, RotateMode.LocalAxisAdd);
    }
    
    /// <summary>
    /// Stores the chosen mode and opens the ball store, where the start button then calls StartGame
    /// with this index.
    /// </summary>
    public void SetSceneToLoad(int i)
    {
    	sceneToLoad=i;
    	OpenPanel(Panels.ballstore);
    }
    public void StartGame()
	{
		SceneManager.LoadScene(sceneToLoad);
	}

    public void SwithPlayServiceMenu()
    {
    	// Only the bottom offset is animated, between 0 and -455, through a captured local value
    	// that is written back on each update.
    	float animatedValue = PlayServiceMenu.offsetMin.y;

    	float target = PlayServiceMenuActive ? 0 : -455;

    	DOTween.To(()=> animatedValue, x=> animatedValue = x, target, 0.5f)
    		.OnUpdate(()=>{
    			PlayServiceMenu.offsetMin = new Vector2(PlayServiceMenu.offsetMin.x,animatedValue);
    		})
    		.OnComplete(()=>{
    		});

    	PlayServiceMenuActive=!PlayServiceMenuActive;

    }
	public void OpenAchievements()
	{
		Service.instance.playCenter.OpenAchievements();
	}
	public void OpenLeaderboards()
	{
		Service.instance.playCenter.OpenLeaderboards();
	}
	public void OpenUrl(string url)
	{
		Application.OpenURL(url);
	}

	public void RateAppOnStore()
	{
		Service.instance.rateApp.GoRateApp();
	}

	public void NativeShare()
    {
        // Builds a system share sheet with fixed text, the app URL from the rate service and
        // shareImage; the result is only logged.
        UM_iNativeSharingClient client = UM_SocialService.SharingClient;
        UM_ShareDialogBuilder b = new UM_ShareDialogBuilder();
        b.SetText("Highly recommend to play this awesome game!");
        b.SetUrl(Service.instance.rateApp.AppUrl());
        b.AddImage(shareImage);

        client.SystemSharingDialog(b, (SA_Result result) => {
            if (result.IsSucceeded) {
                Debug.Log("Sharing started ");
            } else {
                Debug.Log("Failed to share: " + result.Error.FullMessage);
            }
        });
    }

}
