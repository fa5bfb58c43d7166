// 宿主：代替 Unity 编辑器的场景文件和 Resources 预制体，用游戏自己的脚本搭出开始场景（不决定任何游戏结果）
using UnityEngine;
using UnityEngine.UI;

public static class Scene
{
    public const int EnemyLayer = 11, ShellLayer = 12;
    /// <summary>
    /// Every SpriteRenderer created by this class shares this one sprite.
    /// </summary>
    public static readonly Sprite blank = new Sprite { name = "blank" };
    /// <summary>
    /// Inactive root of all prefab templates and levels; RegisterPrefabs sets it, and Level, Level1
    /// and Level2 parent to it.
    /// </summary>
    public static Transform prefabs;

    // 一个带方盒碰撞器和空白图片的物体
    public static GameObject Box(string name, Transform parent, float x, float y, float w = 1, float h = 1,
        string tag = "Untagged", int layer = 0, bool trigger = false)
    {
        // The parent is set with worldPositionStays false, so x and y are local to the parent; a
        // null parent leaves the object at scene root.
        var g = new GameObject(name) { tag = tag, layer = layer };
        if (parent != null) g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(x, y);
        var c = g.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        c.isTrigger = trigger;
        g.AddComponent<SpriteRenderer>().sprite = blank;
        return g;
    }

    public static Rigidbody2D Body(GameObject g, RigidbodyType2D type = RigidbodyType2D.Dynamic, float gravityScale = 1)
    {
        var r = g.AddComponent<Rigidbody2D>();
        r.bodyType = type;
        r.gravityScale = gravityScale;
        return r;
    }

    public static TextMesh Text(Transform parent)
    {
        var g = new GameObject("Text");
        g.transform.SetParent(parent, false);
        g.transform.localPosition = new Vector3(0, 1);
        var t = g.AddComponent<TextMesh>();
        g.SetActive(false);
        return t;
    }

    /// <summary>
    /// The order is fixed as walk 1, walk 2, jump, death, and Build unpacks indexes 0 to 3 in that
    /// order; "cat" gives cat1, cat2, catJump, catDeath.
    /// </summary>
    static Sprite[] Skin(string name) =>
        new[] { new Sprite { name = name + "1" }, new Sprite { name = name + "2" }, new Sprite { name = name + "Jump" }, new Sprite { name = name + "Death" } };

    // 走路的敌人：身体带 Death 标签，头顶的 "eh" 碰撞器被踩
    public static EnemyA EnemyA(string name, Transform parent, float x, float y, float speed = -1)
    {
        // The 0.9 by 0.7 body reaches y 0.35. The head, centred at 0.45 with height 0.2, spans
        // 0.35 to 0.55 and sits on the body's top edge. Both use EnemyLayer; only the body carries
        // the Death tag.
        var g = Box(name, parent, x, y, 0.9f, 0.7f, "Death", EnemyLayer);
        var head = Box("eh", g.transform, 0, 0.45f, 0.7f, 0.2f, "Untagged", EnemyLayer);
        var e = g.AddComponent<EnemyA>();
        e.XSpeed = speed;
        e.rigid = Body(g);
        e.spriteRenderers = new[] { g.GetComponent<SpriteRenderer>() };
        // Body collider first, head second.
        e.colliders = new Collider2D[] { g.GetComponent<Collider2D>(), head.GetComponent<Collider2D>() };
        e.textMesh = Text(g.transform);
        return e;
    }

    public static Mushroom Mushroom(string name, Transform parent, MushroomType type, float x, float y)
    {
        var g = Box(name, parent, x, y, 0.8f, 0.8f);
        var m = g.AddComponent<Mushroom>();
        m.mushroomType = type;
        m.XSpeed = 2;
        m.rigid = Body(g);
        m.collider2d = g.GetComponent<Collider2D>();
        return m;
    }

    static Transform Prefab(string path, GameObject g)
    {
        // Returns the transform so a caller can chain a change on the template, as EnemyABig does
        // with its scale.
        Host.Register(path, g);
        return g.transform;
    }

    // 引擎资源库：src/ 按路径加载的预制体
    public static void RegisterPrefabs()
    {
        // Deactivated before any template is added, so template scripts do not wake while they sit
        // here, as with Child below.
        prefabs = new GameObject("Prefabs").transform;
        prefabs.gameObject.SetActive(false);
        Prefab("Enemys/EnemyA", EnemyA("EnemyA", prefabs, 0, 0).gameObject);
        // Same build as EnemyA, doubled in x and y.
        Prefab("Enemys/EnemyABig", EnemyA("EnemyABig", prefabs, 0, 0).gameObject).localScale = new Vector3(2, 2, 1);
        var d = Box("EnemyD", prefabs, 0, 0, 0.9f, 0.9f, "Death", EnemyLayer);
        Body(d);
        var enemyD = d.AddComponent<EnemyD>();
        enemyD.collid = d.GetComponent<Collider2D>();
        enemyD.XSpeed = -1;
        enemyD.textMesh = Text(d.transform);
        // A 2 by 2 trigger centred 2 units left of EnemyD covers local x -3 to -1, ahead of it
        // while XSpeed is -1.
        Box("JumpCheck", d.transform, -2, 0, 2, 2, trigger: true).AddComponent<NormalCollider>().colliderType = NormalCollider.ColliderType.EnemyD跳跃检测;
        Prefab("Enemys/EnemyD", d);
        var star = Box("StarA", prefabs, 0, 0, 0.8f, 0.8f, "Death");
        Body(star);
        star.AddComponent<YellowStar>().XSpeed = 3;
        Prefab("Enemys/StarA", star);
        // A Death trigger with no rigidbody and no script.
        Prefab("Enemys/Ci", Box("Ci", prefabs, 0, 0, 1, 1, "Death", trigger: true));
        Prefab("Enemys/PurpleMush", Mushroom("PurpleMush", prefabs, MushroomType.紫色, 0, 0).gameObject);
        Prefab("Enemys/RedMush", Mushroom("RedMush", prefabs, MushroomType.红色, 0, 0).gameObject);
        Prefab("Enemys/flower", Box("flower", prefabs, 0, 0, 0.8f, 0.8f, "Death"));
        var cat = Box("BigCat", prefabs, 0, 0, 2, 2, "Player");
        var big = cat.AddComponent<BigPlayer>();
        // Gravity scale 3 and speeds 5 and 6 match the player's values in Build.
        big.rigid = Body(cat, RigidbodyType2D.Dynamic, 3);
        big.moveSpeed = 5;
        big.moveSpeedLimit = 6;
        Prefab("Enemys/BigCat", cat);
        // Effect templates carry only a sprite, with no collider or script.
        foreach (var effect in new[] { "SiolEffect", "SiolEffect2", "SiolEffect3" })
        {
            var g = new GameObject(effect);
            g.transform.SetParent(prefabs, false);
            g.AddComponent<SpriteRenderer>().sprite = blank;
            Prefab("Effect/" + effect, g);
        }
        Prefab("Levels/Level1", Level1());
        Prefab("Levels/Level2", Level2());
    }

    static GameObject Level(string name, float length)
    {
        var level = new GameObject(name);
        level.transform.SetParent(prefabs, false);
        // The centre x is length/2 - 10, so the ground always starts at x -10. Level1 (50) centres
        // at 15 and spans -10 to 40; Level2 (40) centres at 10 and spans -10 to 30. The top
        // surface is at y -4.1.
        Box("Ground", level.transform, length / 2 - 10, -5.1f, length, 2, "Ground");
        return level;
    }

    // 第一关：金币、问号砖、砖块、敌人、检查点、管道和终点
    static GameObject Level1()
    {
        var level = Level("Level1", 50);
        var t = level.transform;
        Box("Coin", t, -4, -3.6f, 0.5f, 0.5f, trigger: true);
        // The coin effect sits under prefabs, not the level, and is not registered; Level1Ask
        // reaches it only through ask.coin.
        var coinEffect = new GameObject("CoinEffect");
        coinEffect.transform.SetParent(prefabs, false);
        coinEffect.AddComponent<SpriteRenderer>().sprite = blank;
        var ask = Box("Ask", t, -1, -1.6f).AddComponent<Level1Ask>();
        ask.Type = AskType.金币;
        ask.coin = coinEffect;
        ask.finishSprite = new Sprite { name = "askUsed" };
        Box("Brock", t, 1, -1.6f).AddComponent<Brock>().brockType = BrockType.普通;
        EnemyA("EnemyA", t, 9, -3.7f);
        // Checkpoint trigger, tagged Point.
        Box("Point", t, 13, -3.1f, 0.5f, 2, "Point", trigger: true);
        Box("Conduit", t, 17, -3.1f, 2, 2).AddComponent<RioConduit>();
        Box("Finish", t, 24, -2.6f, 1, 3, "Finish", trigger: true);
        return level;
    }

    static GameObject Level2()
    {
        var level = Level("Level2", 40);
        Box("Finish", level.transform, 15, -2.6f, 1, 3, "Finish", trigger: true);
        return level;
    }

    // 先挂到父物体下，再加组件（父物体未激活时 Awake 等到激活才运行）
    public static T Child<T>(string name, Transform parent) where T : Component
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent, false);
        return g.AddComponent<T>();
    }

    public static Button Button(string name, Transform parent)
    {
        var b = Child<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        return b;
    }

    // 开始场景：相机、控制器、界面、音效、广告和玩家
    public static void Build(RuntimePlatform platform = RuntimePlatform.WindowsEditor)
    {
        Host.Reset();
        Application.platform = platform;
        // These statics outlive a scene, so each Build resets them before anything wakes.
        Player.isDead = Player.isFinish = Player.isLeftBtn = Player.isRightBtn = false;
        Player.isKeepMove = true;
        RioGamePanel.getCoinNum = 0;
        FollowCamera.isLock = false;
        FollowCamera.limitXPos = 30;
        RegisterPrefabs();
        var root = new GameObject("Scene");
        // The root stays inactive until the end of Build, so each script wakes only after its
        // fields are set. RioGamePanel.Awake adds listeners to fuhuoBtn and giveUpBtn, which would
        // still be null if the panel woke when it was added.
        root.SetActive(false);
        var s = root.transform;

        var controller = Child<GameController>("GameController", s);

        // The player's bottom is at -3.6 - 0.5 = -4.1, the ground's top surface, so it starts
        // standing.
        var player = Box("Player", s, -6, -3.6f, 0.8f, 1, "Player");
        // Head trigger on the player's top edge, 0.5 above the centre.
        var head = Box("Head", player.transform, 0, 0.5f, 0.6f, 0.1f, trigger: true);
        var p = player.AddComponent<Player>();
        p.playerRenderer = player.GetComponent<SpriteRenderer>();
        // The default skin is both the player's starting sprites and skinsDefault.
        var skin = Skin("default");
        (p.normal1Png, p.normal2Png, p.jumpPng, p.deathPng) = (skin[0], skin[1], skin[2], skin[3]);
        p.rigid = Body(player, RigidbodyType2D.Dynamic, 3);
        p.colliders = new Collider2D[] { player.GetComponent<Collider2D>(), head.GetComponent<Collider2D>() };
        p.moveSwitchDis = 0.5f;
        p.jumpSwitchTime = 0.3f;
        p.moveSpeed = 5;
        p.moveSpeedLimit = 6;
        p.jumpSpeed = 12;
        p.maxjumpSpeed = 14;
        var mng = player.AddComponent<PlayerManager>();
        (mng.skinsDefault, mng.skinsCat, mng.skinsPig, mng.skinsDog, mng.skinsHou, mng.skinsLaoshu, mng.skinsJyw) =
            (skin, Skin("cat"), Skin("pig"), Skin("dog"), Skin("hou"), Skin("laoshu"), Skin("jinyw"));
        mng.textMesh = Text(player.transform);

        var cam = Child<Camera>("Main Camera", s).gameObject;
        cam.tag = "MainCamera";
        // At z -10 the camera sits in front of the scene objects at z 0.
        cam.transform.position = new Vector3(0, -4.5f, -10);
        var follow = cam.AddComponent<FollowCamera>();
        follow.target = player.transform;
        // A solid wall 9 units left of the camera, a trigger 9 units right and a 60-wide Death
        // trigger 8 units below all move with the camera as its children.
        follow.sideCollider = Box("Side", cam.transform, -9, 0, 1, 30).transform;
        follow.rightSideCollider = Box("RightSide", cam.transform, 9, 0, 1, 30, trigger: true).transform;
        follow.deathCollider = Box("Death", cam.transform, 0, -8, 60, 0.2f, "Death", trigger: true).transform;
        controller.player = p;
        controller.mainCamera = cam.transform;

        var ui = Child<CatRioUIManager>("UI", s);
        ui.mask = Child<Image>("Mask", ui.transform).gameObject;
        // Hidden until a mask transition shows it.
        ui.mask.SetActive(false);
        var game = ui.rioGamePanel = Child<RioGamePanel>("GamePanel", ui.transform);
        game.fuhuoPanel = Child<Image>("FuhuoPanel", game.transform).gameObject;
        game.fuhuoBtn = Button("FuhuoBtn", game.fuhuoPanel.transform);
        game.giveUpBtn = Button("GiveUpBtn", game.fuhuoPanel.transform);
        // Hidden until FuhuoPanel opens it.
        game.fuhuoPanel.SetActive(false);
        ui.rioMainPanel = Child<RioMainPanel>("MainPanel", ui.transform);
        ui.rioMainPanel.skinPanel = Child<RioSkinPanel>("SkinPanel", ui.rioMainPanel.transform);

        Child<RioAudioManager>("Audio", s);
        Child<VELMENEX.SDK.TJYumiAds.Manager>("TJDK", s);
        Child<RioAdsManager>("Ads", s);
        // Activating the root wakes every script built here at once.
        root.SetActive(true);
    }
}
