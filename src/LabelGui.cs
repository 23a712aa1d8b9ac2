using UnityEngine;

/// <summary>
/// World-space label: setText and setColor store, Build puts them on the TextMesh.
/// </summary>
public class LabelGui : MonoBehaviour
{
    private string text = string.Empty;
    private Color color;
    // Without setColor the TextMesh keeps its own colour.
    private bool hasColor;

    public void setText(string text)
    {
        this.text = text;
    }

    public void setColor(Color color)
    {
        this.color = color;
        hasColor = true;
    }

    public void Build()
    {
        TextMesh textMesh = GetComponent<TextMesh>();
        textMesh.text = text;
        if (hasColor)
        {
            textMesh.color = color;
        }
    }
}
