/*
 * Drives the home screen: on start it registers itself as listener of the settings layer, input
 * field and leaderboard, makes sure a player name is stored and starts music if audio is on. A
 * leaderboard rename opens the input field, whose confirm saves the name and refreshes an open
 * board; the Escape key closes settings or quits.
 */
using EvmeTo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Home : MonoBehaviour, SettingLayer.ISettingLayerListener, BInputField.IBInputFieldListener, LeaderBoard.ILeaderBoardListener
{
    public GameObject btnPlay;
    public GameObject logo;
    public GameObject play;
    public SettingLayer settingLayer;
    public LeaderBoard leaderBoard;
    public BInputField bInputField;
    public AudioSource bgMusic;
    public static Home instance;

    // Use this for initialization
    void Start()
    {
        // Keeps one static Home; a later instance destroys its own object.
        if (instance)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
        Screen.fullScreen = false;
        bInputField.addInputFieldListener(this);
        settingLayer.setSettingLayerListener(this);
        // Writes back the stored name or an empty string, so the key exists before the check
        // below.
        PlayerPrefs.SetString("Name", PlayerPrefs.GetString("Name", string.Empty));
        if (PlayerPrefs.GetString("Name") == string.Empty)
        {
            // Random.Range with ints excludes the upper bound, giving names from Player100 to
            // Player1999.
            PlayerPrefs.SetString("Name", "Player" + Random.Range(100, 2000));
            PlayerPrefs.Save();
        }
        if (SettingLayer.isAudio)
        {
            bgMusic.Play();
        }
        leaderBoard.addLeaderBoardListener(this);
    }

    public void SettingLayer_Play()
    {
        settingLayer.gameObject.SetActive(false);
    }

    public void PKButton_Clicked(int buttonIndex)
    {
        settingLayer.show(0f);
    }

    private void Update()
    {
        // Escape first closes an open settings layer; only with it closed does it quit the
        // application.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (settingLayer.gameObject.activeSelf)
            {
                settingLayer.gameObject.SetActive(false);
            }
            else
            {
                Application.Quit();
            }
        }
    }

    public void SettingLayer_ChangeAudioSetting(bool isEnabled)
    {
        if (isEnabled)
        {
            bgMusic.Play();
        }
        else
        {
            if (bgMusic.isPlaying)
            {
                bgMusic.Pause();
            }
        }
    }

    public void SettingLayer_ShowLeaderBoard()
    {
        SoundManager.PlaySound("btn", 1);
        leaderBoard.Show();
    } 

    public void GameOver_ShowLeaderBoard()
    {
        SoundManager.PlaySound("btn", 1);
        leaderBoard.Show();
    }

    public void BInputField_ButtonClicked(string text, int buttonIndex)
    {
        if (buttonIndex == 0)
        {
            SoundManager.PlaySound("btn", 1);
            PlayerPrefs.SetString("Name", text);
            PlayerPrefs.Save();
            // Show runs again only when the board is open, so the new name goes out in a fresh
            // request; on Home there is no BlockLayer, so Show always requests.
            if (leaderBoard.gameObject.activeSelf)
            {
                leaderBoard.Show();
            }
        }
        else if (buttonIndex == 1)
        {
            SoundManager.PlaySound("btn", 1);
        }
    }

    public void LeaderBoard_Rename()
    {
        SoundManager.PlaySound("btn", 1);
        // The input field's confirm comes back through BInputField_ButtonClicked.
        bInputField.Show();
    }

    public void OnClickPlay()
    {
        SoundManager.PlaySound("btn", 1);
        SceneManager.LoadScene("GameScreen");
        
    }

    public void Share()
    {
        Application.OpenURL("https://www.facebook.com/ExampleGameStudio/");
        SoundManager.PlaySound("btn", 1);
    }

    public void Rate()
    {
        SoundManager.PlaySound("btn",1);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.blockcube3d");
    }
}
