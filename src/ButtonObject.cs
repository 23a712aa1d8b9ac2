/*
 * Handles taps on a sprite button only while no popup is open (Data.idPopup is 0). On press it
 * gives feedback by id, tinting ids 2, 3 and 7 grey or enlarging ids 4, 5 and 6. On release it
 * undoes that feedback and then calls the BlockLayer action for the id.
 */
using UnityEngine;

public class ButtonObject : MonoBehaviour
{
    SpriteRenderer spriteRenderer;
    public int id;

    private void Start()
    {
        spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
    }

    void OnMouseDown()
    {
        if (Data.idPopup == 0)
        {
            SoundManager.PlaySound("btn", 1f);
            if (id == 2 || id == 3 || id == 7)
            {
                spriteRenderer.color = new Color32(147, 147, 147, 255);
            }
            else
            if (id == 4 || id == 5 || id == 6)
            {
                transform.localScale = new Vector3(1.1f, 1.1f, 1.1f);
            }
        }

    }
    void OnMouseUp()
    {
        if (Data.idPopup == 0)
        {
            if (id == 2 || id == 3 || id == 7)
            {
                spriteRenderer.color = new Color32(255, 255, 255, 255);
            }
            else
            if (id == 4 || id == 5 || id == 6)
            {
                transform.localScale = new Vector3(1f, 1f, 1f);
            }

            // Button ids don't match the OnClick argument: 0 sends 3, 1 sends 4, 4 sends 0, 5
            // sends 2 and 6 sends 1, while ids 2, 3 and 7 call the resume, replay and restart
            // methods.
            switch (id)
            {
                case 0:
                    BlockLayer.instance.OnClick(3);
                    break;
                case 1:
                    BlockLayer.instance.OnClick(4);
                    break;
                case 2:
                    BlockLayer.instance.Resum();
                    break;
                case 3:
                    BlockLayer.instance.Replay();
                    break;
                case 4:
                    BlockLayer.instance.OnClick(0);
                    break;
                case 5:
                    BlockLayer.instance.OnClick(2);
                    break;
                case 6:
                    BlockLayer.instance.OnClick(1);
                    break;
                case 7:
                    BlockLayer.instance.ReStarGame();
                    break;
            }
        }
    }
}
