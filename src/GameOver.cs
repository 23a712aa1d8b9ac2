/*
 * Shows the game-over panel, counts the score and best up from their current values, and routes
 * its buttons to a scene reload, a leaderboard listener or links. On each start it also counts
 * panel openings in PlayerPrefs to decide when to show the rate prompt.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOver : MonoBehaviour
{

    public Text Txtscore;
    public Text TxtHigh;
    public Sprite[] audioSprites;
    public GameObject rate;

    public interface IGameOverListener
    {
        void GameOver_ShowLeaderBoard();
    }
    private IGameOverListener gameOverListener;
    private int numScore;
    private int numBest;

    public void addGameOverListener(IGameOverListener gameOverListener)
    {
        this.gameOverListener = gameOverListener;
    }

    // Use this for initialization
    void Start()
    {
        // Every start adds one to the count; with the checks below, the prompt shows on the fifth
        // opening, at most twice, and never once ClickRate is set. Example: counts go 1 to 5, the
        // prompt shows, the total becomes 1 and the count restarts at 0.
        PlayerPrefs.SetInt("ClickRateCount", PlayerPrefs.GetInt("ClickRateCount") + 1);
        if (!PlayerPrefs.HasKey("ClickRate") && PlayerPrefs.GetInt("ClickRateCount") == 5 && PlayerPrefs.GetInt("ClickRateCountTotal") < 2)
        {
            PlayerPrefs.SetInt("ClickRateCountTotal", PlayerPrefs.GetInt("ClickRateCountTotal") + 1);
            rate.SetActive(true);
            PlayerPrefs.SetInt("ClickRateCount", 0);
            PlayerPrefs.Save();
        }
    }

    public int NumberScore
    {
        get
        {
            return numScore;
        }

        set
        {
            numScore = value;
            Txtscore.text = numScore.ToString();
        }
    }

    public int NumberBest
    {
        get
        {
            return numBest;
        }

        set
        {
            numBest = value;
            TxtHigh.text = numBest.ToString();
        }
    }

    public void show(int score, int best)
    {
        gameObject.SetActive(true);
        // Each tween step goes through the property setter, so the text updates every frame for
        // the two seconds.
        DOTween.To(() => NumberScore, x => NumberScore = x, score, 2f);
        DOTween.To(() => NumberBest, x => NumberBest = x, best, 2f);
    }
    void StartActions()
    {

    }

    public void OnClick(int buttonIndex)
    {
        SoundManager.PlaySound("btn", 1);
        switch (buttonIndex)
        {
            case 0:
                SceneManager.LoadScene("GameScreen");
                break;
            case 1:
                if (gameOverListener != null)
                {
                    gameOverListener.GameOver_ShowLeaderBoard();
                }

                break;
            case 2:
                rate.SetActive(false);
                break;
            case 3:

                break;
            case 4:
                Application.OpenURL("https://www.facebook.com/ExampleGameStudio/");

                break;
            case 5:
                // Setting this key makes the Start check fail from then on, so the rate prompt
                // does not show again.
                PlayerPrefs.SetInt("ClickRate", 1);
                Application.OpenURL(Data.link_store);
                break;
        }
    }
}
