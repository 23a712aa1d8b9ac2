/*
 * Mutable integer pair, used in the game as row x and column y.
 */
using UnityEngine;
public class BPoint
{
    public BPoint()
    {

    }
    public BPoint(int x, int y)
    {
        this.x = x;
        this.y = y;
    }
    public int x { get; set; }
    public int y { get; set; }
}
