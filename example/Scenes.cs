// The host's part: the two scenes that the Unity editor would hold, built in code. Objects are named
// after the fields that hold them; inspector wiring is done as Button listeners; art and sound are
// blank placeholders.
using System;
using EvmeTo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Register hands each scene builder to Host by name and builds the Notice prefab at once; it must
/// run before the first LoadScene, as Program does.
/// </summary>
public static class Scenes
{
    // The score server's address: SCORE_SERVER, else the stand-in's default.
    public static string ScoreServer = Environment.GetEnvironmentVariable("SCORE_SERVER") ?? "http://127.0.0.1:8765/";

    // Piece shapes by id, rows top to bottom; id 3 is the rare 3x3 square, 12 and 13 come with
    // higher scores.
    public static readonly string[][] Shapes =
    {
        new[] { "#" },
        new[] { "##" },
        new[] { "#", "#" },
        new[] { "###", "###", "###" },
        new[] { "###" },
        new[] { "#", "#", "#" },
        new[] { "##", "##" },
        new[] { "####" },
        new[] { "#", "#", "#", "#" },
        new[] { "#.", "##" },
        new[] { "###", ".#." },
        new[] { "#.", "#.", "##" },
        new[] { "#####" },
        new[] { "#", "#", "#", "#", "#" },
    };

    /// <summary>
    /// Each name becomes one AudioClip of that name in SoundManager.clips, in this order;
    /// SoundManager.PlaySound finds a clip by this name and plays nothing for a name that is not
    /// listed.
    /// </summary>
    static readonly string[] Sounds = { "btn", "erase", "over", "wood_door", "newbest", "sound_good", "sound_great", "sound_amazing", "sound_exilent", "move", "move_bad", "dropblock" };

    public static void Register()
    {
        // The scene builders are passed as delegates and not called here, whereas the Notice is
        // built immediately and registered as a resource.
        Host.RegisterScene("Home", BuildHome);
        Host.RegisterScene("GameScreen", BuildGameScreen);
        Resources.Register("Notice", BuildNotice());
    }

    static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        // SetParent with worldPositionStays false keeps the local transform, so the localPosition
        // set next is relative to the parent, or to the world when there is none.
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    static GameObject Ui(string name, GameObject parent, bool active = true)
    {
        // The RectTransform is given at creation; the active flag is set after parenting, so a
        // panel built with false starts hidden, and scripts added to it later get no Awake until
        // it is shown.
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    static T Ui<T>(string name, GameObject parent) where T : Component { return Ui(name, parent).AddComponent<T>(); }

    static Text Label(string name, GameObject parent, string text = "")
    {
        Text t = Ui<Text>(name, parent);
        t.text = text;
        return t;
    }

    static GameObject Clickable(GameObject go, Action onClick)
    {
        // The Button's onClick listener plays the part of inspector wiring, and Player.Click
        // invokes it.
        go.AddComponent<Button>().onClick.AddListener(onClick);
        return go;
    }

    static Sprite[] Sprites(string prefix, int count)
    {
        Sprite[] sprites = new Sprite[count];
        // Names run from prefix0 to prefix followed by count-1, so Sprites("block", 5) gives
        // block0 to block4.
        for (int i = 0; i < count; i++) sprites[i] = new Sprite(prefix + i);
        return sprites;
    }

    static T[] Items<T>(int count, Func<int, T> make)
    {
        T[] items = new T[count];
        // make is called once for each index from 0 to count-1, in order.
        for (int i = 0; i < count; i++) items[i] = make(i);
        return items;
    }

    static GameObject Prefab(GameObject go)
    {
        Host.MakePrefab(go);
        return go;
    }

    static void Common()
    {
        GameObject cam = Obj("Main Camera", null, 0, 0, -10);
        cam.tag = "MainCamera";
        // The MainCamera tag lets Camera.main find this camera; an orthographic size of 6.4 shows
        // 12.8 world units from bottom to top.
        cam.AddComponent<Camera>().orthographicSize = 6.4f;
        cam.AddComponent<ControllingCameraAspectScript>();
        GameObject sound = Obj("SoundManager");
        sound.AddComponent<AudioSource>();
        sound.AddComponent<SoundManager>().clips = Items(Sounds.Length, i => new AudioClip(Sounds[i]));
        Obj("AdmobController").AddComponent<AdmobController>();
    }

    static LeaderBoard BuildLeaderBoard(GameObject canvas)
    {
        // The root and its Frame start inactive, and the Frame starts at an anchored y of 1162.
        GameObject root = Ui("leaderBoard", canvas, false);
        LeaderBoard board = root.AddComponent<LeaderBoard>();
        board.link = ScoreServer;
        board.Frame = (RectTransform)Ui("Frame", root, false).transform;
        board.Frame.anchoredPosition = new Vector2(0, 1162);
        board.hiScores = Items(5, i =>
        {
            // Each of the five rows puts its index as a suffix on every part, so row 2 holds
            // txtStt2, txtName2, txtScore2 and avt2.
            GameObject row = Ui("hiScores" + i, board.Frame.gameObject, false);
            HiScore h = row.AddComponent<HiScore>();
            h.txtStt = Label("txtStt" + i, row);
            h.txtName = Label("txtName" + i, row);
            h.txtScore = Label("txtScore" + i, row);
            h.avt = Ui<Image>("avt" + i, row);
            return h;
        });
        // These listeners call PKButton_Clicked with the index a PKButton would pass: 0 for
        // Rename, 1 for Close and 5 for NotiClose.
        Clickable(Ui("Rename", board.Frame.gameObject), () => board.PKButton_Clicked(0));
        Clickable(Ui("Close", board.Frame.gameObject), () => board.PKButton_Clicked(1));
        board.loadingObject = Ui("loadingObject", root, false);
        board.noti = Ui("noti", root, false);
        Label("NotiText", board.noti, "Cannot reach the leaderboard");
        Clickable(Ui("NotiClose", board.noti), () => board.PKButton_Clicked(5));
        return board;
    }

    static BInputField BuildInputField(GameObject canvas)
    {
        GameObject root = Ui("bInputField", canvas, false);
        // The component is added while the root is inactive, so BInputField's Awake waits until
        // the popup is shown, and by then okButton and cancelButton are set below.
        BInputField field = root.AddComponent<BInputField>();
        field.inputField = Ui<InputField>("inputField", root);
        field.okButton = Ui<PKButton>("OK", root);
        field.cancelButton = Ui<PKButton>("Cancel", root);
        // okButton keeps the default buttonIndex of 0, which matches the OK and Cancel indices
        // BInputField expects.
        field.cancelButton.buttonIndex = 1;
        return field;
    }

    static GameObject BuildNotice()
    {
        // Built with no parent when Register runs, before any scene is loaded, and marked as a
        // prefab.
        GameObject notice = Prefab(Ui("Notice", null));
        Label("NoticeText", notice, "Notice");
        notice.AddComponent<Notice>().closeButton = Ui<PKButton>("NoticeClose", notice);
        return notice;
    }

    static void BuildHome()
    {
        Common();
        GameObject canvas = Ui("Canvas", null);
        // Home is added to an active object, so its Awake runs before the fields below are set.
        Home home = Obj("Home").AddComponent<Home>();
        home.logo = Ui("logo", canvas);
        home.play = Ui("play", canvas);
        // Clickable returns the GameObject, so btnPlay holds the object, and the Image and
        // btnHigSprite go on it next.
        home.btnPlay = Clickable(Ui("Play", home.play), home.OnClickPlay);
        home.btnPlay.AddComponent<Image>();
        home.btnPlay.AddComponent<btnHigSprite>().sprBtn = Sprites("play", 2);
        Clickable(Ui("Share", canvas), home.Share);
        Clickable(Ui("Rate", canvas), home.Rate);
        // Settings carries both a Button, whose listener calls PKButton_Clicked(0), and a PKButton
        // with no listener added here.
        Clickable(Ui("Settings", canvas), () => home.PKButton_Clicked(0)).AddComponent<PKButton>();
        GameObject music = Obj("Music");
        home.bgMusic = music.AddComponent<AudioSource>();

        GameObject panel = Ui("settingLayer", canvas, false);
        SettingLayer setting = home.settingLayer = panel.AddComponent<SettingLayer>();
        setting.audioSprites = Sprites("audio", 2);
        // The settings buttons sit at local offsets in world units; their Clicked indices are 0
        // for btnPlay, 1 for btnRe, 2 for btnRank, 3 for btnSou and 4 for btnHome.
        setting.pauI = Obj("pauI", panel, 0, 7);
        setting.btnPlay = Clickable(Obj("btnPlay", panel, 5, 1), () => setting.Clicked(0));
        setting.btnRe = Clickable(Obj("btnRe", panel, -5, 1), () => setting.Clicked(1));
        setting.btnRank = Clickable(Obj("btnRank", panel, 0, -1), () => setting.Clicked(2));
        // A zero scale gives btnRank no visible size, yet Player.Click can still find it by name
        // while the layer is active.
        setting.btnRank.transform.localScale = Vector3.zero;
        setting.btnSou = Clickable(Obj("btnSou", panel, -5, -1), () => setting.Clicked(3));
        // pkButtons is given btnSou's Button, the one whose listener calls Clicked(3).
        setting.pkButtons = setting.btnSou.GetComponent<Button>();
        setting.btnSou.AddComponent<Image>();
        setting.btnHome = Clickable(Obj("btnHome", panel, 5, -1), () => setting.Clicked(4));

        // Home gets its own leaderboard and input popup; BuildGameScreen builds a separate pair.
        home.leaderBoard = BuildLeaderBoard(canvas);
        home.bInputField = BuildInputField(canvas);
    }

    static GameObject BuildPiece(int id, Sprite block, GameObject parent)
    {
        string[] shape = Shapes[id];
        // The piece is placed at local y -3.9 and z -2; pieces are built with no parent, so these
        // are world coordinates.
        GameObject piece = Obj("Block" + id, parent, 0, -3.9f, -2);
        piece.transform.localScale = new Vector3(Data.scale_bottom, Data.scale_bottom, Data.scale_bottom);
        piece.AddComponent<BoxCollider2D>();
        BlockNew b = piece.AddComponent<BlockNew>();
        b.id = id;
        int count = 0;
        // Removing the dots leaves only the filled cells, so id 10 ("###", ".#.") counts 3 + 1 =
        // 4.
        foreach (string row in shape) count += row.Replace(".", "").Length;
        b.trans = new Transform[count];
        b.spriteRenderersSmallCell = new SpriteRenderer[count];
        b.shadows = new GameObject[count];
        b.cells_small_shadows = new GameObject[count];
        int k = 0;
        for (int r = 0; r < shape.Length; r++)
        {
            for (int c = 0; c < shape[r].Length; c++)
            {
                if (shape[r][c] != '#') continue;
                // Cells are centred on the piece using the width of the first row, which every row
                // of a shape in Shapes shares; with d = Data.distanceBlock, the cells of id 10 in
                // order are at (-d, d/2), (0, d/2), (d, d/2) and (0, -d/2), so trans[0] is the
                // leftmost cell of the top row, the cell Player.Drag aims with.
                float x = (c - (shape[0].Length - 1) / 2f) * Data.distanceBlock;
                float y = ((shape.Length - 1) / 2f - r) * Data.distanceBlock;
                GameObject cell = Obj("cell" + k, piece, x, y);
                cell.AddComponent<SpriteRenderer>().sprite = block;
                // The four per-cell arrays share index k, so entry k of each array belongs to the
                // same cell.
                b.trans[k] = cell.transform;
                b.spriteRenderersSmallCell[k] = Obj("small_cell", cell).AddComponent<SpriteRenderer>();
                b.shadows[k] = Obj("shadow", cell);
                b.cells_small_shadows[k] = Obj("small_shadow", cell);
                k++;
            }
        }
        return Prefab(piece);
    }

    static void BuildGameScreen()
    {
        Common();
        GameObject canvas = Ui("Canvas", null);
        GameObject music = Obj("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<BGMusic>();

        GameObject layer = Obj("BlockLayer");
        BlockLayer bl = layer.AddComponent<BlockLayer>();
        bl.idtestxxxx = -1;
        // Index 3 of sprite_blocks is the art of every board cell and piece cell built here, and
        // index 3 of sprite_gameover_blocks is the art that Player.Show reads as greyed.
        bl.sprite_blocks = Sprites("block", 5);
        bl.sprite_gameover_blocks = Sprites("over_block", 5);
        bl.sprite_musics = Sprites("music", 2);
        bl.sprites_cell_small = Sprites("small_cell", 32);
        bl.sprites_cell_small_gameover = Sprites("over_small_cell", 32);
        bl.avatars = Sprites("avatar", 8);
        bl.cadles = Sprites("cadle", 2);
        bl.efectSpr = Sprites("praise", 4);

        GameObject pool = Obj("ObjectPool");
        GameObject particle = Obj("woodcubeparticle");
        particle.AddComponent<ParticleSystem>();
        particle.AddComponent<ParTest>();
        // The pool holds 16 prefabs: an index i below 14 is the piece with id i, 14 is the
        // particle object and 15 is the suggest_cell hint that Player.Show looks for by name.
        pool.AddComponent<ObjectPool>().objectPrefabs = Items(16, i =>
            i < 14 ? BuildPiece(i, bl.sprite_blocks[3], null) : Prefab(i == 14 ? particle : Obj("suggest_cell")));

        GameObject cell = Prefab(Obj("Cell"));
        Cell cellScript = cell.AddComponent<Cell>();
        cellScript.spriteRenderer = cell.AddComponent<SpriteRenderer>();
        cellScript.spriteRenderer.sprite = bl.sprite_blocks[3];
        cellScript.small_cell = Obj("small_cell", cell).AddComponent<SpriteRenderer>();
        cellScript.shadown = Obj("shadown", cell).AddComponent<SpriteRenderer>();
        bl.cellPrefab = cell;
        string[] praise = { "GOOD", "GREAT", "AMAZING", "EXCELLENT" };
        bl.efect = Items(4, i =>
        {
            GameObject e = Prefab(Obj("efect" + i));
            // Each effect shows its praise word, from index 0 for GOOD to 3 for EXCELLENT.
            e.AddComponent<TextMesh>().text = praise[i];
            return e;
        });
        GameObject scoreText = Prefab(Obj("textGUIPrefabs"));
        scoreText.AddComponent<TextMesh>();
        bl.textGUIPrefabs = scoreText.AddComponent<LabelGui>();

        // Board, lid and lid_mask share y 1.04; with the camera at z -10, the lid at z -1 is
        // nearer the camera than the board at z 1, and pieces at z -2 are nearer still.
        bl.boardGame = Obj("boardGame", null, 0, 1.04f, 1);
        bl.effect_objs = Obj("effect_objs");
        bl.lid = Obj("lid", null, 0, 1.04f, -1);
        bl.lid_mask = Obj("lid_mask", null, 0, 1.04f, -1);

        GameObject settingInLid = bl.settingInLid = Obj("settingInLid", bl.lid);
        settingInLid.SetActive(false);
        GameObject bracket = bl.settingInBracket = Obj("settingInBracket", settingInLid, -7);
        bracket.SetActive(false);
        string[] settingNames = { "image_button_sound", "image_button_music", "Resume", "Replay", "Website", "Leaderboard", "RateUs" };
        for (int i = 0; i < settingNames.Length; i++)
        {
            // Buttons stack one unit apart from y 2 down to y -4, and each ButtonObject id is its
            // index in settingNames, from 0 for sound to 6 for RateUs.
            GameObject button = Obj(settingNames[i], bracket, 0, 2 - i);
            button.AddComponent<SpriteRenderer>();
            button.AddComponent<ButtonObject>().id = i;
        }
        // GetChild(0) and GetChild(1) rely on the loop creating the children in settingNames
        // order, so they are the sound and music buttons.
        bl.image_button_sound = bracket.transform.GetChild(0).GetComponent<SpriteRenderer>();
        bl.image_button_music = bracket.transform.GetChild(1).GetComponent<SpriteRenderer>();

        bl.gameOverInLid = Obj("gameOverInLid", bl.lid);
        bl.gameOverInLid.SetActive(false);
        bl.gameOverInBraket = Obj("gameOverInBraket", bl.gameOverInLid);
        bl.gameOverInBraket.SetActive(false);
        bl.gameOverTop = Obj("gameOverTop", bl.gameOverInBraket, -7, 3);
        bl.txtScore = ScoreLabel("txtScore", bl.gameOverTop);
        bl.txtHighScore = ScoreLabel("txtHighScore", bl.gameOverTop);
        bl.gameOverCups = Obj("gameOverCups", bl.gameOverInBraket, 7, 0);
        bl.avtRanks = Items(4, i => Obj("avtRanks" + i, bl.gameOverCups).AddComponent<SpriteRenderer>());
        bl.cadleRanks = Items(4, i => Obj("cadleRanks" + i, bl.gameOverCups).AddComponent<SpriteRenderer>());
        bl.nameRanks = Items(4, i => ScoreLabel("nameRanks" + i, bl.gameOverCups));
        bl.posRanks = Items(4, i => ScoreLabel("posRanks" + i, bl.gameOverCups));
        GameObject overRank = Obj("OverLeaderboard", bl.gameOverCups);
        overRank.AddComponent<SpriteRenderer>();
        // OverLeaderboard uses id 5, the same id as the Leaderboard button in the settings
        // bracket, and OverRestart uses id 7.
        overRank.AddComponent<ButtonObject>().id = 5;
        GameObject overRestart = Obj("OverRestart", bl.gameOverCups);
        overRestart.AddComponent<SpriteRenderer>();
        overRestart.AddComponent<ButtonObject>().id = 7;
        GameObject panel = Obj("GameOver", bl.gameOverInBraket);
        // The panel sits under the inactive gameOverInBraket, so GameOver's Awake does not run at
        // AddComponent and waits until the whole chain is shown.
        GameOver gameOver = bl.gameOverPanel = panel.AddComponent<GameOver>();
        gameOver.Txtscore = Label("Txtscore", Ui("GameOverTexts", panel));
        gameOver.TxtHigh = Label("TxtHigh", gameOver.Txtscore.transform.parent.gameObject);
        gameOver.audioSprites = Sprites("audio", 2);
        // GameOver.OnClick indices: 0 for restart, 1 for leaderboard and 4 for page, and inside
        // rate, 2 for close and 5 for store.
        Clickable(Obj("PanelRestart", panel), () => gameOver.OnClick(0));
        Clickable(Obj("PanelLeaderboard", panel), () => gameOver.OnClick(1));
        Clickable(Obj("PanelPage", panel), () => gameOver.OnClick(4));
        gameOver.rate = Obj("rate", panel);
        gameOver.rate.SetActive(false);
        Clickable(Obj("RateClose", gameOver.rate), () => gameOver.OnClick(2));
        Clickable(Obj("RateStore", gameOver.rate), () => gameOver.OnClick(5));
        panel.SetActive(false);

        bl.Loading = Ui("Loading", canvas);
        bl.loadBar = Ui<Image>("loadBar", bl.Loading);
        bl.loadBar.fillAmount = 0;
        Ui("Spinner", bl.Loading).AddComponent<Ro>();
        bl.topTitle = Ui<Image>("topTitle", canvas);
        bl.topTitle.rectTransform.anchoredPosition = new Vector2(0, 150);
        bl.topTitles = Items(3, i => Ui("topTitles" + i, bl.topTitle.gameObject, false));
        bl.setting_bt = Ui<Image>("Setting", canvas);
        bl.setting_bt.rectTransform.anchoredPosition = new Vector2(85, 250);
        Clickable(bl.setting_bt.gameObject, bl.Setting);
        bl.avt_frame = Ui<Image>("Avatar", canvas);
        bl.avt_frame.rectTransform.anchoredPosition = new Vector2(-85, 300);
        Clickable(bl.avt_frame.gameObject, bl.Avatar);
        bl.avatar = Ui<Image>("avatar", bl.avt_frame.gameObject);
        bl.Txtscore = Label("Txtscore", canvas, "0");
        bl.TxtHighScore = Label("TxtHighScore", canvas, "0");
        bl.Txtfps = Label("Txtfps", canvas);
        bl.txtPosSever = Label("txtPosSever", canvas, "#");
        bl.highScoreObject = Ui("highScoreObject", canvas, false);
        bl.highScoreUI = Ui("highScoreUI", canvas, false);
        Label("NewBestText", bl.highScoreUI, "NEW BEST");

        bl.viewVideo = Ui("viewVideo", canvas, false);
        bl.cicle_chicken = Ui<Image>("cicle_chicken", bl.viewVideo);
        bl.cicle_chicken.fillAmount = 0;
        Clickable(Ui("Watch", bl.viewVideo), bl.ShowVideoUnityAds);
        Clickable(Ui("NoThanks", bl.viewVideo), () => bl.ViewVideoLayer(false));
        bl.bgSaveMe = Obj("bgSaveMe").AddComponent<AudioSource>();

        GameObject picker = Ui("selectAvatar", canvas, false);
        SelectAvatar select = bl.selectAvatar = picker.AddComponent<SelectAvatar>();
        select.Frame = (RectTransform)Ui("Frame", picker, false).transform;
        select.Frame.anchoredPosition = new Vector2(0, 1162);
        select.checkSprites = Sprites("check", 2);
        // Each check image, named checkImages0 to checkImages7, selects its own index through
        // SelectItem.
        select.checkImages = Items(8, i =>
        {
            int id = i;
            Image check = Ui<Image>("checkImages" + i, select.Frame.gameObject);
            Clickable(check.gameObject, () => select.SelectItem(id));
            return check;
        });
        Clickable(Ui("AvatarClose", select.Frame.gameObject), select.Hide);

        GameObject server = Obj("dataServer");
        bl.dataServer = server.AddComponent<DataServer>();
        bl.dataServer.link = ScoreServer;
        // Unity serializes a public string as empty, never null.
        bl.dataServer.text = string.Empty;
        // The game screen builds its own leaderboard and input popup, like BuildHome, with the
        // same object names.
        bl.leaderBoard = BuildLeaderBoard(canvas);
        bl.bInputField = BuildInputField(canvas);
    }

    static LabelGui ScoreLabel(string name, GameObject parent)
    {
        // LabelGui stores text and colour and writes them to the TextMesh added beside it when
        // Build is called.
        GameObject go = Obj(name, parent);
        go.AddComponent<TextMesh>();
        return go.AddComponent<LabelGui>();
    }
}
