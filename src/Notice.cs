/*
 * show instantiates the Notice prefab from Resources; the copy registers with its close button in
 * Start and destroys itself on any click.
 */
using UnityEngine;

public class Notice : MonoBehaviour, EvmeTo.PKButton.IPKButtonListener
{
    public EvmeTo.PKButton closeButton;
    // Use this for initialization
    void Start()
    {
        closeButton.addPKButtonListener(this);
    }

    public static void show()
    {
        Instantiate(Resources.Load<GameObject>("Notice"));
    }

    public void PKButton_Clicked(int buttonIndex)
    {
        Destroy(gameObject);
    }
}
