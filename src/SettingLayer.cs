/*
 * Pause and settings menu. show activates it and, after the given delay, tweens the title and
 * buttons to their on-screen spots; Hide tweens them off and deactivates the object after 0.3
 * seconds, the tween length. Most buttons hide first and act after the same 0.3 seconds; the
 * listener hears play, audio and leaderboard choices. isAudio is static, so the audio choice lasts
 * across scenes and Home reads it at start.
 */
using EvmeTo;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SettingLayer : MonoBehaviour
{
    /// <summary>
    /// The Button whose Image shows the audio state icon.
    /// </summary>
    public Button pkButtons;
    public Sprite[] audioSprites;
    public static bool isAudio = true;
    public GameObject pauI;
    public GameObject btnPlay;
    public GameObject btnRe;
    public GameObject btnSou;
    public GameObject btnHome;
    public GameObject btnRank;
    public interface ISettingLayerListener
    {
        void SettingLayer_Play();
        void SettingLayer_ChangeAudioSetting(bool isEnabled);
        void SettingLayer_ShowLeaderBoard();
    }
    private ISettingLayerListener settingLayerListener;

    public void setSettingLayerListener(ISettingLayerListener settingLayerListener)
    {
        this.settingLayerListener = settingLayerListener;
    }

    // Use this for initialization
    void Start()
    {
        // audioSprites index 0 means audio on and 1 means off, the same mapping case 3 uses.
        pkButtons.gameObject.GetComponent<Image>().sprite = audioSprites[isAudio ? 0 : 1];
    }

    private void Update()
    {
        // Update runs only while the layer is active, so Escape closes it only when it is showing.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Hide();
        }
    }

    public void show(float time)
    {
        gameObject.SetActive(true);
        // The buttons start tweening after the delay and take 0.3 seconds, so show(t) finishes
        // about t + 0.3 seconds later.
        DOVirtual.DelayedCall(time, () =>
        {
            pauI.transform.DOMoveY(5.7f, 0.3f);
            btnPlay.transform.DOMoveX(1.1f, 0.3f);
            btnRe.transform.DOMoveX(-1.1f, 0.3f);
            btnSou.transform.DOMoveX(-1.86f, 0.3f);
            btnHome.transform.DOMoveX(1.86f, 0.3f);
            btnRank.transform.DOScale(1, 0.3f);
        });
    }

    public void Hide()
    {
        // Home has no BlockLayer to unpause.
        if (BlockLayer.instance)
        {
            BlockLayer.instance.isPause = false;
        }
        pauI.transform.DOMoveY(7f, 0.3f);
        btnPlay.transform.DOMoveX(5f, 0.3f);
        btnRe.transform.DOMoveX(-5f, 0.3f);
        btnSou.transform.DOMoveX(-5f, 0.3f);
        btnHome.transform.DOMoveX(5, 0.3f);
        btnRank.transform.DOScale(0, 0.3f);
        DOVirtual.DelayedCall(0.3f, () =>
         {
             gameObject.SetActive(false);
         });
    }

    public void Clicked(int buttonIndex)
    {
        SoundManager.PlaySound("btn", 1);
        switch (buttonIndex)
        {
            case 0:
                Hide();
                // Waiting 0.3 seconds lets the slide-out finish before the listener resumes play.
                DOVirtual.DelayedCall(0.3f, () =>
                {
                    gameObject.SetActive(false);
                    if (settingLayerListener != null)
                    {
                        settingLayerListener.SettingLayer_Play();
                    }
                });
                break;
            case 1:
                Hide();
                DOVirtual.DelayedCall(0.3f, () =>
                {
                    // A restart shows an interstitial before clearing and reloading GameScreen.
                    AdmobController.instance.ShowInterstitial();
                    // The saved board is cleared before reloading, so the restart begins from an
                    // empty map; Home has no BlockLayer, so only the resume flag goes there.
                    if (BlockLayer.instance)
                    {
                        BlockLayer.instance.ClearDataMap();
                    }
                    else
                    {
                        PlayerPrefs.DeleteKey("Score_cur");
                    }
                    SceneManager.LoadScene("GameScreen");
                });
                break;
            case 2:
                Hide();
                DOVirtual.DelayedCall(0.3f, () =>
                {
                    if (settingLayerListener != null)
                    {
                        // With Home as listener, this opens the leaderboard.
                        settingLayerListener.SettingLayer_ShowLeaderBoard();
                    }
                });
                break;
            case 3:
                // The audio toggle leaves the menu open and updates the icon and the listener at
                // once.
                isAudio = !isAudio;
                pkButtons.gameObject.GetComponent<Image>().sprite = audioSprites[isAudio ? 0 : 1];
                if (settingLayerListener != null)
                {
                    settingLayerListener.SettingLayer_ChangeAudioSetting(isAudio);
                }
                break;
            case 4:
                // The page opens after 0.3 seconds without hiding the menu.
                DOVirtual.DelayedCall(0.3f, () =>
                {
                    Application.OpenURL("https://www.facebook.com/ExampleGameStudio/");
                });
                break;

        }
    }
}
