/*
 * Drives one draggable puzzle piece on the 8x8 board. Awake records each child cell's grid offset
 * from the first child (set_matrix) and its left/right neighbour pattern (set_left_right). While
 * the piece is dragged, it follows the touch. set_shadow maps the first child's position to board
 * cells and publishes them into BlockLayer's shared listpointsShadow, and set_3d restyles each
 * child's side sprite and depth to match the cell under it. On release the piece either snaps back
 * or tweens onto those cells, then hands off to BlockLayer to fill cells, clear lines, respawn,
 * save and recheck, while BlockLayer also queries placement through check_enable_add_in_matrix and
 * check_unique_ability.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
public class BlockNew : MonoBehaviour
{
    /// <summary>
    /// World position captured on press, which OnMouseUp restores when the drop is rejected.
    /// </summary>
    private Vector3 position;
    private Vector3 touchDown;

    public int blockIndex { get; set; }

    Transform temp;
    /// <summary>
    /// Grid offset of each child in trans, in the same order: x is rows counted upward from the
    /// first child, y is columns to the right; filled by set_matrix in Awake.
    /// </summary>
    public List<BPoint> matrix;
    public int id = 0;
    float boxCenterX;
    /// <summary>
    /// Private copy of the target board cells taken at drop time, so the tween callback still has
    /// them after BlockLayer's shared list is cleared by a later drag.
    /// </summary>
    private List<BPoint> listpointsShadow { get; set; }

    /// <summary>
    /// Written by set_shadow on every drag frame and read by OnMouseUp to choose between snapping
    /// back and dropping.
    /// </summary>
    private bool is_view = false; // Dùng để kiểm tra có thể view block khi kéo
    /// <summary>
    /// Selects the normal or game-over sprite sets; written by check_enable_add_in_matrix and
    /// set_color_enable_add.
    /// </summary>
    private bool is_add_to_matrix = false;
    public Transform[] trans;

    /// <summary>
    /// Copy of trans that set_child_layer re-sorts by position to assign depth, leaving trans in
    /// the order matrix relies on.
    /// </summary>
    List<Transform> list_trans = new List<Transform>();

    public float pos_x = 0, pos_y = 0; // giá trị pos x,y ban đầu khi mới show lên 

    SpriteRenderer[] spriteRenderers;
    public SpriteRenderer[] spriteRenderersSmallCell;
    /// <summary>
    /// Variant chosen by set_child_layer; it indexes the three-entry small-cell offset arrays and
    /// drives sprite choice and mirroring.
    /// </summary>
    int id_block_child = 0;

    // shadow của block nhỏ và block lớn
    public GameObject[] shadows;
    public GameObject[] cells_small_shadows;

    // pos để đặt các cell nhỏ
    float[] pos_x_cells_smal;
    float[] pos_y_cells_smal;

    // Lấy scale để set hình của ô vuông
    float[] scale_y_cells_smal;
    /// <summary>
    /// Average world position of the target cells, recomputed on each drop.
    /// </summary>
    Vector3 pos_finish = new Vector3();

    /// <summary>
    /// Per-child value from set_left_right (1, -1 or 0), read by SetSpriteSmallCells for variant 1.
    /// </summary>
    List<int> listDeltaIDSprite = new List<int>();

    private float distance;

    /// <summary>
    /// Fills listDeltaIDSprite with zeros before set_left_right writes into it by index, and runs
    /// set_matrix first because set_left_right reads matrix.
    /// </summary>
    private void Awake()
    {
        is_view = false;
        listpointsShadow = new List<BPoint>();
        spriteRenderers = new SpriteRenderer[trans.Length];
        for (int i = 0; i < trans.Length; i++)
        {
            listDeltaIDSprite.Add(0);
            list_trans.Add(trans[i]);
            spriteRenderers[i] = trans[i].GetComponent<SpriteRenderer>();
        }
        pos_y = transform.position.y;
        pos_x_cells_smal = new float[] { 0.091f, 0f, -0.07f };
        pos_y_cells_smal = new float[] { 0.146f, 0.125f, 0.146f };
        // One entry per child; set_matrix writes 1 or -1 into each.
        scale_y_cells_smal = new float[trans.Length];
        set_matrix();
        set_left_right();


    }
    void set_matrix()
    {
        //Lấy ra ma trận con
        matrix = new List<BPoint>();
        // Offsets are measured from the first child, so it always maps to (0, 0).
        Vector3 pos_finish_first = trans[0].position;
        for (int i = 0; i < trans.Length; i++)
        {
            Vector3 pos_find_point = trans[i].position;
            float x = pos_find_point.x - pos_finish_first.x;
            float y = pos_find_point.y - pos_finish_first.y;

            // Converts the offset into whole cells using the tray cell spacing; an x offset of
            // 0.6848 gives 0.6848 / (0.856 * 0.4) = 2 columns.
            int j = Mathf.RoundToInt(x / (Data.distanceBlock * Data.scale_bottom));

            // World y grows upward, so a child above the first gets a positive row here;
            // change_localmaxtrix_to_worldmatrix subtracts it because board rows grow downward.
            int i_left = Mathf.RoundToInt(y / (Data.distanceBlock * Data.scale_bottom));

            //Kiểm tra bị lặp phần tử
            bool check_is_same_point = false;
            // Marks the child -1 when an earlier child sits exactly one row higher in the same
            // column (stored x equals this row plus one); set_3d then flips that child's side
            // sprite vertically in the lower board rows.
            for (int k = 0; k < matrix.Count; k++)
            {
                int delta_i = i_left + 1;
                if (delta_i == matrix[k].x && j == matrix[k].y)//bị lặp
                {
                    check_is_same_point = true;
                    break;
                }
            }

            if (check_is_same_point)
            {
                scale_y_cells_smal[i] = -1;
            }
            else
            {
                scale_y_cells_smal[i] = 1;
            }
            matrix.Add(new BPoint(i_left, j));
        }
    }

    /// <summary>
    /// For each child, looks for any child whose column is one less or one more, regardless of row,
    /// and stores 1 for a neighbour on the left only, -1 for the right only, and 0 when both or
    /// neither exist.
    /// </summary>
    void set_left_right()
    {
        for (int i = 0; i < matrix.Count; i++)
        {
            // Kiểm tra block bên trái có nằm trong ma trận hay không?
            int left_y = matrix[i].y - 1;
            bool is_left = false;

            // Kiểm tra block bên Phải có nằm trong ma trận hay không?
            int right_y = matrix[i].y + 1;
            bool is_right = false;

            for (int j = 0; j < matrix.Count; j++)
            {
                if (left_y == matrix[j].y) is_left = true;
                if (right_y == matrix[j].y) is_right = true;
                if (is_left && is_right) break;
            }

            // Tính vectơ cho id cell nhỏ
            if (is_left && is_right) { listDeltaIDSprite[i] = 0; continue; }
            if (is_left && !is_right) { listDeltaIDSprite[i] = 1; continue; }
            if (!is_left && is_right) { listDeltaIDSprite[i] = -1; continue; }
            if (!is_left && !is_right) { listDeltaIDSprite[i] = 0; continue; }

        }
    }
    /// <summary>
    /// Shows the bottom shadows, then orders the children by x (right to left for variant 0, left
    /// to right otherwise, higher y first on ties) and gives the first in that order the lowest
    /// local z: with four children, z becomes -0.4, -0.3, -0.2, -0.1.
    /// </summary>
    public void set_child_layer(int id_block_child)
    {
        set_shadow(true);
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            if (id_block_child == 0)
            {
                list_trans.Sort((Transform trans_pre, Transform trans_next) =>
                {
                    int x = trans_pre.position.x.CompareTo(trans_next.position.x);
                    if (x != 0) return -x;
                    return trans_next.position.y.CompareTo(trans_pre.position.y);
                });
            }
            else
            {
                list_trans.Sort((Transform trans_pre, Transform trans_next) =>
                {
                    int x = trans_pre.position.x.CompareTo(trans_next.position.x);
                    if (x != 0) return x;
                    return trans_next.position.y.CompareTo(trans_pre.position.y);
                });
            }
            // Resets z to 0 before subtracting so repeated calls don't pile up offsets.
            list_trans[i].localPosition = new Vector3(list_trans[i].localPosition.x, list_trans[i].localPosition.y, 0);
            list_trans[i].localPosition -= new Vector3(0, 0, 0.1f * (list_trans.Count - i));
        }
        this.id_block_child = id_block_child;
    }
    /// <summary>
    /// Picks each side sprite from sprite_blocks by variant. Variant 0 uses index 0 unmirrored and
    /// variant 2 uses index 2 mirrored horizontally. Variant 1 uses index 1 for cells with
    /// neighbours on both or neither side, otherwise index 4, mirrored when the neighbour is on the
    /// left. Positions come from the variant's entry in the small-cell offset arrays.
    /// </summary>
    private void SetSpriteSmallCells(int id_block_child, Sprite[] sprite_blocks)
    {
        // Reads listDeltaIDSprite at the same index, so spriteRenderersSmallCell must not have
        // more entries than trans.
        for (int i = 0; i < spriteRenderersSmallCell.Length; i++)
        {
            int delta = id_block_child;
            if (id_block_child == 0)
            {
                spriteRenderersSmallCell[i].transform.localScale = new Vector3(1, 1, 1);
            }
            else
            if (id_block_child == 1)
            {
                if (listDeltaIDSprite[i] == -1)
                {
                    spriteRenderersSmallCell[i].transform.localScale = new Vector3(1, 1, 1);
                    delta = 4;
                }
                else
                if (listDeltaIDSprite[i] == 0)
                {
                    spriteRenderersSmallCell[i].transform.localScale = new Vector3(1, 1, 1);
                }
                else
                {
                    spriteRenderersSmallCell[i].transform.localScale = new Vector3(-1, 1, 1);
                    delta = 4;
                }
            }
            else
            if (id_block_child == 2)
            {
                spriteRenderersSmallCell[i].transform.localScale = new Vector3(-1, 1, 1);
            }
            spriteRenderersSmallCell[i].sprite = sprite_blocks[delta];

            spriteRenderersSmallCell[i].transform.localPosition = new Vector3(pos_x_cells_smal[id_block_child],
                                                                          pos_y_cells_smal[id_block_child],
                                                                          0.1f);
        }
    }
    /// <summary>
    /// Ignored while BlockLayer is paused; otherwise records the start position, enlarges the piece
    /// and swaps the bottom shadows for the small-cell shadows.
    /// </summary>
    void OnMouseDown()
    {
        if (!BlockLayer.instance.isPause)
        {
            SoundManager.PlaySound("move", 0.6f);
            position = transform.position;
            boxCenterX = gameObject.GetComponent<BoxCollider2D>().offset.x;
            touchDown = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            transform.localScale = new Vector3(1.07f, 1.07f, 1);
            set_shadow(false);
        }
    }
    void OnMouseDrag()
    {
        if (!BlockLayer.instance.isPause)
        {
            // Re-applies the lifted look when the press began while paused, since OnMouseDown
            // skipped it then.
            if (transform.localScale.x != 1.07f)
            {
                transform.localScale = new Vector3(1.07f, 1.07f, 1);
                set_shadow(false);
            }

            // Reads the first touch, so the drag follows touch input rather than the mouse
            // position.
            Touch touch = Input.GetTouch(0);
            Ray ray = Camera.main.ScreenPointToRay(touch.position);

            Vector3 curPosition = ray.origin + ray.direction * distance;
            // Places the piece 1.3 units above the touch point, keeping its own z.
            transform.position = new Vector3(curPosition.x, curPosition.y + 1.3f, transform.position.z);
            // Recomputes the target cells every frame before set_3d restyles the children against
            // them.
            set_shadow(trans);
            set_3d(trans);
        }
    }
    void OnMouseUp()
    {
        if (!BlockLayer.instance.isPause)
        {
            // is_view comes from the last set_shadow call of the drag; false means the piece
            // didn't fit where it was released.
            if (!is_view)
            {
                SoundManager.PlaySound("move_bad", 0.8f);
                // Snaps back to the press position and tray scale, then restores the variant
                // sprites from the set chosen by is_add_to_matrix and the depth order
                // set_child_layer gave.
                transform.position = position;
                transform.localScale = new Vector3(Data.scale_bottom, Data.scale_bottom, Data.scale_bottom);
                if (is_add_to_matrix) SetSpriteSmallCells(id_block_child, BlockLayer.instance.sprite_blocks);
                else SetSpriteSmallCells(id_block_child, BlockLayer.instance.sprite_gameover_blocks);
                for (int i = 0; i < list_trans.Count; i++)
                {
                    list_trans[i].localPosition = new Vector3(list_trans[i].localPosition.x, list_trans[i].localPosition.y, 0);
                    list_trans[i].localPosition -= new Vector3(0, 0, 0.1f * (list_trans.Count - i));
                }
                set_shadow(true);
            }
            else
            {
                SoundManager.PlaySound("dropblock", 0.8f);
                // Averages the world positions of the target cells to find where the piece's
                // centre lands, copying those cells for the callback.
                pos_finish.x = 0; pos_finish.y = 0;
                listpointsShadow.Clear();
                for (int i = 0; i < BlockLayer.instance.listpointsShadow.Count; i++)
                {
                    pos_finish.x += BlockLayer.instance.cells[BlockLayer.instance.listpointsShadow[i].x, BlockLayer.instance.listpointsShadow[i].y].transform.position.x;
                    pos_finish.y += BlockLayer.instance.cells[BlockLayer.instance.listpointsShadow[i].x, BlockLayer.instance.listpointsShadow[i].y].transform.position.y;
                    listpointsShadow.Add(BlockLayer.instance.listpointsShadow[i]);
                }
                // Count is nonzero here, because set_shadow adds one point per child whenever it
                // sets is_view.
                pos_finish.x /= BlockLayer.instance.listpointsShadow.Count;
                pos_finish.y /= BlockLayer.instance.listpointsShadow.Count;
                // Travel time is distance over 3 with a 0.15 s floor: 1.5 units take 0.5 s, while
                // 0.3 units would take 0.1 s and are raised to 0.15 s.
                float duration = Vector3.Distance(transform.position, new Vector3(pos_finish.x, pos_finish.y, transform.position.z)) / 3f;
                if (duration < 0.15f)
                {
                    duration = 0.15f;
                }
                transform.DOScale(new Vector3(1, 1, 1), duration);
                transform.DOMove(new Vector3(pos_finish.x, pos_finish.y, -2), duration).OnComplete(() =>
                {
                    // After landing, the board cells under the piece are switched on and the piece
                    // leaves the active list. An empty list spawns a new set before CheckEat,
                    // Block_Up, CheckAndChangeSmallCell, SaveMap and CheckEnablePlay run in that
                    // order.
                    for (int i = 0; i < listpointsShadow.Count; i++)
                    {
                        BlockLayer.instance.cells[listpointsShadow[i].x, listpointsShadow[i].y].set_active();
                    }
                    BlockLayer.instance.SetListEffectEnableUnique(false, null);
                    BlockLayer.instance.blocks.Remove(this);
                    if (BlockLayer.instance.blocks.Count <= 0)
                    {
                        BlockLayer.instance.SpawnBlocks();
                    }

                    BlockLayer.instance.CheckEat();
                    BlockLayer.instance.Block_Up();
                    BlockLayer.instance.CheckAndChangeSmallCell();
                    BlockLayer.instance.SaveMap();
                    BlockLayer.instance.CheckEnablePlay();

                    // Stops this object's tweens before returning it to the pool for reuse.
                    DOTween.Kill(gameObject);
                    ObjectPool.instance.PoolObject(gameObject);
                });
            }
        }

    }

    /// <summary>
    /// Anchors the piece on the board cell nearest its first child, then checks each child's mapped
    /// cell against the 0..7 bounds and against already active cells. Only when every child fits
    /// are the cells written into BlockLayer's shared listpointsShadow. The list is cleared first,
    /// so a failed fit leaves it empty, and is_view records the result.
    /// </summary>
    private void set_shadow(Transform[] trans)
    {
        BlockLayer.instance.listpointsShadow.Clear();

        // Lấy bảng bắt đầu làm mốc
        bool check_is_enable_add_inmatrix = true;

        // Anchor cell of the first child; the other children are placed relative to it through
        // matrix.
        BPoint pos = Data.PositionToMatrix(trans[0].position);

        for (int i = 0; i < this.trans.Length; i++)
        {

            BPoint indexinworldmatrix = change_localmaxtrix_to_worldmatrix(i, pos.x, pos.y);
            if (indexinworldmatrix.x < 0 || indexinworldmatrix.x > 7
                || indexinworldmatrix.y < 0 || indexinworldmatrix.y > 7
                || BlockLayer.instance.cells[indexinworldmatrix.x, indexinworldmatrix.y].gameObject.activeSelf == true)
            {
                check_is_enable_add_inmatrix = false;
                break;
            }

        }

        if (check_is_enable_add_inmatrix)
        {
            for (int i = 0; i < this.trans.Length; i++)
            {
                BPoint indexinworldmatrix = change_localmaxtrix_to_worldmatrix(i, pos.x, pos.y);
                BlockLayer.instance.listpointsShadow.Add(indexinworldmatrix);
            }
        }

        is_view = check_is_enable_add_inmatrix;
    }

    /// <summary>
    /// For each child, finds its board cell from the same anchor and clamps it to 0..7. It then
    /// takes the small side sprite, its flip and its local position from BlockLayer's per-row and
    /// per-column tables. The child's z is set 2.5 below that cell's z, raised by 0.1 when the cell
    /// is off the board.
    /// </summary>
    private void set_3d(Transform[] trans)
    {
        float delta_pos_y = 0;
        BPoint pos = Data.PositionToMatrix(trans[0].position);
        for (int i = 0; i < this.trans.Length; i++)
        {

            // Tìm chỉ số i,j
            BPoint indexinworldmatrix = change_localmaxtrix_to_worldmatrix(i, pos.x, pos.y);
            int index_i = indexinworldmatrix.x;
            int index_j = indexinworldmatrix.y;

            //Tìm mức độ lồi của block
            if (index_i < 0 || index_i > 7
               || index_j < 0 || index_j > 7)
            {
                delta_pos_y = 0.1f;
            }
            else
            {
                delta_pos_y = 0;
            }

            // Off-board children use the nearest edge cell's tables so the lookups below stay
            // inside the 8x8 arrays.
            if (index_i < 0) index_i = 0;
            if (index_i > 7) index_i = 7;
            if (index_j < 0) index_j = 0;
            if (index_j > 7) index_j = 7;

            // Tìm id cell nhỏ
            int id_cell_small = index_i * 4 + index_j + BlockLayer.instance.cells_delta_id[index_j];
            // Children marked -1 by set_matrix get a vertically flipped sprite in rows 5 to 7,
            // with the index lowered by 12 plus 8 per row past 5: row 5 subtracts 12, row 7
            // subtracts 28.
            Vector3 scale_res = new Vector3();
            // Tìm hướng của sprite
            if (index_i > 4 && scale_y_cells_smal[i] < 0)
            {
                id_cell_small -= (12 + ((index_i - 5) * 8));
                scale_res = new Vector3(BlockLayer.instance.cells[index_i, index_j].small_cell.transform.localScale.x, -1, 1);
            }
            else
            {
                scale_res = new Vector3(BlockLayer.instance.cells[index_i, index_j].small_cell.transform.localScale.x, 1, 1);
            }
            // Tìm vị trí của sprite
            Vector3 position_res = new Vector3(BlockLayer.instance.cells_small_x[index_j],
                                              BlockLayer.instance.cells_small_y[index_i], 0.1f);
            // is_add_to_matrix picks the normal or game-over sprite table, using the same index in
            // both.
            if (is_add_to_matrix) spriteRenderersSmallCell[i].sprite = BlockLayer.instance.sprites_cell_small[id_cell_small];
            else spriteRenderersSmallCell[i].sprite = BlockLayer.instance.sprites_cell_small_gameover[id_cell_small];

            spriteRenderersSmallCell[i].transform.localPosition = position_res;
            spriteRenderersSmallCell[i].transform.localScale = scale_res;
            trans[i].position = new Vector3(trans[i].position.x,
                                            trans[i].position.y,
                                            BlockLayer.instance.cells[index_i, index_j].transform.position.z - 2.5f + delta_pos_y);
        }
    }

    /// <summary>
    /// Maps child n to a board cell from an anchor: row is anchor row minus local row, column is
    /// anchor column plus local column. A child at local (1, 2) with anchor (3, 4) lands on (2, 6).
    /// </summary>
    private BPoint change_localmaxtrix_to_worldmatrix(int count_in_localmatrix, int i_worldmatrix, int j_worldmatrix)
    {
        int i_res = i_worldmatrix - matrix[count_in_localmatrix].x;
        int j_res = j_worldmatrix + matrix[count_in_localmatrix].y;
        return new BPoint(i_res, j_res);
    }

    /// <summary>
    /// Tests the whole piece anchored at board cell (i, j), stopping at the first child that
    /// doesn't fit, and stores the answer in is_add_to_matrix, which later selects sprite sets.
    /// </summary>
    public bool check_enable_add_in_matrix(int i, int j)
    {
        bool check_is_enable_add_inmatrix = true;
        for (int k = 0; k < trans.Length; k++)
        {
            check_is_enable_add_inmatrix = check_cell_enable_add_inmatrix(k, i, j);
            if (!check_is_enable_add_inmatrix) { break; }
        }
        is_add_to_matrix = check_is_enable_add_inmatrix;
        return check_is_enable_add_inmatrix;
    }

    /// <summary>
    /// A child fits when its mapped cell lies inside 0..col_row-1 on both axes and the board cell
    /// there is inactive.
    /// </summary>
    private bool check_cell_enable_add_inmatrix(int count_in_matrix, int i, int j)
    {
        bool check_is_enable_add_inmatrix = true;
        BPoint indexinworldmatrix = change_localmaxtrix_to_worldmatrix(count_in_matrix, i, j);
        if (indexinworldmatrix.x < 0 || indexinworldmatrix.x >= Data.col_row
                || indexinworldmatrix.y < 0 || indexinworldmatrix.y >= Data.col_row
                || BlockLayer.instance.cells[indexinworldmatrix.x, indexinworldmatrix.y].gameObject.activeSelf == true)
        {
            check_is_enable_add_inmatrix = false;

        }
        return check_is_enable_add_inmatrix;
    }

    /// <summary>
    /// Paints every large cell with entry 3 of the chosen set and the small cells through
    /// SetSpriteSmallCells, then records the choice in is_add_to_matrix.
    /// </summary>
    public void set_color_enable_add(bool is_add)
    {
        Sprite spr;
        if (is_add)
        {
            spr = BlockLayer.instance.sprite_blocks[3];
            SetSpriteSmallCells(id_block_child, BlockLayer.instance.sprite_blocks);
        }
        else
        {
            spr = BlockLayer.instance.sprite_gameover_blocks[3];
            SetSpriteSmallCells(id_block_child, BlockLayer.instance.sprite_gameover_blocks);
        }

        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].sprite = spr;
        }
        is_add_to_matrix = is_add;
    }

    /// <summary>
    /// Runs the same test as check_enable_add_in_matrix without touching is_add_to_matrix,
    /// returning the board cells the piece would cover, or null when any child doesn't fit.
    /// </summary>
    public List<BPoint> check_unique_ability(int i, int j)
    {
        List<BPoint> points = new List<BPoint>();
        bool check_is_enable_add_inmatrix = true;
        for (int k = 0; k < trans.Length; k++)
        {
            check_is_enable_add_inmatrix = check_cell_enable_add_inmatrix(k, i, j);
            if (!check_is_enable_add_inmatrix) { break; }
            points.Add(change_localmaxtrix_to_worldmatrix(k, i, j));
        }
        if (check_is_enable_add_inmatrix)
        {
            return points;
        }
        return null;
    }
    /// <summary>
    /// Shows either the bottom shadows or the small-cell shadows, never both: true enables shadows
    /// and disables cells_small_shadows.
    /// </summary>
    private void set_shadow(bool is_below_active)
    {
        for (int j = 0; j < shadows.Length; j++)
        {
            shadows[j].SetActive(is_below_active);
        }
        for (int j = 0; j < cells_small_shadows.Length; j++)
        {
            cells_small_shadows[j].SetActive(!is_below_active);
        }
    }
}
