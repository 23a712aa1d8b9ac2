// Stands in for the game's online score server: an in-memory HttpListener on loopback.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public class ScoreServer
{
    class Player
    {
        public string Ime, Game, Mode, Name;
        public int Score, Avt;
    }

    readonly HttpListener listener = new HttpListener();
    // Kept in registration order, so a stable sort keeps earlier players first on ties.
    readonly List<Player> players = new List<Player>();
    readonly object gate = new object();

    public ScoreServer(string prefix)
    {
        listener.Prefixes.Add(prefix);
    }

    public void Start()
    {
        listener.Start();
        Task.Run(Serve);
    }

    public void Stop()
    {
        listener.Stop();
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            _ = Task.Run(() => Handle(context));
        }
    }

    void Handle(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        try
        {
            if (context.Request.HttpMethod != "GET" || !context.Request.Url.AbsolutePath.EndsWith("get_send_score"))
            {
                response.StatusCode = 404;
                return;
            }
            string json;
            lock (gate)
            {
                json = SendScore(HttpUtility.ParseQueryString(context.Request.Url.Query));
            }
            byte[] body = Encoding.UTF8.GetBytes(json);
            response.ContentType = "application/json";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
        finally
        {
            response.Close();
        }
    }

    static int Number(string text, int fallback)
    {
        int value;
        return int.TryParse(text, out value) ? value : fallback;
    }

    string SendScore(NameValueCollection query)
    {
        string ime = query["ime"] ?? "", game = query["name_game"] ?? "", mode = query["mode_game"] ?? "";
        Player player = players.Find(p => p.Ime == ime && p.Game == game && p.Mode == mode);
        if (player == null)
        {
            player = new Player { Ime = ime, Game = game, Mode = mode, Score = int.MinValue };
            players.Add(player);
        }
        player.Name = query["player_name"] ?? "";
        player.Avt = Number(query["avt"], 0);
        player.Score = Math.Max(player.Score, Number(query["score"], 0));
        int around = Math.Max(0, Number(query["around"], 4));

        List<Player> table = players.FindAll(p => p.Game == game && p.Mode == mode);
        // List.Sort is not stable; tie-break on registration order instead.
        table.Sort((a, b) => a.Score != b.Score ? b.Score.CompareTo(a.Score) : players.IndexOf(a).CompareTo(players.IndexOf(b)));
        int index = table.IndexOf(player);

        int preStart = Math.Max(0, index - around);
        int aroundStart = Math.Max(0, Math.Min(index - around / 2, table.Count - around));
        return JsonSerializer.Serialize(new Dictionary<string, object>
        {
            ["current_position"] = index + 1,
            ["score"] = player.Score,
            ["avt"] = player.Avt,
            ["player_name"] = player.Name,
            ["pre_player"] = Entries(table, preStart, index - preStart),
            ["around_player"] = Entries(table, aroundStart, Math.Min(around, table.Count)),
        });
    }

    static List<Dictionary<string, object>> Entries(List<Player> table, int start, int count)
    {
        var list = new List<Dictionary<string, object>>();
        for (int i = start; i < start + count; i++)
        {
            list.Add(new Dictionary<string, object>
            {
                ["player_name"] = table[i].Name,
                ["score"] = table[i].Score,
                ["avt"] = table[i].Avt,
                ["current_position"] = i + 1,
            });
        }
        return list;
    }
}

static class Program
{
    public static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8765/";
        new ScoreServer(prefix).Start();
        Console.WriteLine("Score server listening on " + prefix);
        Thread.Sleep(Timeout.Infinite);
    }
}
