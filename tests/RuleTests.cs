/*
 * Checks scoring, dealing, game over, the rate prompt and leaderboard failures. Each test restores
 * a saved state with Resume, acts through drags, clicks, keys or direct calls, then reads the
 * board, PlayerPrefs and scene objects. Boards are eight rows of eight characters, '#' for filled
 * and '.' for empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The rules and error paths that the game rests on.
public class RuleTests : GameTest
{
    static readonly string[] Empty = Enumerable.Repeat("........", 8).ToArray();

    // Rows from fullFrom down are full but for column 0; column 0 is full but for row 7 when
    // fullColumn is set. The piece fills the holes with its first cell at (row, 0).
    [Theory]
    [InlineData(7, false, 0, 7, 1 + 72)]
    [InlineData(8, true, 0, 7, 1 + 72)]
    [InlineData(7, true, 0, 7, 1 + 202)]
    [InlineData(5, false, 5, 5, 3 + 432)]
    [InlineData(4, false, 8, 4, 4 + 864)]
    [InlineData(3, false, 13, 3, 5 + 1440)]
    public void ClearedLinesScoreByTier(int fullFrom, bool fullColumn, int piece, int row, int gain)
    {
        // Example: fullFrom 5 without fullColumn leaves holes at column 0 of rows 5 to 7. Filling
        // them clears three rows, for 3 placed cells plus 432. The data's line terms for one to
        // five lines are 72, 202, 432, 864 and 1440.
        string[] board = Enumerable.Range(0, 8).Select(i => (fullColumn && i < 7 ? "#" : ".") + (i >= fullFrom ? "#######" : ".......")).ToArray();
        Resume(board, 0, (-2, piece));
        Drag(0, row, 0);
        // One second lets the clear finish before the board and score are read.
        Host.Run(1);
        Assert.DoesNotContain('#', Board());
        Assert.Equal(gain, PlayerPrefs.GetInt("Score_cur"));
    }

    [Theory]
    [InlineData(2000, 11)]
    [InlineData(4000, 12)]
    [InlineData(6000, 13)]
    public void DealtPieceIdsGrowWithTheScoreAndTheRareSquareSkipsAHand(int score, int highest)
    {
        BlockLayer bl = Resume(Empty, score, (-2, 0));
        List<int[]> hands = new List<int[]>();
        for (int k = 0; k < 100; k++)
        {
            bl.SpawnBlocks();
            // Each SpawnBlocks call appends three pieces, so the last three are the new hand.
            hands.Add(bl.blocks.Skip(bl.blocks.Count - 3).Select(b => b.id).ToArray());
        }
        Assert.Equal(highest, hands.Max(h => h.Max()));
        // Id 3 may appear at most once per hand and never in consecutive hands, yet must appear at
        // least once in 100 hands.
        Assert.All(hands, h => Assert.True(h.Count(id => id == 3) <= 1));
        for (int k = 1; k < hands.Count; k++) Assert.False(hands[k - 1].Contains(3) && hands[k].Contains(3));
        Assert.Contains(hands, h => h.Contains(3));
    }

    [Fact]
    public void ASavedBoardWithNoMoveStartsANewGame()
    {
        Resume(Stuck, 50, (0, 3));
        // One frame lets the game find that no move is left. It then empties the board, deals
        // three pieces and drops the saved score.
        Host.Step();
        Assert.DoesNotContain('#', Board());
        Assert.Equal(3, BlockLayer.instance.blocks.Count);
        Assert.False(PlayerPrefs.HasKey("Score_cur"));
    }

    [Fact]
    public void DecliningTheVideoEndsTheGame()
    {
        PlaceTheLastFit(1600);
        Host.Run(1);
        Click("NoThanks");
        Host.Run(3);
        Assert.False(Active("viewVideo"));
        Assert.True(Active("lid"));
        Assert.False(PlayerPrefs.HasKey("Score_cur"));
    }

    /// <summary>
    /// The prompt shows only with ClickRateCount 4, ClickRateCountTotal below 2 and no ClickRate.
    /// Showing it resets the count to 0, and otherwise the count rises by one.
    /// </summary>
    [Theory]
    [InlineData(4, 0, false, true)]
    [InlineData(3, 0, false, false)]
    [InlineData(4, 2, false, false)]
    [InlineData(4, 0, true, false)]
    public void RatePromptOnTheFifthGameOverAtMostTwiceNeverAfterTheStore(int count, int total, bool rated, bool shown)
    {
        PlayerPrefs.SetInt("ClickRateCount", count);
        PlayerPrefs.SetInt("ClickRateCountTotal", total);
        if (rated) PlayerPrefs.SetInt("ClickRate", 1);
        BlockLayer bl = Resume(Empty, 0, (-2, 0));
        // Activating the game-over objects puts the scene in its game-over state, and the next
        // step lets it react.
        bl.lid.SetActive(true);
        bl.gameOverInLid.SetActive(true);
        bl.gameOverInBraket.SetActive(true);
        bl.gameOverPanel.gameObject.SetActive(true);
        Host.Step();
        Assert.Equal(shown, Active("rate"));
        Assert.Equal(shown ? 0 : count + 1, PlayerPrefs.GetInt("ClickRateCount"));
    }

    [Fact]
    public void LeaderboardShowsItsNoticeWhenTheServerIsDown()
    {
        // Port 0 yields a free port, and stopping the listener at once leaves nothing listening
        // there, so score server requests fail.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Scenes.ScoreServer = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        BlockLayer bl = Resume(Empty, 0, (-2, 0));
        Assert.Equal("#", Text("txtPosSever"));
        bl.leaderBoard.Show(false);
        Host.Run(0.5f);
        Assert.True(Active("noti"));
        // idPopup is 3 while the failure notice shows, and Escape closes the leaderboard and
        // resets it to 0.
        Assert.Equal(3, Data.idPopup);
        Player.Execute("key Escape");
        Assert.False(Active("leaderBoard"));
        Assert.Equal(0, Data.idPopup);
        bl.leaderBoard.Show(false);
        Host.Run(0.5f);
        Click("NotiClose");
        Assert.False(Active("leaderBoard"));
    }

    [Fact]
    public void LeaderboardFillsAtMostTheRowsAboveThePlayer()
    {
        PlayerPrefs.SetInt("BEST", 8000000);
        // Six unique entries score 100 to 600 above the player's best of 8000000.
        for (int k = 6; k >= 1; k--) Send("above-" + k + "-" + Guid.NewGuid(), 8000000 + k * 100, "P" + k);
        BlockLayer bl = Resume(Empty, 0, (-2, 0));
        bl.leaderBoard.Show(false);
        Host.Run(0.5f);
        // Only the four nearest entries above the player fit, from P4 down to P1, so P5 and P6 are
        // left out, and row 4 holds the player.
        Assert.Equal(new[] { "P4", "P3", "P2", "P1" }, Enumerable.Range(0, 4).Select(i => Text("txtName" + i)));
        Assert.Equal(PlayerPrefs.GetString("Name"), Text("txtName4"));
    }
}
