/*
 * Submits the best score to a leaderboard service with a GET request and shows the rank it
 * returns. Request starts a coroutine that builds the query from the saved best score, the device
 * identifier, the player name and the avatar id, and RequestSuccess then parses the JSON reply.
 * Action 0 only updates the rank label, while action 1 also fills the game-over ranking rows from
 * the players returned around this one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class DataServer : MonoBehaviour
{
    string gameName;

    public string link = "http://203.0.113.1/scoreapi/public/";
    const string get_send_score = "get_send_score";
    public string text;
    private void Awake()
    {
        gameName = "BlockWood3D";
    }

    IEnumerator SendGETRequest(int id_action)
    {
        int score = PlayerPrefs.GetInt("BEST");
        string imei = SystemInfo.deviceUniqueIdentifier;
        string gameMode = "Normal";
        string playerName = PlayerPrefs.GetString("Name");
        // A missing name is replaced by a random one and saved, so later requests reuse it.
        if (playerName.Equals(string.Empty))
        {
            playerName = "Player" + Random.Range(100, 2000);
            PlayerPrefs.SetString("Name", playerName);
            PlayerPrefs.Save();
        }
        int around = 4;
        // The player name is URL-escaped because it is free text typed by the player.
        string url =
            link + get_send_score + "?ime=" + imei
                    + "&name_game=" + gameName
                    + "&mode_game=" + gameMode
                    + "&score=" + score
                    + "&player_name=" + WWW.EscapeURL(playerName)
                    + "&avt=" + Data.idSelectAvatar
                    + "&around=" + around;

        WWW www = new WWW(url);

        yield return www;

        if (www.error != null)
        {

        }
        else
        {
            RequestSuccess(www.text, score + 1, id_action);
        }
    }

    void RequestSuccess(string text, int m_score, int id_action)
    {
        this.text = text;
        var node = JSONNode.Parse(text);
        Data.positionServer = node["current_position"].AsInt;
        if (id_action == 0)
        {
            BlockLayer.instance.txtPosSever.text = "#" + Data.positionServer.ToString();
        }
        else
        if (id_action == 1)
        {
            // Cập nhật rank of player
            BlockLayer.instance.txtPosSever.text = "#" + Data.positionServer.ToString();
            // Lấy 4 thằng xung quanh
            var nodeChild = node["around_player"];
            for (int i = 0; i < nodeChild.Count; i++)
            {
                JSONNode temp = nodeChild[i];
                int pos = temp["current_position"].AsInt;
                string player_name = temp["player_name"].Value;
                // An empty name in the reply gets a random placeholder for display only; it is not
                // stored.
                if (player_name == string.Empty)
                {
                    player_name = "Player" + Random.Range(100, 2000);
                }
                int _idAvt = temp["avt"].AsInt;
                BlockLayer.instance.SetRankGameOver(i, _idAvt, pos, Data.positionServer, player_name);
            }
        }
    }

    /// <summary>
    /// Must be called on an active object, because it starts a coroutine on this component.
    /// </summary>
    public void Request(int id_action)
    {
        StartCoroutine(SendGETRequest(id_action));
    }
}
