/*
 * Drives the Home scene and the shared scene parts through the GameTest helpers. Load opens a
 * scene, Click and Player input act on it, and Host.Run or Host.Step advance time. Each check then
 * reads objects, PlayerPrefs, Host state or the captured output.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The Home scene and the parts that any scene uses.
public class HomeTests : GameTest
{
    [Fact]
    public void Home_PlaysMusicOpensPagesAndStartsTheGame()
    {
        Load("Home");
        Assert.True(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
        Click("Share");
        Click("Rate");
        // Share and Rate each write one line, and the check expects the two lines next to each
        // other in click order.
        Assert.Contains("open https://www.facebook.com/ExampleGameStudio/\nopen https://play.google.com/store/apps/details?id=com.example.blockcube3d", output.ToString());
        Click("Play");
        Assert.Equal("GameScreen", Host.sceneName);
    }

    [Fact]
    public void Home_EscapeClosesTheSettingsPanelElseQuits()
    {
        Load("Home");
        Click("Settings");
        // The first Escape only closes the open settings panel, so quitting needs a second Escape.
        Player.Execute("key Escape");
        Assert.False(Active("settingLayer"));
        Assert.False(Host.quitRequested);
        Player.Execute("key Escape");
        Assert.True(Host.quitRequested);
    }

    [Fact]
    public void SettingsPanel_SlidesInTogglesSoundPlaysAndRestartsANewGame()
    {
        PlayerPrefs.SetInt("Score_cur", 40);
        Load("Home");
        Click("Settings");
        // Half a second lets the panel finish sliding in before btnPlay's x position is checked.
        Host.Run(0.5f);
        Assert.Equal(1.1f, GameObject.Find("btnPlay").transform.position.x, 3);
        Click("btnSou");
        Assert.False(GameObject.Find("Music").GetComponent<AudioSource>().isPlaying);
        Assert.Equal("audio1", GameObject.Find("btnSou").GetComponent<Image>().sprite.name);
        Click("btnHome");
        Host.Run(0.5f);
        // btnHome opens the same page as Share.
        Assert.Contains("open https://www.facebook.com/ExampleGameStudio/", output.ToString());
        Click("btnPlay");
        Host.Run(0.5f);
        Assert.False(Active("settingLayer"));
        Click("Settings");
        Click("btnRe");
        Host.Run(0.5f);
        Assert.Equal("GameScreen", Host.sceneName);
        // btnRe removes the Score_cur value seeded at the start of the test.
        Assert.False(PlayerPrefs.HasKey("Score_cur"));
    }

    [Fact]
    public void LeaderboardAndRenameFromHome()
    {
        Load("Home");
        Click("Settings");
        Click("btnRank");
        Host.Run(0.5f);
        // The expected position comes from the helper's own Rank reply for this device at score 0,
        // so the test does not fix a number that depends on the server.
        int rank = Rank(SystemInfo.deviceUniqueIdentifier, 0, "x").GetProperty("current_position").GetInt32();
        // Row 4 is the player's own row.
        Assert.Equal("#" + rank, Text("txtStt4"));
        Assert.Equal("0", Text("txtScore4"));
        Click("Rename");
        Player.Type("Home Name");
        Click("OK");
        Host.Run(0.5f);
        Assert.Equal("Home Name", PlayerPrefs.GetString("Name"));
        Assert.Equal("Home Name", Text("txtName4"));
    }

    [Fact]
    public void Notice_ShowsAndItsButtonClosesIt()
    {
        Load("Home");
        Notice.show();
        // One frame passes so the notice exists under its clone name before it is checked.
        Host.Step();
        Assert.True(Active("Notice(Clone)"));
        Click("NoticeClose");
        Assert.False(Active("Notice(Clone)"));
    }

    /// <summary>
    /// The target aspect is 1080/1920 = 0.5625. A 1080x2400 screen (0.45) keeps full width, with
    /// height 0.45/0.5625 = 0.8 and y = 0.1. A 1440x1920 screen (0.75) keeps full height, with
    /// width 0.75 and x = 0.125.
    /// </summary>
    [Theory]
    [InlineData(1080, 2400, 0f, 0.1f, 1f, 0.8f)]
    [InlineData(1440, 1920, 0.125f, 0f, 0.75f, 1f)]
    public void CameraLetterboxesTo1080x1920(int width, int height, float x, float y, float w, float h)
    {
        Screen.SetResolution(width, height, false);
        Load("Home");
        Assert.Equal(new Rect(x, y, w, h).ToString(), Camera.main.rect.ToString());
    }

    [Fact]
    public void SmallParts_SpinnerTriggerParticlesSpriteSwap()
    {
        Load("GameScreen");
        Transform spinner = GameObject.Find("Spinner").transform;
        float z = spinner.eulerAngles.z;
        Host.Run(0.5f);
        // A 90 degree turn in half a second is 180 degrees per second.
        Assert.Equal(90f, spinner.eulerAngles.z - z, 2);

        GameObject player = new GameObject("player");
        player.tag = "Player";
        GameObject block = new GameObject("effect", typeof(BoxCollider2D), typeof(EffectBlock));
        block.SendMessage("OnCollisionEnter2D", new Collision2D(player));
        Assert.True(block.GetComponent<Collider2D>().isTrigger);
        Host.Run(2.9f);
        // Unity's bool conversion of a destroyed object is false, so the block outlives 2.9
        // seconds but is gone by 3.1.
        Assert.True(block);
        Host.Run(0.2f);
        Assert.False(block);

        GameObject particle = ObjectPool.instance.GetObjectForType("woodcubeparticle", false);
        Host.Step();
        particle.SendMessage("OnParticleCollision", player);
        // A hit by the player switches particle collision off, and it is back on within 0.6
        // seconds.
        Assert.False(particle.GetComponent<ParticleSystem>().collision.enabled);
        Host.Run(0.6f);
        Assert.True(particle.GetComponent<ParticleSystem>().collision.enabled);

        Load("Home");
        btnHigSprite swap = GameObject.Find("Play").GetComponent<btnHigSprite>();
        swap.changeSpr(false);
        Assert.Equal("play1", swap.GetComponent<Image>().sprite.name);
    }
}
