/*
 * Plays the GameScreen scene end to end through the GameTest helpers. A test either starts from
 * Home and taps Play, or resumes a saved board with Resume, then acts with Click, Drag and Player
 * and lets the scene run with Host.Run before asserting. Results are read from the live scene
 * (Board, Text, Active), from PlayerPrefs and from the score server, whose Rank reply is checked
 * against the screen. Board strings hold eight rows of eight cells, row 0 first, with '#' for a
 * filled cell. Each test gets a fresh engine, prefs file and device id, so the score server is the
 * only state tests share.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using Xunit;

// The GameScreen scene, played through the scene that the host builds.
public class GameScreenTests : GameTest
{
    static readonly string[] Empty = Enumerable.Repeat("........", 8).ToArray();

    [Fact]
    public void Start_ShowsLoadingOpensTheLidDealsAHandAndShowsTheServerRank()
    {
        Load("Home");
        Click("Play");
        Host.Run(1);
        Assert.True(Active("Loading"));
        Host.Run(4.5f);
        BlockLayer bl = BlockLayer.instance;
        Assert.False(Active("Loading"));
        Assert.False(Active("lid"));
        Assert.False(bl.isPause);
        Assert.Equal(3, bl.blocks.Count);
        int rank = Rank(SystemInfo.deviceUniqueIdentifier, 0, PlayerPrefs.GetString("Name")).GetProperty("current_position").GetInt32();
        Assert.Equal("#" + rank, Text("txtPosSever"));
    }

    [Fact]
    public void Drag_PlacesOnEmptyCellsAndSnapsBackOffTheBoardOrOverFilledCells()
    {
        // Cloned because Empty is shared by every test; writing row 0 into it would leave a filled
        // cell on every later empty board.
        string[] board = (string[])Empty.Clone();
        board[0] = "#.......";
        PlayerPrefs.SetInt("BEST", 3);
        BlockLayer bl = Resume(board, 0, (-2, 7), (0, 0));
        BlockNew bar = bl.blocks[0];
        // Piece 7 is the four-cell row that later fills row 1, columns 0 to 3. Dropped at column 6
        // it would run to column 9, past the last column 7, so it snaps back.
        Drag(0, 0, 6);
        Drag(1, 0, 0);
        Host.Run(0.5f);
        Assert.Equal(2, bl.blocks.Count);
        Assert.Equal(new Vector3(-2, bar.pos_y, -2).ToString(), bar.transform.position.ToString());
        // The bar now lands on row 1, columns 0 to 3: four cells take the score from 0 to 4, one
        // above the old best of 3.
        Drag(0, 1, 0);
        Host.Run(0.3f);
        // The best counts up from the old best, and both labels end on the score.
        Assert.Equal("3", Text("TxtHighScore"));
        Host.Run(2);
        Assert.Equal(new[] { "#.......", "####...." }, Rows(Board()).Take(2));
        Assert.Single(bl.blocks);
        Assert.Equal(4, PlayerPrefs.GetInt("Score_cur"));
        Assert.Equal("4", Text("Txtscore"));
        Assert.Equal("4", Text("TxtHighScore"));
    }

    [Fact]
    public void FullRowAndColumnClearTogetherWithPraise()
    {
        string[] board = Enumerable.Repeat("#.......", 7).Append(".#######").ToArray();
        Resume(board, 10, (-2, 0));
        // The single at (7, 0) completes row 7 and column 0 together: 8 + 8 cells, less their
        // shared corner, make the 15 used below.
        Drag(0, 7, 0);
        Host.Run(0.6f);
        Assert.Equal(string.Join("\n", Empty), Board());
        Assert.True(Active("efect0(Clone)"));
        // 15 cells clear at 9 a cell, times 1.5: 202, after 10 and 1 for the placed cell.
        Assert.Equal(213, PlayerPrefs.GetInt("Score_cur"));
    }

    [Fact]
    public void PiecesThatFitNowhereAreGreyedAUniquePlacementIsHintedAndAnEmptyHandIsDealtAgain()
    {
        // Rows 0 to 2, columns 0 to 2 form the only empty 3x3 block, and piece 12 fits nowhere on
        // this board.
        string[] board = { "...#####", "...#####", "...#####", "#####.##", "####.###", "###.####", "#######.", "######.." };
        BlockLayer bl = Resume(board, 0, (-2, 0), (0, 3), (2, 12));
        Assert.Contains("2: id 12 greyed", Player.Show());
        // After the single fills (7, 7), the '+' cells in Player.Show mark the square's one place,
        // and piece 12 stays greyed.
        Drag(0, 7, 7);
        Host.Run(1);
        string show = Player.Show();
        Assert.Contains("0 +++#####\n1 +++#####\n2 +++#####", show);
        Assert.Contains("1: id 3  2: id 12 greyed", show);
        // The square completes rows 0 to 2, whose columns 3 to 7 were already full, so they clear
        // and piece 12 can then go at (0, 0).
        Drag(1, 0, 0);
        Host.Run(1);
        Drag(2, 0, 0);
        Host.Run(1);
        Assert.Equal(3, bl.blocks.Count);
    }

    [Fact]
    public void GameOver_SavesTheNewBestWithItsBannerCountsUpAndShowsTheRanksAround()
    {
        // The single fills (0, 0) of the Stuck board: the score becomes 100 + 1 = 101, above a
        // best that was never set.
        PlaceTheLastFit(100);
        Host.Run(4);
        Assert.True(Active("highScoreUI"));
        Assert.True(Active("lid"));
        Assert.Equal(101, PlayerPrefs.GetInt("BEST"));
        Assert.False(PlayerPrefs.HasKey("Score_cur"));
        Host.Run(7);
        Assert.False(Active("highScoreUI"));
        Assert.Equal("101", GameObject.Find("txtScore").GetComponent<TextMesh>().text);
        string name = PlayerPrefs.GetString("Name");
        // Asked again with score 0, the server still reports 101 for this device, so the game has
        // sent the new best.
        Assert.Equal(101, Rank(SystemInfo.deviceUniqueIdentifier, 0, name).GetProperty("score").GetInt32());
        Assert.Contains(Enumerable.Range(0, 4), i => GameObject.Find("nameRanks" + i).GetComponent<TextMesh>().text == name);
    }

    [Fact]
    public void SaveMe_WatchingTheVideoClearsTheTopLeftQuarterAndPlayGoesOn()
    {
        // With 1600 instead of 100, the same stuck board offers the video rather than the
        // game-over banner.
        BlockLayer bl = PlaceTheLastFit(1600);
        Host.Run(1);
        Assert.True(Active("viewVideo"));
        Click("Watch");
        Host.Run(2);
        // Every one of the top four rows starts with four empty cells, so the 4x4 top-left quarter
        // was cleared.
        Assert.All(Rows(Board()).Take(4), row => Assert.StartsWith("....", row));
        Assert.False(bl.isPause);
        Assert.False(Active("lid"));
        Assert.Equal(1601, PlayerPrefs.GetInt("Score_cur"));
    }

    [Fact]
    public void SaveAndResume_ANormalQuitKeepsBoardHandAndScore()
    {
        Load("Home");
        Click("Play");
        Host.Run(5.5f);
        Drag(0, 3, 3);
        Host.Run(1);
        string board = Board();
        string hand = string.Join(",", BlockLayer.instance.blocks.Select(b => b.pos_x + ":" + b.id));
        int score = PlayerPrefs.GetInt("Score_cur");
        // Each save reaches the disk whole, so a killed app also resumes this board.
        string map = PlayerPrefs.GetString("MapData");
        PlayerPrefs.UseFile(prefsFile);
        Assert.Equal(map, PlayerPrefs.GetString("MapData"));
        Host.Quit();

        // A new engine on the same prefs file; the scenes are registered again, as the GameTest
        // constructor does after its own reset.
        Host.Reset();
        PlayerPrefs.UseFile(prefsFile);
        Scenes.Register();
        Load("Home");
        Click("Play");
        Host.Run(5.5f);
        Assert.Equal(board, Board());
        Assert.Equal(hand, string.Join(",", BlockLayer.instance.blocks.Select(b => b.pos_x + ":" + b.id)));
        Assert.Equal(score, PlayerPrefs.GetInt("Score_cur"));
        // A fresh game starts from 0, so a positive score shows that the resumed game kept the
        // placed piece's points.
        Assert.True(score > 0);
    }

    [Fact]
    public void SettingsLid_TogglesKeptInPrefsPagesResumeAndReplay()
    {
        BlockLayer bl = Resume(Empty, 5, (-2, 0), (0, 1));
        // The single is placed first, so the empty board after Replay proves a real restart.
        Drag(0, 0, 0);
        Host.Run(1);
        Click("Setting");
        Host.Run(2);
        Click("image_button_sound");
        Assert.Equal(0, PlayerPrefs.GetInt(Data.key_sound));
        Click("image_button_music");
        Assert.Equal(0, PlayerPrefs.GetInt(Data.key_music));
        Click("image_button_music");
        Assert.True(BGMusic.instance.IsPlay());
        Click("Website");
        Click("RateUs");
        // The links go to the console, which GameTest captures in output, and appear in click
        // order.
        Assert.Contains("open https://studio.example/\nopen " + Data.link_store, output.ToString());
        Assert.Equal(1, PlayerPrefs.GetInt("ClickRate"));
        Click("Resume");
        Host.Run(2);
        Assert.False(bl.isPause);
        Click("Setting");
        Host.Run(2);
        Click("Replay");
        Host.Run(4);
        Assert.NotSame(bl, BlockLayer.instance);
        Assert.DoesNotContain('#', Board());
        Assert.Equal(3, BlockLayer.instance.blocks.Count);
    }

    [Fact]
    public void Leaderboard_ShowsThePlayersRankAndThePlayersJustAbove()
    {
        // Scores far above any other test's make Ann and Bob the only players ranked above this
        // device.
        PlayerPrefs.SetInt("BEST", 9000000);
        Send("ann-" + Guid.NewGuid(), 9000200, "Ann");
        Send("bob-" + Guid.NewGuid(), 9000100, "Bob");
        Resume(Empty, 0, (-2, 0));
        Click("Setting");
        Host.Run(2);
        Click("Leaderboard");
        Host.Run(1);
        int rank = Rank(SystemInfo.deviceUniqueIdentifier, 0, "x").GetProperty("current_position").GetInt32();
        Assert.Equal("#" + rank, Text("txtStt4"));
        Assert.Equal("9000000", Text("txtScore4"));
        Assert.Equal("Ann", Text("txtName0"));
        Assert.Equal("Bob", Text("txtName1"));
        Assert.False(Active("hiScores2"));
    }

    [Fact]
    public void Rename_SavesTheTypedNameAndReloadsAnEmptyNameGetsAPlayerName()
    {
        Resume(Empty, 0, (-2, 0));
        BlockLayer.instance.leaderBoard.Show(false);
        Host.Run(1);
        Click("Rename");
        // Player.Type returns an empty string when typing succeeds, like the Click and Drag checks
        // in GameTest.
        Assert.Equal("", Player.Type("Zed Q"));
        Click("OK");
        Host.Run(1);
        Assert.False(Active("bInputField"));
        Assert.Equal("Zed Q", PlayerPrefs.GetString("Name"));
        Assert.Equal("Zed Q", Text("txtName4"));
        Click("Rename");
        Player.Type("");
        Click("OK");
        Host.Run(1);
        Assert.Matches("^Player[0-9]{3,4}$", PlayerPrefs.GetString("Name"));
    }

    [Fact]
    public void AvatarPicker_PreviewsSavesAndClosesOnEscape()
    {
        BlockLayer bl = Resume(Empty, 0, (-2, 0));
        Click("Avatar");
        Host.Run(1);
        Click("checkImages3");
        Assert.Equal("avatar3", bl.avatar.sprite.name);
        Player.Execute("key Escape");
        Host.Run(1);
        Assert.False(Active("selectAvatar"));
        Assert.Equal(3, PlayerPrefs.GetInt(Data.key_idSelectAvatar));
        Assert.False(bl.isPause);
    }

    [Fact]
    public void RestartFromTheGameOverLid_StartsANewGame()
    {
        PlaceTheLastFit(100);
        Host.Run(10);
        Click("OverRestart");
        Host.Run(2);
        Assert.DoesNotContain('#', Board());
        Assert.Equal(3, BlockLayer.instance.blocks.Count);
        Assert.False(BlockLayer.instance.isPause);
    }

    [Fact]
    public void GameOverPanel_RatePromptOnTheFifthScreenAndItsButtons()
    {
        // Four earlier screens are already counted, so this game-over screen is the fifth and
        // shows the rate prompt.
        PlayerPrefs.SetInt("ClickRateCount", 4);
        BlockLayer bl = PlaceTheLastFit(100);
        Host.Run(10);
        Assert.Equal(bl.txtScore.GetComponent<TextMesh>().text, bl.gameOverPanel.Txtscore.text);
        Assert.Equal(bl.txtHighScore.GetComponent<TextMesh>().text, bl.gameOverPanel.TxtHigh.text);
        Assert.Equal("101", bl.gameOverPanel.TxtHigh.text);
        Assert.True(Active("rate"));
        Click("RateStore");
        Assert.Equal(1, PlayerPrefs.GetInt("ClickRate"));
        Click("RateClose");
        Assert.False(Active("rate"));
        Click("PanelPage");
        // The store line comes from RateStore and the page line from PanelPage, in click order.
        Assert.Contains("open " + Data.link_store + "\nopen https://www.facebook.com/ExampleGameStudio/", output.ToString());
        Click("PanelLeaderboard");
        Assert.True(Active("leaderBoard"));
        Click("PanelRestart");
        Host.Step();
        Assert.DoesNotContain('#', Board());
    }
}
