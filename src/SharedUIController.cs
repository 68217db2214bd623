/*
 * Runs the shared UI canvas, which is kept alive across scene loads. On each load it maps the
 * build index to a mode name, resets panels, dialogs and the coin counter, and shows the UI group
 * for that mode. It fills a leaderboard table whose rows are gathered once at start and switches
 * between sign-in, loading and results views. Panel buttons forward to GameController.data, and
 * tween helpers animate pop-up texts and coin bursts placed through a world-to-canvas conversion.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.UI;
using TMPro;
using UnityEngine.SceneManagement;
using DG.Tweening;

using SA.CrossPlatform.GameServices;
using SA.Foundation.Templates;
using SA.Android.GMS.Common.Images;

using SA.iOS.GameKit;





using UnityEngine.Analytics;

/// <summary>
/// The rank, name and score texts and the avatar image of one leaderboard row, filled in by
/// FetchLbRows.
/// </summary>
[Serializable]
public class LBRow
{
    public TextMeshProUGUI rank;
    public TextMeshProUGUI name;
    public RawImage avatar;
    public TextMeshProUGUI score;
}

public class SharedUIController : MonoBehaviour
{
    /// <summary>
    /// Build index of the last loaded scene. A value of 0 makes UpdateUIElements stop before the
    /// mode-specific UI.
    /// </summary>
    public int loadedSceneIndex;

    public GameObject SharedCanvas;
    public GameObject StartPanel;
    public GameObject CompletePanel;
    public TextMeshProUGUI CurrentCoinsValue;
    public TextMeshProUGUI ResultScoreValue;
    public TextMeshProUGUI ResultRewardValue;
    public GameObject CurrentCoinsIcon;
    public GameObject GetRewardButton;
    public GameObject NewBestScore;
    public GameObject RateMeDialog;
    public GameObject ContinueDialog;

    public Transform RewardIcon;
    
    /// <summary>
    /// Start calls OnSceneLoaded by hand only while this is still null or empty.
    /// </summary>
    public string currentScene;

    public TabUnit[] Tabs;

    public ParticleSystem CoinsBurst;

    public GameObject[] Arcade_ui;
    public GameObject[] Time_ui;
    public GameObject[] Distance_ui;

    [Space]
    public Transform LBRowsContainer;

    public GameObject LoadingLBView, SignInView;

    /// <summary>
    /// Starts empty and gets one entry per child of LBRowsContainer, in child order.
    /// </summary>
    public List<LBRow> LBRows = new List<LBRow>();

    /// <summary>
    /// UI toggles whose tag holds the leaderboard time span or collection; GetCurrentTimeSpan and
    /// GetCurrentCollection read them.
    /// </summary>
    public List<Toggle> timeToggles = new List<Toggle>();
    public List<Toggle> collectionToggles = new List<Toggle>();

    public void DestroyClone()
    {
        // Without this call, Awake keeps the canvas alive through every later scene load.
        Destroy(SharedCanvas);
    }
    private void Awake()
    {
        // OnSceneLoaded reconfigures the kept canvas for each new scene.
        DontDestroyOnLoad(SharedCanvas);
    }

    private void OnDestroy()
    {
        // Removes the handler from the static sceneLoaded event so it no longer calls into this
        // destroyed component.
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    private void Start()
    {
        SharedCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;

        // The scene already open when Start runs is not announced by this event, so it is handled
        // directly while currentScene is still empty.
        SceneManager.sceneLoaded += OnSceneLoaded;

        if (currentScene == null || currentScene == string.Empty)
        {
            OnSceneLoaded(SceneManager.GetActiveScene(), LoadSceneMode.Single);
        }

        FetchLbRows();
    }
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        currentScene = string.Empty;

        // Example: build index 2 gives "time". Any index other than 1 to 4, 0 included, gives
        // "menu".
        switch (scene.buildIndex)
        {
            case 1:
                currentScene = "arcade";
                break;
            case 2:
                currentScene = "time";
                break;
            case 3:
                currentScene = "distance";
                break;
            case 4:
                currentScene = "multiplayer";
                break;
            default:
                currentScene = "menu";
                break;
        }

        loadedSceneIndex = scene.buildIndex;

        UpdateUIElements();
    }

    void FetchLbRows()
    {
        // Each child is one row. Its first three TextMeshProUGUI components, in hierarchy order,
        // become rank, name and score, so every row needs at least three.
        foreach (Transform child in LBRowsContainer)
        {
            LBRow newRow = new LBRow();

            TextMeshProUGUI[] rowTextFields = child.GetComponentsInChildren<TextMeshProUGUI>();

            newRow.rank = rowTextFields[0];
            newRow.rank.text = string.Empty;

            newRow.name = rowTextFields[1];
            newRow.name.text = string.Empty;

            newRow.score = rowTextFields[2];
            newRow.score.text = string.Empty;

            // The first RawImage under the row is used as its avatar.
            newRow.avatar = child.GetComponentInChildren<RawImage>();


            LBRows.Add(newRow);

        }
    }

    public void ShowSignInView()
    {
        // Shows only the sign-in view.
        LBRowsContainer.gameObject.SetActive(false);
        SignInView.SetActive(true);
        LoadingLBView.SetActive(false);
    }
    public void StartLoadLB()
    {

        Debug.Log("[MyLog] StartLoadLB");
        // Shows only the loading view until UpdateLB shows the table.
        LBRowsContainer.gameObject.SetActive(false);
        SignInView.SetActive(false);
        LoadingLBView.SetActive(true);
    }

    public void UpdateLB(List<Score> scores, bool loadAva = true)
    {
        // Stays empty when the player is not signed in, so rows are then highlighted only for
        // scores with an empty player_id.
        string current_player_id = string.Empty;

        UM_PlayerInfo info = UM_GameService.SignInClient.PlayerInfo;

        if(info.State == UM_PlayerState.SignedIn)
        {
            current_player_id = info.Player.Id;
        }

        // Clears and recolors every row first, so rows past scores.Count stay blank instead of
        // keeping data from an earlier load.
        foreach (LBRow row in LBRows)
        {
            row.rank.text = string.Empty;
            row.name.text = string.Empty;
            row.score.text = string.Empty;

            row.rank.color = Color.white;
            row.name.color = Color.white;
            row.score.color = Color.white;

            row.avatar.gameObject.SetActive(false);
        }

        LBRowsContainer.gameObject.SetActive(true);
        LoadingLBView.SetActive(false);

        // Rows are indexed by score position, so scores must not hold more entries than LBRows.
        for (int i = 0; i < scores.Count; i++)
        {
            LBRows[i].rank.text = scores[i].rank.ToString();
            LBRows[i].name.text = scores[i].nickname.ToString();
            LBRows[i].score.text = scores[i].score.ToString();

            // UpdateLB_ios passes false and loads Game Center photos itself.
            if(loadAva) LoadAvatar_google(LBRows[i].avatar, scores[i].img_url);

            // Shows the signed-in player's own entry in yellow.
            if(scores[i].player_id == current_player_id)
            {

                LBRows[i].rank.color = Color.yellow;
                LBRows[i].name.color = Color.yellow;
                LBRows[i].score.color = Color.yellow;
            }


        }
    }

    public void UpdateLB_ios(List<Score> scores, List<ISN_GKPlayer> players)
    {
        // Fills the texts without URL avatars, then loads each player's photo into the row with
        // the same index, so players must match the order of scores.
        UpdateLB(scores, false);

        for(int i = 0; i < players.Count; i++)
        {
            LoadAvatar_ios(LBRows[i].avatar, players[i]);
        }
    }

    public void LoadAvatar_google(RawImage img, string url)
    {
        AN_ImageManager imageManager = new AN_ImageManager();

        imageManager.LoadImage(url, (imageLoadResult) => {

            if (imageLoadResult.IsSucceeded)
            {
                img.texture = imageLoadResult.Image;
                img.gameObject.SetActive(true);
            }
            else
            {
                // On a failed load the avatar stays hidden.
                img.gameObject.SetActive(false);
            }
        });
    }

    public void LoadAvatar_ios(RawImage img, ISN_GKPlayer player)
    {
        player.LoadPhoto(GKPhotoSize.Small, (result) => {

            if (result.IsSucceeded)
            {
                img.texture = result.Image;
                img.gameObject.SetActive(true);
            }
            else
            {
                // On failure the avatar keeps the hidden state set by UpdateLB.
                Debug.Log("Failed to load player's photo: " + result.Error.FullMessage);
            }


        });
    }
    public void SignInFromLBTable()
    {
        UM_iSignInClient client = UM_GameService.SignInClient;

        // On success, clears the signed_out flag and reloads the current leaderboard; on failure
        // the table is left unchanged.
        client.SingIn((result) => {

            if (result.IsSucceeded)
            {
                PlayerPrefs.SetInt("signed_out", 0);


                Service.instance.playCenter.LoadLBData(GameController.data.LEADERBOARD_CURRENT);

            }

        });
    }

    public string GetCurrentTimeSpan()
    {
        // Falls back to "week" when no toggle is on. Otherwise the first toggle that is on
        // supplies its tag.
        string current = "week";

        foreach(Toggle tog in timeToggles)
        {
            if (tog.isOn)
            {
                current = tog.tag;
                break;
            }
        }
        return current;
    }
    public string GetCurrentCollection()
    {
        // Falls back to "world". With no break here, the last toggle that is on wins.
        string current = "world";

        foreach (Toggle tog in collectionToggles)
        {
            if (tog.isOn)
            {
                current = tog.tag;
            }
        }
        return current;
    }
    public void ReloadLbTable()
    {
        GameController.data.ReloadLBTable();
    }
    public void OpenFullTable()
    {
        Service.instance.playCenter.OpenLeaderboard(GameController.data.LEADERBOARD_CURRENT);
    }
    public void UpdateUIElements()
    {
        // The camera is read again on every call because each scene brings its own main camera.
        SharedCanvas.GetComponent<Canvas>().renderMode = RenderMode.ScreenSpaceCamera;
        SharedCanvas.GetComponent<Canvas>().worldCamera = Camera.main;

        StartPanel.SetActive(false);
        CompletePanel.SetActive(false);

        // RateMeDialog may be unassigned; the other objects here are used without null checks.
        if (RateMeDialog != null)
        {
            RateMeDialog.SetActive(false);
        }
        

        NewBestScore.SetActive(false);
        ContinueDialog.SetActive(false);

        CoinsBurst.gameObject.SetActive(false);

        CurrentCoinsValue.text = Service.instance.data.basketcoins.ToString();

        // Re-enables the reward button that CompletePanel_GetReward disables after a claim.
        GetRewardButton.GetComponent<Button>().interactable = true;

        // The menu scene stops here and leaves the mode UI groups in whatever state they had.
        if (loadedSceneIndex == 0)
        {
            return;
        }
        

        // All three groups are hidden first, so only the current mode's group ends up active.
        // Index 4 shows none of them.
        foreach (GameObject gameObj in Arcade_ui)
        {
            gameObj.SetActive(false);
        }

        foreach (GameObject gameObj in Time_ui)
        {
            gameObj.SetActive(false);
        }

        foreach (GameObject gameObj in Distance_ui)
        {
            gameObj.SetActive(false);
        }

        switch (loadedSceneIndex)
        {
            case 1:
                foreach (GameObject gameObj in Arcade_ui)
                {
                    gameObj.SetActive(true);
                }
                break;
            case 2:
                foreach (GameObject gameObj in Time_ui)
                {
                    gameObj.SetActive(true);
                }
                break;
            case 3:
                foreach (GameObject gameObj in Distance_ui)
                {
                    gameObj.SetActive(true);
                }
                break;
            case 4:
                // Sets the same names as OnSceneLoaded for indexes that have no UI group.
                currentScene = "multiplayer";
                break;
            default:
                currentScene = "menu";
                break;
        }
    }

    public void OpenTab(string name)
    {
        // Compares against each TabUnit's name field. The matching tab's button is disabled to
        // mark it as selected and only its content is shown. When nothing matches, all contents
        // are hidden.
        foreach(TabUnit unit in Tabs)
        {
            if(unit.name == name)
            {
                unit.button.interactable = false;
                unit.content.SetActive(true);
            }
            else
            {
                unit.button.interactable = true;
                unit.content.SetActive(false);
            }
        }
    }

    //**** SNIPER UI ****//
    public void StartPanel_Start()
    {
        // Panel buttons do nothing while GameController.data is null.
        if (GameController.data != null)
        {
            GameController.data.StartPlay();

            StartPanel.SetActive(false);
        }
    }
    public void StartPanel_Toggle()
    {
        if (GameController.data != null)
        {
            GameController.data.ToggleSkip();
        }
    }

    public void CompletePanel_GetReward()
    {
        if (GameController.data != null)
        {
            GameController.data.GetReward();

            // Stops a second claim until UpdateUIElements enables the button again.
            GetRewardButton.GetComponent<Button>().interactable = false;
        }
    }

    public void ContinueDialogAnswer(string answer)
    {
        if (GameController.data != null)
        {
            GameController.data.ContinueDialogAnswer(answer);
        }
    }

    public void StartCoinsParticle(Vector3 startPos, Vector3 attractPos, int coinsCount = 30)
    {
        SoundController.data.playCoinsFall();

        // Places the burst at startPos and its first child at attractPos.
        CoinsBurst.GetComponent<RectTransform>().position = startPos;

        CoinsBurst.gameObject.SetActive(true);

        CoinsBurst.transform.GetChild(0).position = attractPos;

        var emission = CoinsBurst.emission;
        // The count is clamped to 1..30, so 0 gives 1 coin and 100 gives 30.
        emission.SetBurst(0, new ParticleSystem.Burst(0f, Mathf.Clamp(coinsCount, 1, 30)));

        emission.enabled = true;
        // Stopping and playing again restarts the system, so the new burst fires even if an
        // earlier one is still running.
        CoinsBurst.Stop();
        CoinsBurst.Play();
    }

    public void PlusTextTravel(RectTransform plusText, Vector3 startPos, GameObject target)
    {
        // Completes the running sequence on plusText so repeated calls do not stack and the
        // target's punch ends at its own scale.
        DOTween.Kill(plusText, true);

        // Starts at zero scale and rotated. Over the sequence it grows and unspins in 0.75 s while
        // flying to the target in 1 s, then shrinks in 0.3 s while the target punches its scale.
        plusText.localScale = Vector3.zero;

        // A zero startPos places the text at the canvas origin instead of a converted world point.
        if (startPos != Vector3.zero)
        {
            plusText.anchoredPosition = WorldToCanvasPosition(startPos, GameController.data.Canvas);
        }
        else
        {
            plusText.anchoredPosition = Vector3.zero;
        }

        plusText.localRotation = Quaternion.Euler(0, 0, -179);


        Vector3 endPlus = WorldToCanvasPosition(target.transform.position, GameController.data.Canvas);

        // Binding the sequence to plusText lets the DOTween.Kill call on the next use find and
        // finish it.
        Sequence tweenSequence = DOTween.Sequence().SetTarget(plusText);

        tweenSequence.Append(plusText.DOScale(Vector3.one, 0.75f).SetEase(Ease.OutBack)).
                                                Join(plusText.DOLocalRotate(Vector3.zero, 0.75f).SetEase(Ease.OutBack)).
                                                Join(plusText.DOAnchorPos(endPlus, 1f).SetEase(Ease.InExpo)).
                                                Append(plusText.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutBack)).
                                                Join(target.transform.DOPunchScale(new Vector3(0.5f, 0.5f, 0.5f), 1f, 0).SetEase(Ease.OutBack));
    }

    public void PopUp(RectTransform plusText, Vector3 startPos)
    {
        // Kills without completing, so a running pop-up stops wherever it is.
        DOTween.Kill(plusText);

        plusText.localScale = Vector3.zero;

        // A zero startPos keeps the text's current anchored position.
        if (startPos != Vector3.zero)
        {
            plusText.anchoredPosition = WorldToCanvasPosition(startPos, GameController.data.Canvas);
        }


        plusText.localRotation = Quaternion.Euler(0, 0, -179);

        Sequence tweenSequence = DOTween.Sequence().SetTarget(plusText);
        tweenSequence.Append(plusText.DOScale(Vector3.one, 0.75f).SetEase(Ease.OutBack)).
                                                Join(plusText.DOLocalRotate(Vector3.zero, 0.75f).SetEase(Ease.OutBack)).
                                                Append(plusText.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutBack));
    }

    public Vector2 WorldToCanvasPosition(Vector3 position, RectTransform canvasRect)
    {
        // Viewport coordinates run from 0 to 1. They are scaled by the canvas size and shifted by
        // its pivot. Example: viewport (0.5, 0.5) on a 1080x1920 canvas with pivot (0.5, 0.5)
        // gives 540 - 540 = 0 and 960 - 960 = 0.
        Vector2 canvasRelativePosition = Camera.main.WorldToViewportPoint(position);
        canvasRelativePosition.x *= canvasRect.sizeDelta.x;
        canvasRelativePosition.y *= canvasRect.sizeDelta.y;
        canvasRelativePosition.x -= canvasRect.sizeDelta.x * canvasRect.pivot.x;
        canvasRelativePosition.y -= canvasRect.sizeDelta.y * canvasRect.pivot.y;

        return canvasRelativePosition;
    }
}

/// <summary>
/// One tab for OpenTab: name is matched against its argument, and the button and content are
/// switched depending on whether the tab is the selected one.
/// </summary>
[Serializable]
public class TabUnit
{
    public string name;
    public Button button;
    public GameObject content;
}
