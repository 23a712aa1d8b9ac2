/*
 * Makes the block pass-through once a Player-tagged object hits it, and destroys the block three
 * seconds after any collision.
 */
using UnityEngine;
using DG.Tweening;

public class EffectBlock : MonoBehaviour
{
    public Sprite[] spr;
    private int id;

    // Use this for initialization
    void Start()
    {

    }
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            gameObject.GetComponent<Collider2D>().isTrigger = true;
        }
        Destroy(gameObject, 3);
    }
}
