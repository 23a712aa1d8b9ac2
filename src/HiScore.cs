using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One leaderboard row: rank, name, score and avatar.
/// </summary>
public class HiScore : MonoBehaviour {

    public Text txtStt;
    public Text txtName;
    public Text txtScore;
    public Image avt;

    public void setName(string playerName)
    {
        txtName.text = playerName;
    }

    public void setScore(int score)
    {
        txtScore.text = string.Empty + score;
    }

    public void setStt(int stt)
    {
        // Some rows may have no rank text, so the rank is only set when it exists.
        if (txtStt != null)
        {
            txtStt.text = "#" + stt;
        }
    }

    public void setAvt(int idAvt)
    {
        // idAvt must be a valid index into BlockLayer's avatars; Home has none and keeps the sprite.
        if (BlockLayer.instance)
        {
            avt.sprite = BlockLayer.instance.avatars[idAvt];
        }
    }
}
