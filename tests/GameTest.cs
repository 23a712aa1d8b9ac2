using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test gets a fresh engine, its own PlayerPrefs file and device id, and the score server
// stand-in started in this process on a free loopback port.
public abstract class GameTest : IDisposable
{
    protected static readonly string Server = StartServer();
    protected readonly string prefsFile = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
    protected readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    static string StartServer()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string prefix = "http://127.0.0.1:" + port + "/";
        new ScoreServer(prefix).Start();
        return prefix;
    }

    protected GameTest()
    {
        Host.Reset();
        PlayerPrefs.UseFile(prefsFile);
        Screen.SetResolution(1080, 1920, false);
        Data.is_replay = false;
        Data.positionServer = 0;
        Data.idPopup = 0;
        Data.count_replay = 0;
        SettingLayer.isAudio = true;
        UnityEngine.Random.InitState(7);
        SystemInfo.deviceUniqueIdentifier = Guid.NewGuid().ToString();
        Scenes.ScoreServer = Server;
        Scenes.Register();
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(prefsFile);
        Host.ThrowErrors();
    }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Host.Step();
    }

    // Another player on the score server, under its own device id.
    protected static string Send(string device, int score, string name)
    {
        using HttpClient client = new HttpClient();
        return client.GetStringAsync(Server + "get_send_score?ime=" + device + "&name_game=BlockWood3D&mode_game=Normal&score=" + score + "&player_name=" + name + "&avt=2&around=4").Result;
    }

    // Starts GameScreen on a saved game: rows of '#' (filled) and '.', the score, and the hand as
    // (slot x, piece id).
    protected static BlockLayer Resume(string[] board, int score, params (float x, int id)[] hand)
    {
        info saved = new info { cells = new System.Collections.Generic.List<info.CellData>(), blocks = new System.Collections.Generic.List<info.BlockData>() };
        for (int i = 0; i < 8; i++)
            for (int j = 0; j < 8; j++)
                if (board[i][j] == '#') saved.cells.Add(new info.CellData { x = i, y = j });
        foreach ((float x, int id) in hand) saved.blocks.Add(new info.BlockData { x = x, id = id });
        PlayerPrefs.SetInt("Score_cur", score);
        PlayerPrefs.SetString("MapData", JsonUtility.ToJson(saved));
        Data.is_replay = true;
        Load("GameScreen");
        Host.Run(0.5f);
        return BlockLayer.instance;
    }

    protected static string Board()
    {
        string s = "";
        for (int i = 0; i < 8; i++)
        {
            for (int j = 0; j < 8; j++) s += BlockLayer.instance.cells[i, j].gameObject.activeSelf ? '#' : '.';
            s += i < 7 ? "\n" : "";
        }
        return s;
    }

    protected static string[] Rows(string board) { return board.Split('\n'); }

    protected static bool Active(string name) { return GameObject.Find(name) != null; }

    protected static string Text(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Text>().text; }

    protected static void Click(string name) { Assert.Equal("", Player.Click(name)); }

    protected static void Drag(int slot, int row, int col) { Assert.Equal("", Player.Drag(slot, row, col)); }

    protected static JsonElement Rank(string device, int score, string name) { return JsonDocument.Parse(Send(device, score, name)).RootElement; }

    // Resumes the Stuck board with a single and the 3x3 square in hand and drops the single on
    // (0, 0): after it nothing fits.
    protected static BlockLayer PlaceTheLastFit(int score)
    {
        BlockLayer bl = Resume(Stuck, score, (-2, 0), (0, 3));
        Drag(0, 0, 0);
        return bl;
    }

    // Every row and column keeps a hole after a single fills (0, 0), and nothing bigger than a
    // horizontal or vertical pair ever fits.
    protected static readonly string[] Stuck =
    {
        "..######",
        "#..#####",
        "##..####",
        "###..###",
        "####..##",
        "#####..#",
        "######..",
        ".######.",
    };
}
