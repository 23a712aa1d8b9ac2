/*
 * One board square that can be shown, cleared with a particle burst, or faded out in the game-over
 * sequence. Its small side sprite is set through SetSmallCell, and the image id stored there is
 * what Lose uses to pick the matching game-over sprite, so SetSmallCell must run before Lose.
 */
using DG.Tweening;
using UnityEngine;
public class Cell : MonoBehaviour
{
    public bool CanEat;
    public SpriteRenderer small_cell;
    public SpriteRenderer shadown;
    public SpriteRenderer spriteRenderer;
    public int id_image_cell;
    int id_image_small_cell;

    public int x_matrix;


    /// <summary>
    /// Restores unit scale before activating the square.
    /// </summary>
    public void set_active()
    {
        transform.localScale = new Vector3(1, 1, 1);
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the square and clears CanEat, then takes a particle from the pool, places it at z -4
    /// and schedules its return after 5 seconds.
    /// </summary>
    public void Eat(int i, int j)
    {
        gameObject.SetActive(false);
        CanEat = false;

        GameObject cubeEffect = ObjectPool.instance.GetObjectForType("woodcubeparticle", false);
        cubeEffect.transform.position = new Vector3(transform.position.x, transform.position.y, -4);
        ObjectPool.instance.PoolObject(cubeEffect, 5f);
    }
    /// <summary>
    /// Copies this square's look into the overlay cell at (i, j), then fades this square out with a
    /// delay that grows with row i.
    /// </summary>
    public void Lose(int i, int j)
    {
        Cell ce_effect = BlockLayer.instance.effects[i, j];
        RenderEffectOfLoseState(ce_effect);

        TweenColorLose(i);


    }
    private void RenderEffectOfLoseState(Cell ce_effect)
    {
        // Đưa ô vuông sai vào ma trận
        ce_effect.spriteRenderer.sprite = BlockLayer.instance.sprite_gameover_blocks[3];
        // Keeps the overlay's x and y but moves it to this square's z plus 0.1 (small sprite plus
        // 0.11), so the two share a spot one layer apart in depth.
        Vector3 pos_effect_cell = new Vector3(ce_effect.transform.position.x, ce_effect.transform.position.y, this.transform.position.z + 0.1f);
        ce_effect.transform.position = pos_effect_cell;
        ce_effect.gameObject.SetActive(true);
        // Đưa ô cell nhỏ sai vào ma trận
        ce_effect.small_cell.sprite = BlockLayer.instance.sprites_cell_small_gameover[id_image_small_cell];
        Vector3 pos_effect_cell_small = new Vector3(ce_effect.small_cell.transform.position.x,
                                                    ce_effect.small_cell.transform.position.y,
                                                    this.transform.position.z + 0.11f
                                      );
        ce_effect.small_cell.transform.position = pos_effect_cell_small;
        ce_effect.small_cell.gameObject.SetActive(true);

    }

    /// <summary>
    /// Waits id * 0.1 s, then fades both sprites to transparent over a random 1 to 6 s; row 3
    /// starts after 0.3 s.
    /// </summary>
    private void TweenColorLose(int id)
    {
        DOVirtual.DelayedCall(id * 0.1f, () =>
        {
            float duration = Random.Range(1f, 6f);
            spriteRenderer.material.DOColor(Color.clear, duration);
            small_cell.material.DOColor(Color.clear, duration);
        }
        );
    }
    /// <summary>
    /// Full setup: horizontal flip, local position, sprite, shadow offset and visibility, plus the
    /// image id that Lose reads.
    /// </summary>
    public void SetSmallCell(float posx, float posy, Sprite sprite, float scalex, float pos_shadown,bool is_active_small_cell,int id_image_small_cell)
    {
        small_cell.transform.localScale = new Vector3(scalex, 1, 1);
        small_cell.transform.localPosition = new Vector3(posx, posy, 0.1f);
        small_cell.sprite = sprite;
        shadown.transform.localPosition = new Vector3(pos_shadown, -0.2f, 0.15f);
        shadown.gameObject.SetActive(is_active_small_cell);
        this.id_image_small_cell = id_image_small_cell;
    }

    /// <summary>
    /// Changes only the vertical flip and sprite, keeping the horizontal scale set earlier.
    /// </summary>
    public void SetSmallCell(Sprite sprite, float scale_y,int id_image_small_cell)
    {
        small_cell.transform.localScale = new Vector3(small_cell.transform.localScale.x, scale_y, 1);
        small_cell.sprite = sprite;
        this.id_image_small_cell = id_image_small_cell;
    }
}
