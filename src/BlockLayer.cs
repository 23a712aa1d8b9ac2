/*
 * Runs a block-placement puzzle board. It builds a grid of cell objects and a parallel grid of
 * effect cells, offers three pieces at a time, clears full rows and columns for points, and
 * detects when no offered piece fits. Control goes from Start, through either a loading bar or
 * NoEffect, into UpLid, which restores a board saved in PlayerPrefs or spawns fresh pieces.
 * Block_Up scores a placed piece, and EatCells clears the cells whose CanEat flag CheckEat raises.
 * CheckEnablePlay chooses between a rewarded-video continue offer and GameOver, and chained
 * DOTween callbacks plus the isPause flag move the scene between play, settings and the game-over
 * lid.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using EvmeTo;

/// <summary>
/// Scene controller reached through the static instance. Start registers it with the input field,
/// leaderboard and game-over panel so they can call back into it.
/// </summary>
public class BlockLayer : MonoBehaviour, BInputField.IBInputFieldListener, LeaderBoard.ILeaderBoardListener, GameOver.IGameOverListener
{

    /// <summary>
    /// Awake sets this to true right away. It is cleared when play resumes: UpLid actions 0 and 4,
    /// NoEffect, SaveMe and ViewVideoLayer(false). Setting and Avatar do nothing while it is true.
    /// </summary>
    public bool isPause = false;

    public GameObject boardGame;
    public GameObject lid;
    public GameObject lid_mask;
    public GameObject settingInLid;
    public GameObject settingInBracket;

    public GameObject gameOverInLid;
    public GameObject gameOverInBraket;
    public GameObject gameOverTop;
    public GameObject gameOverCups;

    public GameObject Loading;
    public GameObject[] topTitles;

    public GameObject cellPrefab;
    public GameObject viewVideo;

    public GameObject highScoreObject;
    public GameObject highScoreUI;
    public Image topTitle;
    public Image setting_bt;
    public Image avt_frame;
    public Image avatar;
    public Image loadBar;
    /// <summary>
    /// Board cells indexed [row, column], Data.col_row on each side. An active GameObject means the
    /// cell is occupied, and every occupancy test in this class reads the board that way.
    /// </summary>
    public Cell[,] cells;
    /// <summary>
    /// Second grid of the same shape, parented under effect_objs. Its cell positions anchor the
    /// suggestion markers, and GameOver hides it with the board.
    /// </summary>
    public Cell[,] effects;
    public GameObject effect_objs;
    public LabelGui textGUIPrefabs;
    public GameObject[] efect;
    public Sprite[] efectSpr;
    public Sprite[] sprite_blocks;
    public Sprite[] sprite_gameover_blocks;
    public Sprite[] sprite_musics;
    public Sprite[] sprites_cell_small;
    public Sprite[] sprites_cell_small_gameover;
    public Sprite[] avatars;
    public Sprite[] cadles;
    /// <summary>
    /// Set by the first Awake to run; any later copy destroys its own GameObject.
    /// </summary>
    public static BlockLayer instance;

    /// <summary>
    /// Pieces currently offered. CreateBlock appends to it, and the playability scans walk it in
    /// order.
    /// </summary>
    public List<BlockNew> blocks;
    public Text Txtscore;
    public Text Txtfps, TxtHighScore;
    public Text txtPosSever;
    /// <summary>
    /// Real score, updated at once. Number is only the animated copy shown in Txtscore.
    /// </summary>
    int m_score;
    int rank;
    int avt;
    int hi_score;
    public LeaderBoard leaderBoard;
    public GameOver gameOverPanel;
    public BInputField bInputField;
    public SelectAvatar selectAvatar;
    public DataServer dataServer;

    int count_block = 0;

    bool isFirst;

    /// <summary>
    /// Grid points covered by the piece just placed. Block_Up gives one point per entry and
    /// averages the positions of the entries that are about to be cleared.
    /// </summary>
    public List<BPoint> listpointsShadow { set; get; }

    public Image cicle_chicken;

    public SpriteRenderer image_button_sound;
    public SpriteRenderer image_button_music;

    private void Awake()
    {
        // Keeps a single BlockLayer alive so other objects can use BlockLayer.instance.
        if (!instance)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // Writing each key back with its own value, or the default, guarantees that BEST and Name
        // exist in PlayerPrefs afterwards.
        PlayerPrefs.SetInt("BEST", PlayerPrefs.GetInt("BEST", 0));
        PlayerPrefs.SetString("Name", PlayerPrefs.GetString("Name", string.Empty));
        // The serialized snapshot needs non-null lists before SaveMap or ClearDataMap clear them.
        list.cells = new List<info.CellData>();
        list.blocks = new List<info.BlockData>();
        listpointsShadow = new List<BPoint>();

        // Per-column x, shadow x, sprite delta and horizontal scale, plus per-row y offsets, for
        // the small-cell overlay. They are indexed 0 to 7, so the grid can be at most eight wide,
        // and create_cells reads them in Start, so they must be set here.
        cells_small_x = new float[] { 0.046f, 0.030f, 0.018f, 0f, 0f, -0.018f, -0.030f, -0.046f };
        cells_small_y = new float[] { -0.044f, -0.034f, -0.024f, -0.002f, -0.001f, 0.019f, 0.03f, 0.036f };
        cells_small_shadown_posx = new float[] { 0.113f, 0.082f, 0.056f, 0.030f, -0.015f, -0.032f, -0.055f, -0.123f };
        cells_delta_id = new int[] { 0, 0, 0, 0, -1, -3, -5, -7 };
        cells_delta_sacle = new float[] { 1f, 1f, 1f, 1f, -1f, -1f, -1f, -1f };

        // Sound and music are stored as 0 or 1 and used directly as indices into sprite_musics, so
        // that array needs two entries.
        Data.is_sound = PlayerPrefs.GetInt(Data.key_sound, 1);
        Data.is_music = PlayerPrefs.GetInt(Data.key_music, 1);
        image_button_sound.sprite = sprite_musics[Data.is_sound];
        image_button_music.sprite = sprite_musics[Data.is_music];
        // The board stays paused until the loading path or the replay path finishes setting it up.
        isPause = true;
    }

    private void Start()
    {
        bInputField.addInputFieldListener(this);
        leaderBoard.addLeaderBoardListener(this);
        gameOverPanel.addGameOverListener(this);
        blocks = new List<BlockNew>();
        // Both grids are built here, after Awake has filled the offset arrays they read.
        cells = create_cells(Data.col_row, transform);
        effects = create_cells(Data.col_row, effect_objs.transform);
        // SpawnBlocks flips this before drawing, so the first batch of the session may contain id
        // 3.
        allow_have_id_three = false;
        list_sugget_cells = new List<GameObject>();
        is_view_video = false;
        // Data.is_replay is set by Replay and by UpLid action 5 before the scene reloads. It skips
        // the loading bar and the lid animation.
        if (Data.is_replay)
        {
            NoEffect();
        }
        else
        {
            Loading.SetActive(true);
            // The bar fills over three seconds, then UpLid(0) opens the lid and starts play.
            loadBar.DOFillAmount(1, 3).OnComplete(() =>
            {
                Loading.SetActive(false);
                UpLid(0);
            });
        }
        // Seeding hi_score from the saved best means AddScore only animates HighNumber once the
        // current score passes it.
        hi_score = PlayerPrefs.GetInt("BEST", 0);
        HighNumber = hi_score;
        Data.idSelectAvatar = PlayerPrefs.GetInt(Data.key_idSelectAvatar, 0);
        UpdateAvatar(false);
        // Every five seconds, after a five-second wait, CheckRepeatBG restarts background music if
        // it has stopped. GameOver's CancelInvoke ends this.
        InvokeRepeating("CheckRepeatBG", 5, 5);
        Data.idPopup = 0;
        // A position of 0 means the rank is not known yet, so it is requested; otherwise the
        // cached rank is shown.
        if (Data.positionServer == 0)
        {
            dataServer.Request(0);
        }
        else
        {
            txtPosSever.text = "#" + Data.positionServer;
        }
    }

    void CheckRepeatBG()
    {
        // isOffBgMusic is true while the continue offer is open, which keeps this from restarting
        // music over bgSaveMe.
        if (Data.is_music == 1 && (!BGMusic.instance.IsPlay() && !isOffBgMusic))
        {
            BGMusic.instance.Play();
        }
    }

    /// <summary>
    /// Set when the rewarded video is shown, so CheckEnablePlay offers a continue only once per
    /// game.
    /// </summary>
    bool is_view_video;

    /// <summary>
    /// Flipped on every SpawnBlocks call, so piece id 3 can appear only in every other batch.
    /// </summary>
    bool allow_have_id_three = false;

    /// <summary>
    /// Pooled suggestion markers that are on screen, kept so they can be returned to the pool.
    /// </summary>
    List<GameObject> list_sugget_cells;

    public float[] cells_small_x, cells_small_y, cells_delta_sacle, cells_small_shadown_posx;
    public int[] cells_delta_id;

    /// <summary>
    /// Builds a square grid of inactive cell instances under parent, placed by
    /// Data.MatrixToPosition. Each cell gets a z offset from mirrored row and column indices. For
    /// example, i=5 and j=6 give (6-5 + (5-3)*4)*0.01 = 0.09, so the cell sits at z -0.09. The
    /// local deltas match cells_delta_id.
    /// </summary>
    Cell[,] create_cells(int row_col, Transform parent)
    {
        Cell[,] new_cells = new Cell[row_col, row_col];
        int[] deltas = new int[] { 0, 0, 0, 0, -1, -3, -5, -7 };

        float z_index = 0;
        for (int i = 0; i < row_col; i++)
        {
            for (int j = 0; j < row_col; j++)
            {
                z_index = (j + deltas[j] + (i + deltas[i]) * 4) * 0.01f;
                GameObject cell_obj = Instantiate(cellPrefab);
                cell_obj.transform.parent = parent;
                cell_obj.isStatic = true;
                cell_obj.transform.position = Data.MatrixToPosition(i, j) + new Vector3(0, 0, -z_index);
                Cell cell_script = cell_obj.GetComponent<Cell>();
                // The delta mirrors columns 4 to 7 onto 3 to 0, so id is i*4 plus min(j, 7-j). For
                // example, i=2 and j=5 give 8+5-3 = 10. Together with a horizontal scale of -1 for
                // j of 4 or more, the right half reuses the left half's sprites flipped, and
                // sprites_cell_small needs at least 32 entries.
                int id = i * 4 + j + cells_delta_id[j];
                cell_script.id_image_cell = id;
                cell_script.x_matrix = i;
                cell_script.SetSmallCell(cells_small_x[j], cells_small_y[i], sprites_cell_small[id], cells_delta_sacle[j], cells_small_shadown_posx[j], i < 7, id);
                new_cells[i, j] = cell_script;
                // Cells start inactive, which means empty.
                cell_obj.SetActive(false);
            }
        }
        return new_cells;
    }

    public void UpdateAvatar(bool isShake)
    {
        if (isShake)
        {
            // A 6-degree swing marks the avatar change.
            Pendulum(avt_frame.rectTransform, 6f, 0.1f, 0.05f, 0);
        }

        avatar.sprite = avatars[Data.idSelectAvatar];
    }

    public void ShowLoading()
    {
        DOVirtual.DelayedCall(2.5f, () =>
        {
            HideLoading();
        });
    }

    public void HideLoading()
    { }

    /// <summary>
    /// Offers three pieces in slots x = -2, 0 and 2. The toggle allows id 3 only on alternate
    /// calls. When it is allowed, flag_check is still false for the first id 3, so that one is
    /// kept, and later draws reroll 3. The result is at most one id 3 per batch. When it is not
    /// allowed, every 3 is rerolled.
    /// </summary>
    public void SpawnBlocks()
    {
        count_block = 3;

        float[] y_s = new float[] { -2f, 0, 2f };
        bool flag_check = false;
        allow_have_id_three = !allow_have_id_three;
        for (int i = 0; i < count_block; i++)
        {
            int id_tem = 0;
            if (allow_have_id_three)
            {
                do
                {
                    // Higher scores unlock more piece ids: 0-11 below 3000, 0-12 up to 5000, 0-13
                    // above.
                    if (m_score < 3000)
                    {
                        // Random.Range with int bounds excludes the maximum, so this draws 0 to
                        // 11.
                        id_tem = Random.Range(0, 12);
                    }
                    else if (3000 <= m_score && m_score < 5000)
                    {
                        id_tem = Random.Range(0, 13);
                    }
                    else
                    {
                        id_tem = Random.Range(0, 14);
                    }
                } while (id_tem == 3 && flag_check);
            }
            else
            {
                do
                {
                    if (m_score < 3000)
                    {
                        id_tem = Random.Range(0, 12);
                    }
                    else if (3000 <= m_score && m_score < 5000)
                    {
                        id_tem = Random.Range(0, 13);
                    }
                    else
                    {
                        id_tem = Random.Range(0, 14);
                    }
                }
                while (id_tem == 3 && !allow_have_id_three);
            }
            if(id_tem == 3)
            {
                flag_check = true;
                allow_have_id_three = true;
            }
            // Any value other than -1 replaces every drawn id, bypassing both the score tiers and
            // the id-3 limit.
            if(idtestxxxx != -1)
            {
                id_tem = idtestxxxx;
            }
            // y_s holds horizontal slots; CreateBlock maps -2, 0 and 2 to slot indices 0, 1 and 2.
            CreateBlock(id_tem, y_s[i]);
        }
    }

    /// <summary>
    /// For each offered piece, scans the empty cells until one anchor where
    /// check_enable_add_in_matrix succeeds, then tints the piece through set_color_enable_add.
    /// count_status_enable counts the pieces that fit somewhere. With none, a continue is offered
    /// if a reward ad is loaded, the score is above 1500 and no video has been used yet; otherwise
    /// the game ends. With exactly one, a unique placement is highlighted.
    /// </summary>
    public void CheckEnablePlay()
    {
        int count_status_enable = 0;
        int index_block = 0;
        for (int k = 0; k < blocks.Count; k++)
        {
            bool flag_change = false;
            for (int i = 0; i < Data.col_row; i++)
            {
                for (int j = 0; j < Data.col_row; j++)
                {
                    // Only the anchor cell is checked for emptiness here; whether the rest of the
                    // piece fits is left to check_enable_add_in_matrix.
                    if (cells[i, j].gameObject.activeSelf == false && blocks[k].check_enable_add_in_matrix(i, j))
                    {
                        index_block = k;
                        count_status_enable++;
                        flag_change = true;
                        break;
                    }
                }
                if (flag_change)
                {
                    break;
                }
            }
            blocks[k].set_color_enable_add(flag_change);
        }
        if (count_status_enable == 0)
        {
            if (AdmobController.instance.IsLoadedReward() && m_score > 1500 && !is_view_video)
            {
                ViewVideoLayer(true);
            }
            else
            {
                GameOver();
            }
        }
        // index_block holds the last piece that fit, which identifies the piece only when exactly
        // one fits.
        if (count_status_enable == 1)
        {
            List<List<BPoint>> list_points = CheckEnableUnique(blocks[index_block]);
            if (list_points.Count == 1)
            {
                SetListEffectEnableUnique(true, list_points[0]);
            }
        }
    }

    /// <summary>
    /// Fills leaderboard row id. The player's own row, where Pos equals MePos, gets cadles[1] and
    /// brown text; other rows get cadles[0] and white text. Build is called last so the labels
    /// redraw with both text and color.
    /// </summary>
    public void SetRankGameOver(int id, int idAvatar, int Pos, int MePos, string name)
    {
        avtRanks[id].sprite = avatars[idAvatar];
        nameRanks[id].setText(name);
        posRanks[id].setText("#" + Pos);
        if (Pos == MePos)
        {
            cadleRanks[id].sprite = cadles[1];
            nameRanks[id].setColor(new Color32(110, 74, 64, 255));
            posRanks[id].setColor(new Color32(110, 74, 64, 255));
        }
        else
        {
            cadleRanks[id].sprite = cadles[0];
            nameRanks[id].setColor(new Color32(255, 255, 255, 255));
            posRanks[id].setColor(new Color32(255, 255, 255, 255));
        }
        nameRanks[id].Build();
        posRanks[id].Build();
    } 

    /// <summary>
    /// Collects the point lists that check_unique_ability returns for empty anchors and stops once
    /// it has two, so the result holds 0, 1 or 2 entries. Callers only test for exactly one.
    /// </summary>
    List<List<BPoint>> CheckEnableUnique(BlockNew block)
    {
        List<List<BPoint>> check_points = new List<List<BPoint>>();
        for (int i = 0; i < Data.col_row; i++)
        {
            for (int j = 0; j < Data.col_row; j++)
            {
                if (cells[i, j].gameObject.activeSelf == false && block.check_unique_ability(i, j) != null)
                {
                    check_points.Add(block.check_unique_ability(i, j));
                }
                if (check_points.Count > 1)
                {
                    break;
                }
            }
            if (check_points.Count > 1)
            {
                break;
            }
        }
        return check_points;
    }

    /// <summary>
    /// Same scan as CheckEnablePlay, run right after a board is restored or spawned. If nothing
    /// fits, the saved map is cleared and the scene reloads, instead of ending the game or offering
    /// a continue.
    /// </summary>
    void CheckStart()
    {
        int count_status_enable = 0;
        int index_block = 0;
        for (int k = 0; k < blocks.Count; k++)
        {
            bool flag_change = false;
            for (int i = 0; i < Data.col_row; i++)
            {
                for (int j = 0; j < Data.col_row; j++)
                {
                    if (cells[i, j].gameObject.activeSelf == false && blocks[k].check_enable_add_in_matrix(i, j))
                    {
                        index_block = k;
                        count_status_enable++;
                        flag_change = true;
                        break;
                    }
                }
                if (flag_change)
                {
                    break;
                }
            }
            blocks[k].set_color_enable_add(flag_change);
        }
        if (count_status_enable == 0)
        {
            ClearDataMap();
            SceneManager.LoadScene("GameScreen");
        }
        if (count_status_enable == 1)
        {
            List<List<BPoint>> list_points = CheckEnableUnique(blocks[index_block]);
            if (list_points.Count == 1)
            {
                SetListEffectEnableUnique(true, list_points[0]);
            }
        }
    }

    private int num;
    /// <summary>
    /// The setter writes Txtscore, so a DOTween tween on Number updates the text every frame.
    /// </summary>
    public int Number
    {
        get { return num; }
        set
        {
            num = value;
            Txtscore.text = num.ToString();
        }
    }

    private int numHigh;
    public int HighNumber
    {
        get { return numHigh; }
        set
        {
            numHigh = value;
            TxtHighScore.text = numHigh.ToString();
        }
    }


    /// <summary>
    /// m_score changes at once, and the display counts up to it over two seconds. hi_score changes
    /// only in memory; GameOver writes BEST.
    /// </summary>
    void AddScore(int ScoreAd)
    {
        m_score += ScoreAd;
        DOTween.To(() => Number, x => Number = x, m_score, 2);
        if (m_score > hi_score)
        {
            hi_score = m_score;
            DOTween.To(() => HighNumber, x => HighNumber = x, hi_score, 2);
        }
    }

    /// <summary>
    /// Adds one point per placed cell, then averages the world positions of the placed cells
    /// flagged CanEat, where clear effects will appear. For example, two flagged cells at x 1 and x
    /// 3 give po.x 2. If no placed cell is flagged, EatCells is not called.
    /// </summary>
    public void Block_Up()
    {
        AddScore(listpointsShadow.Count);
        Vector3 po = Vector3.zero;
        int i = 0;
        for (int k = 0; k < listpointsShadow.Count; k++)
        {
            BPoint p = listpointsShadow[k];
            if (cells[p.x, p.y].CanEat)
            {
                i++;
                po += cells[p.x, p.y].gameObject.transform.position;
            }
        }
        if (i > 0)
        {
            po /= i;
            EatCells(po);
        }
    }

    /// <summary>
    /// Snapshot reused by SaveMap and ClearDataMap; SetupMap replaces it with a newly deserialized
    /// instance.
    /// </summary>
    info list = new info();
    /// <summary>
    /// Stores the occupied cells, the offered pieces (slot x, current y and id) and the score under
    /// Score_cur and MapData. UpLid and NoEffect resume a game whenever Score_cur exists.
    /// </summary>
    public void SaveMap()
    {
        list.cells.Clear();
        list.blocks.Clear();
        for (int i = 0; i < Data.col_row; i++)
        {
            for (int j = 0; j < Data.col_row; j++)
            {
                if (cells[i, j].gameObject.activeSelf)
                {
                    info.CellData cd = new info.CellData();
                    cd.x = i;
                    cd.y = j;
                    list.cells.Add(cd);
                }
            }
        }
        for (int i = 0; i < blocks.Count; i++)
        {
            if (blocks[i] != null)
            {
                info.BlockData bd = new info.BlockData();
                bd.x = blocks[i].pos_x;
                bd.y = blocks[i].gameObject.transform.position.y;
                bd.id = blocks[i].id;
                list.blocks.Add(bd);
            }
        }
        PlayerPrefs.SetInt("Score_cur", m_score);
        string rs = JsonUtility.ToJson(list, true);
        PlayerPrefs.SetString("MapData", rs);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Deleting Score_cur makes the next start spawn fresh pieces instead of calling SetupMap.
    /// </summary>
    public void ClearDataMap()
    {
        PlayerPrefs.DeleteKey("Score_cur");
        list.cells.Clear();
        string rs = JsonUtility.ToJson(list, true);
        PlayerPrefs.SetString("MapData", rs);
    }

    /// <summary>
    /// Restores the score, marks the saved cells occupied, refreshes their overlay sprites, and
    /// recreates each piece at its saved slot x. The saved y is not read back. The score display
    /// then counts up to the restored value.
    /// </summary>
    public void SetupMap()
    {
        m_score = PlayerPrefs.GetInt("Score_cur");
        string rs = PlayerPrefs.GetString("MapData");
        list = JsonUtility.FromJson<info>(rs);
        for (int i = 0; i < list.cells.Count; i++)
        {
            cells[list.cells[i].x, list.cells[i].y].set_active();
        }
        // Must run after every saved cell is active, because each cell's sprite depends on the
        // cell above it.
        CheckAndChangeSmallCell();
        for (int i = 0; i < list.blocks.Count; i++)
        {
            float x = list.blocks[i].x;
            CreateBlock(list.blocks[i].id, x);
        }
        DOTween.To(() => Number, x => Number = x, m_score, 2);
    }

    /// <summary>
    /// Takes a pooled piece tagged Block plus the id, for example "Block5" for id 5. It places the
    /// piece seven units right of its slot at its own pos_y and z -2, then slides it in over 0.3
    /// seconds. The exact float comparisons work because positions are always the literals -2, 0
    /// and 2, or those values read back from JSON.
    /// </summary>
    void CreateBlock(int id, float posx)
    {
        string tag = "Block" + id;
        GameObject block_obj = ObjectPool.instance.GetObjectForType(tag, false);

        block_obj.transform.localScale = new Vector3(Data.scale_bottom, Data.scale_bottom, Data.scale_bottom);
        int p = 0;
        if (posx == -2)
        {
            p = 0;
        }
        else if (posx == 0)
        {
            p = 1;
        }
        else
        {
            p = 2;
        }
        BlockNew bnew = block_obj.GetComponent<BlockNew>();
        block_obj.transform.position = new Vector3(posx + 7, bnew.pos_y, -2);
        bnew.set_child_layer(p);
        blocks.Add(bnew);
        bnew.pos_x = posx;
        block_obj.transform.DOMoveX(posx, 0.3f);
    }

    /// <summary>
    /// Flags every cell of each fully occupied row, then of each fully occupied column. A cell on
    /// both a full row and a full column is flagged once, so EatCells counts it once. Flags are
    /// only set here, never cleared.
    /// </summary>
    public void CheckEat()
    {
        for (int i = 0; i < Data.col_row; i++)
        {
            bool flag = true;
            for (int j = 0; j < Data.col_row; j++)
            {
                // The inner loop stops at the first empty cell, since one gap rules out the line.
                flag &= cells[i, j].gameObject.activeSelf;
                if (!flag)
                {
                    break;
                }
            }
            if (flag)
            {
                for (int k = 0; k < Data.col_row; k++)
                {
                    cells[i, k].CanEat = true;
                }
            }
        }

        for (int i = 0; i < Data.col_row; i++)
        {
            bool flag = true;
            for (int j = 0; j < Data.col_row; j++)
            {
                flag &= cells[j, i].gameObject.activeSelf;
                if (!flag)
                {
                    break;
                }
            }
            if (flag)
            {
                for (int k = 0; k < Data.col_row; k++)
                {
                    cells[k, i].CanEat = true;
                }
            }
        }
    }

    /// <summary>
    /// Spawns praise effect i 0.6 above po. It bounces up to 0.8 scale after 0.2 seconds and is
    /// destroyed after one second.
    /// </summary>
    void Efect(int i, Vector3 po)
    {
        GameObject eff = Instantiate(efect[i]);
        eff.transform.position = new Vector3(po.x, po.y + 0.6f, po.z);
        eff.transform.DOScale(.8f, 0.5f).SetEase(Ease.OutBounce).SetDelay(0.2f);
        Destroy(eff, 1f);
    }

    /// <summary>
    /// Clears every flagged cell and scores by how many were cleared. If Data.col_row is 8, up to 8
    /// cells score 9 each. From 9 to 16 cells the multiplier is 1.5, so 16 cells give 216. The
    /// multiplier is 2 up to 24 cells and 3 up to 32, and 4 beyond that. Each tier above the first
    /// shows efect[0] to efect[3], so that array needs four entries.
    /// </summary>
    void EatCells(Vector3 po)
    {
        int count = 0;
        for (int i = 0; i < Data.col_row; i++)
        {
            for (int j = 0; j < Data.col_row; j++)
            {
                if (cells[i, j].CanEat)
                {
                    count++;
                    cells[i, j].Eat(i, j);
                }
            }
        }
        // Effects near either edge are pulled 0.5 inward, and z is set to -2 to draw them in front
        // of the board.
        if (po.x < -3)
        {
            po = new Vector3(po.x + 0.5f, po.y, -2);
        }
        else if (po.x < 3)
        {
            po = new Vector3(po.x, po.y, -2);
        }
        else
        {
            po = new Vector3(po.x - 0.5f, po.y, -2);
        }
        if (count > 0)
        {
            SoundManager.PlaySound("erase");
            if (count < Data.col_row + 1)
            {
                addScore = 9 * count;
            }
            else if (count < Data.col_row * 2 + 1)
            {
                addScore = Mathf.RoundToInt(count * 9 * 1.5f);
                Efect(0, po);
                SoundManager.PlaySound("sound_good");
            }
            else if (count < Data.col_row * 3 + 1)
            {
                addScore = 9 * count * 2;
                Efect(1, po);
                SoundManager.PlaySound("sound_great");
            }
            else if (count < Data.col_row * 4 + 1)
            {
                addScore = 9 * count * 3;
                Efect(2, po);
                SoundManager.PlaySound("sound_amazing");
            }
            else
            {
                addScore = 9 * count * 4;
                Efect(3, po);
                SoundManager.PlaySound("sound_exilent");
            }
            AddScore(addScore);
        }
    }

    /// <summary>
    /// Floating score label just below pos. It bounces to half scale and is destroyed after one
    /// second.
    /// </summary>
    void EFTXT(Vector2 pos, int score)
    {
        LabelGui obj = Instantiate(textGUIPrefabs);
        obj.setText(score.ToString());
        obj.Build();
        obj.transform.position = new Vector3(pos.x, pos.y - 0.15f, -2);
        Destroy(obj.gameObject, 1f);
        obj.transform.DOScale(0.5f, 0.5f).SetEase(Ease.OutBounce).SetDelay(0.2f);
    }

    public bool Block_CheckHasCell(int imatrix, int jmatrix)
    {
        if (cells[imatrix, jmatrix].gameObject.activeSelf)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Ends the game. It stops the repeating music check, clears the saved map, shrinks the board
    /// and plays each occupied cell's Lose animation. After 1.5 seconds the lid drops; once it has
    /// closed, the score is compared with the stored best, a new best is saved, both grids are
    /// hidden, and showGameOver runs.
    /// </summary>
    void GameOver()
    {
        Data.is_replay = false;
        isPause = true;
        CancelInvoke();
        ClearDataMap();
        SoundManager.PlaySound("over");
        BGMusic.instance.Stop();
        boardGame.transform.DOScale(new Vector3(Data.scale_block_off, Data.scale_block_off, Data.scale_block_off), 0.5f);
        transform.DOScale(new Vector3(Data.scale_block_off, Data.scale_block_off, Data.scale_block_off), 0.5f).OnComplete(() =>
        {
            effect_objs.transform.localScale = new Vector3(Data.scale_block_off, Data.scale_block_off, Data.scale_block_off);
            for (int i = 0; i < Data.col_row; i++)
            {
                for (int j = 0; j < Data.col_row; j++)
                {
                    if (cells[i, j].gameObject.activeSelf)
                    {
                        cells[i, j].Lose(i, j);
                    }
                }
            }

            DOVirtual.DelayedCall(1.5f, () =>
            {
                SoundManager.PlaySound("wood_door");
                lid.transform.position = new Vector3(0, 7.8f, -1);
                lid.SetActive(true);
                lid.transform.DOMoveY(1.04f, 0.3f).OnComplete(() =>
                {
                    // The best is read from PlayerPrefs here, not from hi_score, so the comparison
                    // is against the saved value.
                    int best = PlayerPrefs.GetInt("BEST", 0);
                    lid_mask.transform.DOScale(new Vector3(1, 1, 1), 0.25f).SetDelay(0.5f);
                    lid.transform.DOScale(new Vector3(1, 1, 1), 0.25f).SetDelay(0.5f).OnComplete(() =>
                    {

                        if (best < m_score)
                        {
                            isNewBest = true;
                            PlayerPrefs.SetInt("BEST", m_score);
                            PlayerPrefs.Save();
                            best = m_score;
                            SoundManager.PlaySound("newbest");
                        }
                        dataServer.Request(1);

                        for (int i = 0; i < Data.col_row; i++)
                        {
                            for (int j = 0; j < Data.col_row; j++)
                            {
                                effects[i, j].gameObject.SetActive(false);
                                cells[i, j].gameObject.SetActive(false);
                            }
                        }
                        // Starts once the lid has closed and isNewBest is known, so a new best
                        // gets its screen.
                        StartCoroutine(showGameOver(0, best));
                    });
                });
                // These start as soon as the lid begins to fall, alongside its animation.
                UpTop();
                OutBlock();
                InGameOverInLid();
                DOVirtual.DelayedCall(.5f, () =>
                {
                    // Title index 2 is the game-over title.
                    DownTitleTop(2);
                });
            });
        });
    }
    public AudioSource bgSaveMe;
    private bool isOffBgMusic;
    /// <summary>
    /// true opens the continue offer: it stops background music, plays bgSaveMe if sound is on,
    /// pauses and fills cicle_chicken over one second. false declines the offer: it pauses
    /// bgSaveMe, restores music and ends the game.
    /// </summary>
    public void ViewVideoLayer(bool is_active)
    {
        if (is_active)
        {
            BGMusic.instance.Stop();
            if (Data.is_sound == 1)
            {
                bgSaveMe.Play();
            }
        }
        else
        {
            if (bgSaveMe.isPlaying)
            {
                bgSaveMe.Pause();
            }
            if (Data.is_sound == 1)
            {
                BGMusic.instance.Play();
            }
        }
        // isOffBgMusic keeps CheckRepeatBG from restarting music while the offer is open.
        isOffBgMusic = is_active;
        isPause = is_active;
        viewVideo.SetActive(is_active);
        if (is_active)
        {
            cicle_chicken.DOFillAmount(1, 1);
        }
        else
        {
            GameOver();
        }
    }

    /// <summary>
    /// Continues after a rewarded video. After 1.5 seconds it empties the top-left quarter, rows
    /// and columns below col_row/2, which is 16 cells on an eight-wide board. It then re-checks
    /// playability and saves.
    /// </summary>
    public void SaveMe()
    {
        isPause = false;
        isOffBgMusic = false;
        viewVideo.SetActive(false);
        DOVirtual.DelayedCall(1.5f, () =>
        {
            for (int i = 0; i < Data.col_row / 2; i++)
            {
                for (int j = 0; j < Data.col_row / 2; j++)
                {
                    cells[i, j].Eat(i, j);
                }
            }
            CheckEnablePlay();
            SaveMap();
        });
    }


    public void ShowVideoUnityAds()
    {
        // Marked before the ad is requested, so a second stalemate goes straight to GameOver.
        is_view_video = true;
        AdmobController.instance.ShowRewardBasedVideo();
    }

    /// <summary>
    /// Without a new best, shows an interstitial and then the score panel. With a new best, the
    /// high-score screen stays up for four seconds first. isNewBest must already be set by
    /// GameOver.
    /// </summary>
    IEnumerator showGameOver(float delay, int best)
    {

        yield return new WaitForSeconds(delay);
        if (!isNewBest)
        {
            AdmobController.instance.ShowInterstitial();
            ShowScore(m_score, best);
        }
        else
        {
            highScoreObject.SetActive(true);
            highScoreUI.SetActive(true);
            DOVirtual.DelayedCall(4, () =>
            {
                AdmobController.instance.ShowInterstitial();
                highScoreObject.SetActive(false);
                highScoreUI.SetActive(false);
                ShowScore(m_score, best);
            });
        }

    }

    public void SettingLayer_ChangeAudioSetting(bool isEnabled)
    {
        if (isEnabled)
        {
            BGMusic.instance.Play();
        }
        else
        {
            BGMusic.instance.Pause();
        }
    }

    public void SettingLayer_ShowLeaderBoard()
    {
        leaderBoard.Show(false);
    }

    public void GameOver_ShowLeaderBoard()
    {
        leaderBoard.Show(false);
    }

    /// <summary>
    /// Button 0 saves the entered name and refreshes the leaderboard if it is open. Button 1
    /// assigns a random name from Player100 to Player1999, but only when isFirst is true.
    /// </summary>
    public void BInputField_ButtonClicked(string text, int buttonIndex)
    {
        Data.idPopup = 1;
        if (buttonIndex == 0)
        {
            PlayerPrefs.SetString("Name", text);
            PlayerPrefs.Save();
            if (leaderBoard.gameObject.activeSelf)
                leaderBoard.Show(true);
        }
        else if (buttonIndex == 1 && isFirst)
        {
            PlayerPrefs.SetString("Name", "Player" + Random.Range(100, 2000));
            PlayerPrefs.Save();
        }
    }

    public void LeaderBoard_Rename()
    {
        bInputField.Show();
    }

    /// <summary>
    /// true places a pooled suggest_cell marker 0.1 in front of each point's effect cell and needs
    /// bPoints. false returns every marker to the pool. Calling true twice without false adds more
    /// markers.
    /// </summary>
    public void SetListEffectEnableUnique(bool is_enable, List<BPoint> bPoints = null)
    {
        if (is_enable)
        {
            for (int i = 0; i < bPoints.Count; i++)
            {

                GameObject obj = ObjectPool.instance.GetObjectForType("suggest_cell", false);
                obj.transform.position = effects[bPoints[i].x, bPoints[i].y].transform.position - new Vector3(0, 0, 0.1f);
                list_sugget_cells.Add(obj);
            }
        }
        else
        {
            for (int i = 0; i < list_sugget_cells.Count; i++)
            {
                ObjectPool.instance.PoolObject(list_sugget_cells[i]);
            }
            list_sugget_cells.Clear();
        }
    }

    /// <summary>
    /// For rows 5 and below, an occupied cell with an occupied cell above it takes index (7-i)*4
    /// plus its column slot, flipped vertically. For example, i=5 and j=2 go from 22 to 10, the
    /// row-2 sprite. Otherwise the cell gets back its own id. Starting at row 5 keeps i-1 in range.
    /// </summary>
    public void CheckAndChangeSmallCell()
    {
        for (int i = 5; i < Data.col_row; i++)
        {
            for (int j = 0; j < Data.col_row; j++)
            {
                if (cells[i, j].gameObject.activeSelf == true)
                {
                    int index = -1;
                    float scale_y = 0;
                    if (cells[i - 1, j].gameObject.activeSelf)
                    {
                        index = cells[i, j].id_image_cell - (12 + (i - 5) * 8);
                        scale_y = -1;
                    }
                    else
                    {
                        index = cells[i, j].id_image_cell;
                        scale_y = 1;
                    }
                    cells[i, j].SetSmallCell(sprites_cell_small[index], scale_y, index);
                }
            }
        }
    }

    /// <summary>
    /// Every third replay shows an interstitial, and the counter then resets. UpLid(3) clears the
    /// board and reloads the scene.
    /// </summary>
    public void Replay()
    {
        isPause = true;
        Data.is_replay = true;
        Data.count_replay++;
        if (Data.count_replay == 3)
        {
            AdmobController.instance.ShowInterstitial();
            Data.count_replay = 0;
        }
        UpTop();
        UpLid(3);
        OutSettingInLid();
    }

    /// <summary>
    /// Works only while playing. It pauses, swings the button, and after 0.7 seconds of unscaled
    /// time closes the lid with the settings panel and slides the pieces out.
    /// </summary>
    public void Setting()
    {
        if (isPause == false)
        {
            SoundManager.PlaySound("btn");
            isPause = true;
            // An 8-degree swing with these timings lasts 0.1+0.2+0.15+0.15+0.1 = 0.7 seconds,
            // matching the delay below.
            Pendulum(setting_bt.rectTransform, 8, 0.1f, 0.05f, 0);
            DOVirtual.DelayedCall(0.7f, () =>
               {
                   UpTop();
                   DownLid(1);
                   OutBlock();
               }, true);
        }
    }

    public void Avatar()
    {
        if (isPause == false)
        {
            SoundManager.PlaySound("btn");
            isPause = true;
            Pendulum(avt_frame.rectTransform, 6, 0.1f, 0.05f, 0);
            DOVirtual.DelayedCall(0.7f, () =>
            {
                selectAvatar.Show();
            }, true);
        }
    }

    /// <summary>
    /// UpLid(4) slides the pieces back in and unpauses, undoing Setting.
    /// </summary>
    public void Resum()
    {
        UpTop();
        UpLid(4);
        OutSettingInLid();
    }

    /// <summary>
    /// Snaps the board to its off scale, shrinks the lid, lifts it after 0.5 seconds, drops the top
    /// bar and grows the board, then acts on id_action. Action 0 is a first start: music, restore
    /// or spawn, unpause, CheckStart. Action 3 is a replay: clear everything and reload. Action 4
    /// resumes, and action 5 reloads as a replay after a game over.
    /// </summary>
    void UpLid(int id_action)
    {
        boardGame.transform.localScale = new Vector3(Data.scale_block_off, Data.scale_block_off, Data.scale_block_off);
        transform.localScale = new Vector3(Data.scale_block_off, Data.scale_block_off, Data.scale_block_off);
        lid_mask.transform.DOScale(new Vector3(Data.scale_lid_off, Data.scale_lid_off, Data.scale_lid_off), 0.25f);
        lid.transform.DOScale(new Vector3(Data.scale_lid_off, Data.scale_lid_off, Data.scale_lid_off), 0.25f).OnComplete(() =>
        {
            SoundManager.PlaySound("wood_door");
            lid.transform.DOMoveY(7.8f, 0.3f).SetDelay(0.5f).OnComplete(() =>
            {
                DownSideTop(id_action);
                DownTitleTop(id_action);
                lid.SetActive(false);
                boardGame.transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(0.2f);
                transform.DOScale(new Vector3(1, 1, 1), 0.5f).SetDelay(0.2f).OnComplete(() =>
                {
                    if (id_action == 0)
                    {
                        if (Data.is_music == 1)
                        {
                            BGMusic.instance.Play();
                        }

                        if (PlayerPrefs.HasKey("Score_cur"))
                        {
                            SetupMap();
                        }
                        else
                        {
                            SpawnBlocks();
                        }
                        isPause = false;

                        CheckStart();
                    }
                    else if (id_action == 3)
                    {
                        settingInLid.SetActive(false);
                        ClearDataMap();
                        bool flag = false;
                        for (int i = 0; i < Data.col_row; i++)
                        {
                            for (int j = 0; j < Data.col_row; j++)
                            {
                                if (cells[i, j].gameObject.activeSelf)
                                {
                                    cells[i, j].Eat(i, j);
                                    flag = true;
                                }
                            }
                        }
                        for (int i = 0; i < blocks.Count; i++)
                        {
                            blocks[i].set_color_enable_add(false);
                        }
                        if (flag)
                        {
                            SoundManager.PlaySound("erase");
                            // The reload waits 1.5 seconds when cells were erased, so their Eat
                            // animations can play.
                            DOVirtual.DelayedCall(1.5f, () =>
                                {
                                    SceneManager.LoadScene("GameScreen");
                                }, true);
                        }
                        else
                        {
                            SceneManager.LoadScene("GameScreen");
                        }

                    }
                    else if (id_action == 4)
                    {
                        InBlock();
                        settingInLid.SetActive(false);
                        isPause = false;
                    }
                    else if (id_action == 5)
                    {
                        Data.is_replay = true;
                        SceneManager.LoadScene("GameScreen");
                    }

                });
            });
        });
    }

    /// <summary>
    /// Shrinks the board, puts the lid at y 7.8 and drops it to 1.04, then grows it to full scale
    /// after 0.5 seconds. Action 1 also brings in the settings panel.
    /// </summary>
    void DownLid(int id_action)
    {
        boardGame.transform.DOScale(new Vector3(Data.scale_block_off, Data.scale_block_off, Data.scale_block_off), 0.5f);
        transform.DOScale(new Vector3(Data.scale_block_off, Data.scale_block_off, Data.scale_block_off), 0.5f).OnComplete(() =>
        {
            lid.transform.position = new Vector3(0, 7.8f, -1);
            lid.SetActive(true);
            SoundManager.PlaySound("wood_door");
            DownTitleTop(id_action);
            if (id_action == 1)
            {
                InSettingInLid();
            }
            lid.transform.DOMoveY(1.04f, 0.3f).OnComplete(() =>
            {
                lid_mask.transform.DOScale(new Vector3(1, 1, 1), 0.25f).SetDelay(0.5f);
                lid.transform.DOScale(new Vector3(1, 1, 1), 0.25f).SetDelay(0.5f).OnComplete(() =>
                {

                });
            });
        });
    }

    /// <summary>
    /// Moves the title, settings button and avatar frame up, out of view.
    /// </summary>
    void UpTop()
    {
        topTitle.rectTransform.DOAnchorPosY(150, 0.5f);
        setting_bt.rectTransform.DOAnchorPosY(250, 0.5f);
        avt_frame.rectTransform.DOAnchorPosY(300, 0.5f);

    }

    /// <summary>
    /// Drops the settings button and avatar frame back in, and swings each one when it lands.
    /// </summary>
    void DownSideTop(int idAction)
    {
        setting_bt.rectTransform.DOAnchorPosY(50, 0.2f).OnComplete(() =>
        {
            Pendulum(setting_bt.rectTransform, 8, 0.1f, 0.05f, 0.1f);
        });
        avt_frame.rectTransform.DOAnchorPosY(87, 0.2f).OnComplete(() =>
        {
            Pendulum(avt_frame.rectTransform, 4, 0.1f, 0.05f, 0);
        });
    }

    /// <summary>
    /// Title index equals idAction for 0 to 2 and is 0 otherwise, so 3, 4 and 5 all show title 0.
    /// Only the chosen title stays active before the bar bounces down to -50.
    /// </summary>
    void DownTitleTop(int idAction)
    {
        int id_title = 0;
    

        if (idAction <= 2)
        {
            id_title = idAction;
        }
        else
        {
            if (idAction == 4 || idAction == 5)
            {
                id_title = 0;
            }
        }
        for (int i = 0; i < topTitles.Length; i++)
        {
            topTitles[i].SetActive(false);
        }
        topTitles[id_title].SetActive(true);

        topTitle.rectTransform.DOAnchorPosY(-50, 0.5f).SetEase(Ease.OutBounce);
    }

    /// <summary>
    /// Swings to -r, then +r over twice the phase time, then -r and +r each lengthened by
    /// detalSmalTime, then back to 0. With r=6, a phase of 0.1 and an extra 0.05, the swing lasts
    /// 0.7 seconds, plus delay.
    /// </summary>
    void Pendulum(RectTransform rectTransform, float rotateZ, float timePerPhase, float detalSmalTime, float delay)
    {
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(rectTransform.DORotate(new Vector3(0, 0, -rotateZ), timePerPhase))
        .Append(rectTransform.DORotate(new Vector3(0, 0, rotateZ), 2 * timePerPhase))
        .Append(rectTransform.DORotate(new Vector3(0, 0, -rotateZ), timePerPhase + detalSmalTime))
        .Append(rectTransform.DORotate(new Vector3(0, 0, rotateZ), timePerPhase + detalSmalTime))
        .Append(rectTransform.DORotate(new Vector3(0, 0, 0), timePerPhase).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            mySequence.Kill();
        })).SetDelay(delay);
    }

    /// <summary>
    /// Puts the top bar straight at its final anchors and hides the lid and loading screen, then
    /// starts play the way UpLid(0) does, without starting music.
    /// </summary>
    void NoEffect()
    {
        topTitle.rectTransform.anchoredPosition = new Vector2(0, -50);
        setting_bt.rectTransform.anchoredPosition = new Vector2(85, 50);
        avt_frame.rectTransform.anchoredPosition = new Vector2(-85, 87);
        topTitles[0].SetActive(true);
        lid.SetActive(false);
        Loading.SetActive(false);
        if (PlayerPrefs.HasKey("Score_cur"))
        {
            SetupMap();
        }
        else
        {
            SpawnBlocks();
        }
        isPause = false;

        CheckStart();
    }

    /// <summary>
    /// Index 0 opens a web page, 1 opens the store and records ClickRate, and 2 shows the
    /// leaderboard. Indexes 3 and 4 toggle sound and music between 0 and 1, update the button
    /// sprite and save the setting.
    /// </summary>
    public void OnClick(int buttonIndex)
    {
        SoundManager.PlaySound("btn");
        switch (buttonIndex)
        {
            case 0:
                Application.OpenURL("https://studio.example/");
                break;
            case 1:
                PlayerPrefs.SetInt("ClickRate", 1);
                Application.OpenURL(Data.link_store);
                break;
            case 2:
                leaderBoard.Show(false);
                break;
            case 3:
                if (Data.is_sound == 0)
                {
                    Data.is_sound = 1;
                }
                else
                {
                    Data.is_sound = 0;
                }
                image_button_sound.sprite = sprite_musics[Data.is_sound];
                PlayerPrefs.SetInt(Data.key_sound, Data.is_sound);
                PlayerPrefs.Save();
                break;
            case 4:
                if (Data.is_music == 0)
                {
                    Data.is_music = 1;
                    BGMusic.instance.Play();
                }
                else
                {
                    BGMusic.instance.Pause();
                    Data.is_music = 0;
                }
                image_button_music.sprite = sprite_musics[Data.is_music];
                PlayerPrefs.SetInt(Data.key_music, Data.is_music);
                PlayerPrefs.Save();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Moves each piece seven units right. InBlock moves them seven units back, so the two calls
    /// must stay paired or the pieces drift off their slots.
    /// </summary>
    void OutBlock()
    {
        for (int i = 0; i < blocks.Count; i++)
        {
            float x = blocks[i].transform.position.x + 7;
            blocks[i].transform.DOMoveX(x, 0.3f);
        }
    }

    void InBlock()
    {
        for (int i = 0; i < blocks.Count; i++)
        {
            float x = blocks[i].transform.position.x - 7;
            blocks[i].transform.DOMoveX(x, 0.5f);
        }
    }

    /// <summary>
    /// Slides the settings bracket off to the left, then deactivates it.
    /// </summary>
    void OutSettingInLid()
    {
        settingInBracket.transform.DOMoveX(-7, 0.3f).OnComplete(() =>
        {
            settingInBracket.SetActive(false);
        });
    }

    void InSettingInLid()
    {
        settingInLid.SetActive(true);
        settingInBracket.SetActive(true);
        settingInBracket.transform.DOMoveX(0, 0.5f);
    }

    /// <summary>
    /// Activates the game-over panel and slides the cups and top list into place.
    /// </summary>
    void InGameOverInLid()
    {
        gameOverInLid.SetActive(true);
        gameOverInBraket.SetActive(true);
        gameOverCups.transform.DOMoveX(0, 0.7f);
        gameOverTop.transform.DOMoveX(-2.7f, 0.7f);
    }

    void OutGameOverInLid()
    {
        gameOverCups.transform.DOMoveX(7, 0.7f);
        gameOverTop.transform.DOMoveX(-7f, 0.7f).OnComplete(() =>
        {
            gameOverInBraket.SetActive(false);
        });
    }

    /// <summary>
    /// Clears the saved map, retracts the game-over panel and reloads through UpLid(5).
    /// </summary>
    public void ReStarGame()
    {
        ClearDataMap();
        UpTop();
        OutGameOverInLid();
        UpLid(5);
    }

    public LabelGui txtScore, txtHighScore;

    private int numScore;
    private int numBest;

    /// <summary>
    /// As with Number, the setter rebuilds the label so tweens on this property redraw it each
    /// frame.
    /// </summary>
    public int NumberScore
    {
        get { return numScore; }
        set
        {
            numScore = value;
            txtScore.setText(numScore.ToString());
            txtScore.Build();
        }
    }

    public int NumberBest
    {
        get { return numBest; }
        set
        {
            numBest = value;
            txtHighScore.setText(numBest.ToString());
            txtHighScore.Build();
        }
    }

    public SpriteRenderer[] avtRanks, cadleRanks;
    public LabelGui[] nameRanks, posRanks;
    int addScore;
    public int idtestxxxx;
    private bool isNewBest;
    public float deltaTime = 0.0f;
    private GameObject[] DestroyableObjects;

    /// <summary>
    /// Reactivates this GameObject, counts the score label up over two seconds and the best over
    /// 2.5 seconds, then opens the game-over panel.
    /// </summary>
    public void ShowScore(int score, int best)
    {
        gameObject.SetActive(true);
        DOTween.To(() => NumberScore, x => NumberScore = x, score, 2);
        DOTween.To(() => NumberBest, x => NumberBest = x, best, 2.5f);
        gameOverPanel.show(score, best);
    }

    /// <summary>
    /// Thin wrappers that assign the display properties, so their setters update the labels.
    /// </summary>
    private void SetNumber(int x)
    {
        Number = x;
    }
    private void SetHighNumber(int x)
    {
        HighNumber = x;
    }
    private void ApplyNumber(int x) {
        Number = x;
    }
    private void SetNumberScore(int x)
    {
        NumberScore = x;
    }
    private void SetNumberBest(int x)
    {
        NumberBest = x;
    }
}
