// The Main scene, built in code as the host's part: its objects, prefabs and values.
// Art is a blank placeholder: a SpriteRenderer with no sprite.
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class MainScene
{
    /// <summary>
    /// One frame's game time; Program divides typed seconds by it and rounds, so 0.5 s becomes 30
    /// frames.
    /// </summary>
    public const float FrameTime = 1f / 60;

    // Destroys whatever scene is running and builds Main afresh.
    public static void Open() => SceneManager.Open("Main", Build);

    /// <summary>
    /// Runs the given number of frames, and none on zero or less. Scripts built by Open get Awake
    /// and Start only in the first frame, so callers run one frame before they read the scene.
    /// </summary>
    public static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.RunFrame(FrameTime);
        }
    }

    /// <summary>
    /// The builder that SceneManager.Open registers and calls again on every reload, so it must
    /// make everything from nothing. Prefab templates stay out of the running scene, and only their
    /// clones run scripts.
    /// </summary>
    static void Build()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();

        MapController map = new GameObject("Map").AddComponent<MapController>();
        map.gridPrefab = new[] { Art(Prefab("Ground")), Art(Prefab("Wall")) };
        map.mapSplitter = Art(Prefab("MapSplitter"));

        GameController game = new GameObject("GameController").AddComponent<GameController>();
        GameObject endPanel = new GameObject("EndPanel");
        game.endPanel = endPanel.AddComponent<Image>();
        game.endText = Child(endPanel, "EndText").AddComponent<Text>();
        // Hidden at start; Program prints the end text only while the panel is active.
        endPanel.SetActive(false);

        ResourceController resource = new GameObject("ResourceController").AddComponent<ResourceController>();
        // Costs by unit order: the base (0) is never bought, a saber costs 5 and an archer 8. From
        // the 20 gold at start, the tests see 15 after a saber and then 7 after an archer.
        resource.chessGoldCost = new[] { 0, 5, 8 };
        resource.coldGoldText = new GameObject("GoldText").AddComponent<Text>();

        GameObject deathBlast = Prefab("DeathBlast");
        deathBlast.AddComponent<ParticleSystem>();
        deathBlast.AddComponent<DeathBlastController>();
        deathBlast.AddComponent<rotate_scripte>();
        SpawnController spawn = new GameObject("SpawnController").AddComponent<SpawnController>();
        // The array order (base, saber, archer) is the order index that SpawnChess takes; the
        // vector gives the blast colour's red, green and blue.
        spawn.coldChessPrefabs = Side("Cold", deathBlast, new Vector3(0.2f, 0.6f, 1f));
        spawn.warmChessPrefabs = Side("Warm", deathBlast, new Vector3(1f, 0.4f, 0.1f));

        GameObject hero = Art(new GameObject("Hero"));
        hero.transform.position = new Vector3(3, 4, 0);
        hero.AddComponent<Rigidbody2D>();
        hero.AddComponent<HeroController>();

        BgmController bgm = new GameObject("Bgm").AddComponent<BgmController>();
        bgm.bgm = new AudioClip { name = "bgm" };
        bgm.waitTime = 1;
    }

    // One side's prefabs by order: base, saber, archer.
    static GameObject[] Side(string side, GameObject deathBlast, Vector3 blastColor)
    {
        GameObject chessBase = Art(Prefab(side + "Base"));
        chessBase.tag = "Base";
        chessBase.AddComponent<HPManager>().maxHP = 20;
        chessBase.AddComponent<BaseController>();
        chessBase.AddComponent<home_script>();
        HPBar(chessBase);

        GameObject saber = Chess(side + "Saber", 10, "saber_attack", deathBlast, blastColor);
        saber.GetComponent<ChessController>().attackRange = 1;
        saber.AddComponent<TrailRenderer>();
        saber.AddComponent<SaberController>();
        saber.AddComponent<SpriteRenderer>();
        saber.AddComponent<Spawn_saber>();
        // Body is the saber's first child and Glow the first child of Body, which is the path the
        // tests take with GetChild(0) twice; the HP bar child comes after them.
        Child(Child(saber, "Body"), "Glow");
        saber.AddComponent<saber_attack_script>();
        HPBar(saber);

        GameObject archer = Art(Chess(side + "Archer", 6, "archer_attack", deathBlast, blastColor));
        ChessController archerChess = archer.GetComponent<ChessController>();
        archerChess.isTower = true;
        archerChess.damage = 1;
        GameObject beam = Child(archer, "Beam");
        beam.AddComponent<LineRenderer>();
        archer.AddComponent<ArcherController>().beam = beam;
        HPBar(archer);
        return new[] { chessBase, saber, archer };
    }

    static GameObject Chess(string name, int maxHP, string attackSound, GameObject deathBlast, Vector3 blastColor)
    {
        GameObject chess = Prefab(name);
        chess.AddComponent<Rigidbody2D>();
        chess.AddComponent<HPManager>().maxHP = maxHP;
        ChessController chessController = chess.AddComponent<ChessController>();
        chessController.attackSound = new AudioClip { name = attackSound };
        chessController.deathBlastPrefab = deathBlast;
        chessController.deathBlastColor = blastColor;
        return chess;
    }

    static void HPBar(GameObject chess)
    {
        // slider_manager keeps the HPBar child's slider, whose value and maxValue Program and the
        // tests read.
        chess.AddComponent<slider_manager>().slider = Child(chess, "HPBar").AddComponent<Slider>();
    }

    /// <summary>
    /// isPrefab keeps the template and its children out of the running scene, so its scripts never
    /// wake; the clones made by Instantiate do not copy the flag, so they run.
    /// </summary>
    static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

    static GameObject Art(GameObject obj)
    {
        obj.AddComponent<SpriteRenderer>();
        return obj;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }
}
