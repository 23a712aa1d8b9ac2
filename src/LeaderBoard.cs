/*
 * Shows a ranking panel for the player's best score. Show either fetches the ranking from a score
 * server with a GET request or, in a game scene with cached server text, uses that text; both
 * paths end in RequestSuccess, which parses JSON, puts the player in the last HiScore slot and
 * players ahead in earlier slots. Data.idPopup tracks the state Escape acts on: 1 while the board
 * is open, 3 while the error notice shows, 0 once closed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using SimpleJSON;

public class LeaderBoard : MonoBehaviour
{

    public HiScore[] hiScores;
    public RectTransform Frame;
    /// <summary>
    /// Scores are multiplied by this when sent and divided when read; Awake sets it to 1, so values
    /// pass unchanged.
    /// </summary>
    private int numCoefficient;
    private string gameName;
    public string link = "http://203.0.113.10/studio/scoreapp/public/";
    private const string get_send_score = "get_send_score";
    public GameObject loadingObject;
    public GameObject noti;
    public interface ILeaderBoardListener
    {
        void LeaderBoard_Rename();
    }
    private ILeaderBoardListener leaderBoardListener;

    public void addLeaderBoardListener(ILeaderBoardListener leaderBoardListener)
    {
        this.leaderBoardListener = leaderBoardListener;
    }

    // Use this for initialization
    void Awake()
    {
        gameName = "BlockWood3D";
        numCoefficient = 1;
    }

    void Start()
    {
    }

    public void Show(bool isRestart = false)
    {
        // An interstitial ad is shown on every open, before any data loads.
        AdmobController.instance.ShowInterstitial();
        gameObject.SetActive(true);
        loadingObject.SetActive(true);
        if (!isRestart)
        {
            // Home has no BlockLayer and so no cached text.
            if (!BlockLayer.instance || BlockLayer.instance.dataServer.text == string.Empty)
            {
                StartCoroutine(SendGETRequest());
            }
            else
            {
                loadingObject.SetActive(false);
                Frame.gameObject.SetActive(true);
                Frame.DOAnchorPosY(0, 0.7f).SetEase(Ease.OutBack);
                RequestSuccess(BlockLayer.instance.dataServer.text, PlayerPrefs.GetInt("BEST") * numCoefficient);
            }
        }
        else
        {
            // A restart always asks the server and ignores any cached text.
            StartCoroutine(SendGETRequest());
        }
        // Set right after the coroutine starts; a failed request later changes it to 3, since the
        // coroutine only resumes after the response.
        Data.idPopup = 1;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (Data.idPopup == 3)
            {
                Data.idPopup = 0;
                noti.SetActive(false);
                gameObject.SetActive(false);
            }
            else if (Data.idPopup == 1)
            {
                Hide(true);
            }
        }
    }

    public void Hide(bool isPause)
    {
        AdmobController.instance.ShowBaner();
        // Slides the frame up to y 1162, then deactivates the board and clears the popup state
        // when the tween ends.
        Frame.DOAnchorPosY(1162, 0.7f).OnComplete(() =>
        {
            gameObject.SetActive(false);
            Data.idPopup = 0;
        });
    }

    IEnumerator SendGETRequest()
    {
        // Example: with BEST 250 and coefficient 1, the request sends score=250.
        int score = PlayerPrefs.GetInt("BEST") * numCoefficient;
        string imei = SystemInfo.deviceUniqueIdentifier;
        string gameMode = "Normal";
        string playerName = PlayerPrefs.GetString("Name");
        if (playerName.Equals(string.Empty))
        {
            playerName = "Player" + Random.Range(100, 2000);
            PlayerPrefs.SetString("Name", playerName);
            PlayerPrefs.Save();
        }
        int around = 4;
        // Only the player name is URL-escaped; around asks the server for nearby rankings with the
        // value 4.
        string url = link + get_send_score + "?ime=" + imei + "&name_game=" + gameName + "&mode_game=" + gameMode + "&score=" + score + "&player_name=" + WWW.EscapeURL(playerName) + "&avt=" + Data.idSelectAvatar + "&around=" + around;
        WWW www = new WWW(url);
        yield return www;

        loadingObject.SetActive(false);
        if (www.error != null)
        {
            loadingObject.SetActive(false);
            noti.SetActive(true);
            Data.idPopup = 3;
        }
        else
        {
            loadingObject.SetActive(false);
            Frame.gameObject.SetActive(true);
            Frame.DOAnchorPosY(0, 0.7f).SetEase(Ease.OutBack);
            RequestSuccess(www.text, score);
        }
    }

    void RequestSuccess(string text, int m_score)
    {
        JSONNode js = JSONNode.Parse(text);
        int currentPosition = js["current_position"].AsInt;
        int score = js["score"].AsInt / numCoefficient;
        string playerName = PlayerPrefs.GetString("Name");
        int avt = js["avt"].AsInt;
        // A higher server score becomes the new local BEST; otherwise the local score is shown.
        // Example: server 300 and local 250 saves and shows 300; server 200 and local 250 shows
        // 250.
        if (score > m_score)
        {
            PlayerPrefs.SetInt("BEST", score);
            PlayerPrefs.Save();
        }
        else
        {
            score = m_score;
        }

        // The last slot always holds the player, numbered with the server's current_position.
        hiScores[hiScores.Length - 1].gameObject.SetActive(true);
        hiScores[hiScores.Length - 1].setStt(currentPosition);
        hiScores[hiScores.Length - 1].setName(playerName);
        hiScores[hiScores.Length - 1].setScore(score);
        hiScores[hiScores.Length - 1].setAvt(avt);

        JSONNode preLst = js["pre_player"];
        int limit = 0;
        // limit works out to the smaller of the pre_player count and the slot count minus one.
        // Example: 5 slots and 2 entries gives 2; 5 slots and 6 entries gives 4, so only the first
        // 4 entries show.
        if (preLst.Count > (hiScores.Length - 2))
        {
            limit = hiScores.Length - 1;
        }
        else
        {
            limit = preLst.Count;
        }
        for (int i = 0; i < limit; i++)
        {
            JSONNode item = preLst[i];
            int prescore = item["score"].AsInt / numCoefficient;
            string preplayerName = item["player_name"].Value;
            int preavt = item["avt"].AsInt;
            hiScores[i].gameObject.SetActive(true);
            hiScores[i].setName(preplayerName);
            hiScores[i].setScore(prescore);
            hiScores[i].setAvt(preavt);
        }
        // Slots from limit up to, but not including, the player's last slot are hidden, so rows
        // from an earlier show disappear.
        for (int i = limit; i < hiScores.Length - 1; i++)
        {
            hiScores[i].gameObject.SetActive(false);
        }
    }

    public void PKButton_Clicked(int buttonIndex)
    {
        switch (buttonIndex)
        {
            case 0:
                SoundManager.PlaySound("btn", 1);
                if (leaderBoardListener != null)
                {
                    leaderBoardListener.LeaderBoard_Rename();
                }
                break;
            case 1:
                SoundManager.PlaySound("btn", 1);
                Hide(true);
                break;
            // Closes the error notice and the board at once, without the slide-out tween.
            case 5:
                Data.idPopup = 0;
                gameObject.SetActive(false);
                noti.SetActive(false);
                break;
        }
    }
}
