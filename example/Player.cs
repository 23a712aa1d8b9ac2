// The host's part: what the Unity player does with a finger and keys, and a printed screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using EvmeTo;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every command that changes the scene ends with Host.Step, or Host.Run for wait, so a following
/// show already reflects it.
/// </summary>
public static class Player
{
    // Runs one typed command; returns what it prints.
    public static string Execute(string line)
    {
        // Splitting with a count of 2 keeps every later space in the argument: "type my name"
        // gives "type" and "my name", and a blank line gives the empty command.
        string[] words = line.Trim().Split(' ', 2);
        string rest = words.Length > 1 ? words[1] : "";
        switch (words[0])
        {
            case "wait":
                // The invariant culture parses "0.5" the same way in every locale; a bad number
                // throws out of Execute.
                Host.Run(float.Parse(rest, CultureInfo.InvariantCulture));
                return "";
            case "click":
                return Click(rest);
            case "drag":
                string[] n = rest.Split(' ');
                // Fewer than three numbers after drag throws instead of returning a message.
                return Drag(int.Parse(n[0]), int.Parse(n[1]), int.Parse(n[2]));
            case "type":
                return Type(rest);
            case "key":
                // The key name must match a KeyCode member exactly, such as Escape.
                Host.PressKey(Enum.Parse<KeyCode>(rest));
                Host.Step();
                return "";
            case "show":
                return Show();
            case "":
                return "";
        }
        return "unknown command: " + words[0] + " (wait S, click NAME, drag SLOT ROW COL, type TEXT, key Escape, show, quit)";
    }

    // A press and release on the object: its mouse handlers and its Button's listeners.
    public static string Click(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go == null) return "no active object named " + name;
        // SendMessage reaches every script on the object, so PKButton and other mouse handlers see
        // a full press and release; a UI Button does not handle these messages, so its listeners
        // are invoked directly.
        go.SendMessage("OnMouseDown");
        go.SendMessage("OnMouseUp");
        Button button = go.GetComponent<Button>();
        if (button != null) button.onClick.Invoke();
        Host.Step();
        return "";
    }

    /// <summary>
    /// Maps pos_x to a hand slot: pos_x values of -2, 0 and 2 give slots 0, 1 and 2, the three
    /// slots that Show lists.
    /// </summary>
    static int Slot(BlockNew piece) { return Mathf.RoundToInt(piece.pos_x / 2 + 1); }

    // Drags the hand piece in the slot so that its first cell is over board cell row, col.
    public static string Drag(int slot, int row, int col)
    {
        // Without a BlockLayer, as in Home, no piece is found; with two pieces in one slot, the
        // first in the list is used.
        BlockNew piece = BlockLayer.instance ? BlockLayer.instance.blocks.Find(b => Slot(b) == slot) : null;
        if (piece == null) return "no piece in slot " + slot;
        GameObject go = piece.gameObject;
        Camera cam = Camera.main;
        Host.SetPointer(cam.WorldToScreenPoint(go.transform.position));
        go.SendMessage("OnMouseDown");
        Host.Step();
        // The piece is held 1.3 units above the finger.
        Vector3 offset = piece.trans[0].position - go.transform.position;
        // The offset is subtracted so that the first cell lands on the board cell instead of the
        // piece's origin, and the 1.3 lift is subtracted too; for a board cell at world (1, 2, 0)
        // and an offset of (-0.5, 0.5, 0), the pointer goes to world (1.5, 0.2, 0).
        Host.SetPointer(cam.WorldToScreenPoint(Data.MatrixToPosition(row, col) - offset - new Vector3(0, 1.3f, 0)));
        go.SendMessage("OnMouseDrag");
        Host.Step();
        go.SendMessage("OnMouseUp");
        Host.Step();
        return "";
    }

    public static string Type(string text)
    {
        InputField[] fields = UnityEngine.Object.FindObjectsOfType<InputField>();
        if (fields.Length == 0) return "no active input field";
        // Only the first active field found gets the text, and the text is set directly instead of
        // being typed.
        fields[0].text = text;
        Host.Step();
        return "";
    }

    public static string Show()
    {
        StringBuilder s = new StringBuilder("scene: " + Host.sceneName + "\n");
        BlockLayer bl = BlockLayer.instance;
        if (bl && bl.cells != null)
        {
            HashSet<int> hints = new HashSet<int>();
            foreach (GameObject go in GameObjectsNamed("suggest_cell"))
            {
                BPoint p = Data.PositionToMatrix(go.transform.position);
                // The key flattens row and column as x*8+y, the same as the i*8+j lookup below,
                // and like the 01234567 header it assumes an 8-wide board.
                hints.Add(p.x * 8 + p.y);
            }
            s.Append("board (# filled, + hint):\n  01234567\n");
            for (int i = 0; i < Data.col_row; i++)
            {
                s.Append(i + " ");
                for (int j = 0; j < Data.col_row; j++)
                    s.Append(bl.cells[i, j].gameObject.activeSelf ? '#' : hints.Contains(i * 8 + j) ? '+' : '.');
                s.Append('\n');
            }
            s.Append("hand:");
            for (int slot = 0; slot < 3; slot++)
            {
                BlockNew piece = bl.blocks.Find(b => Slot(b) == slot);
                // sprite_gameover_blocks[3] is the game-over counterpart of sprite_blocks[3],
                // which Scenes gives every piece cell, so a match marks a piece drawn in game-over
                // art.
                bool greyed = piece != null && piece.trans[0].GetComponent<SpriteRenderer>().sprite == bl.sprite_gameover_blocks[3];
                s.Append(piece == null ? "  " + slot + ": -" : "  " + slot + ": id " + piece.id + (greyed ? " greyed" : ""));
            }
            s.Append('\n');
        }
        foreach (Text t in UnityEngine.Object.FindObjectsOfType<Text>()) s.Append(t.name + ": " + t.text + "\n");
        foreach (Image image in UnityEngine.Object.FindObjectsOfType<Image>())
            if (image.sprite != null) s.Append(image.name + ": [" + image.sprite.name + "]\n");
        foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
            if (t.text != "") s.Append(t.name + ": " + t.text + "\n");
        List<string> clickable = new List<string>();
        foreach (Component c in UnityEngine.Object.FindObjectsOfType<Component>())
            if ((c is Button || c is ButtonObject || c is PKButton) && !clickable.Contains(c.name)) clickable.Add(c.name);
        s.Append("clickable: " + string.Join(", ", clickable) + "\n");
        GameObject music = GameObject.Find("Music");
        s.Append("music: " + (music != null && music.GetComponent<AudioSource>().isPlaying ? "playing" : "stopped") + "\n");
        s.Append("camera rect: " + Camera.main.rect);
        return s.ToString();
    }

    static List<GameObject> GameObjectsNamed(string name)
    {
        List<GameObject> found = new List<GameObject>();
        // FindObjectsOfType skips inactive objects, so hidden hint cells are not counted.
        foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>()) if (t.name == name) found.Add(t.gameObject);
        return found;
    }
}
