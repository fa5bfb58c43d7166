/*
 * Checks the game's level objects by driving the game frame by frame. Each test calls Start to
 * build the scene and run one frame. It then adds a block, board, prop, mushroom, star or flag
 * under the current level, moves the player or presses keys, steps more frames, and asserts on
 * played clips, spawned objects, player state and positions. The static field p holds the player
 * from the latest Start, and Put reads it, so Start must run before Put, Jump or any assertion on
 * p. Most tests end by asserting Host.errors is empty, so any error logged during those frames
 * fails the test.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class BlockTests
{
    /// <summary>
    /// Static, so it is shared across tests; each Start overwrites it with the new scene's player.
    /// </summary>
    static Player p;
    /// <summary>
    /// Re-read on every access, so after NextLevel it points at the new level object.
    /// </summary>
    static Transform Level => GameController.Instance.currentLevelObj.transform;

    /// <summary>
    /// Steps one frame after building so the scene's scripts have run once before the test places
    /// anything.
    /// </summary>
    static Player Start()
    {
        Scene.Build();
        Host.Step();
        return p = GameController.Instance.player;
    }

    // the engine's list of live objects: what the scripts spawned
    static List<GameObject> All => (List<GameObject>)typeof(GameObject).GetField("all", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    /// <summary>
    /// Exact name match, returning null when nothing matches; clones carry a "(Clone)" suffix, so
    /// Find("CoinEffect") returns the object named exactly CoinEffect and not a spawned coin.
    /// </summary>
    static GameObject Find(string name) => All.FirstOrDefault(g => g.name == name);
    /// <summary>
    /// Keeps the player's z and changes only x and y; tests use it to drop the player onto a block
    /// from above.
    /// </summary>
    static void Put(float x, float y) => p.transform.position = new Vector3(x, y, p.transform.position.z);

    /// <summary>
    /// Releases the key at the end so later frames don't keep jumping.
    /// </summary>
    static void Jump(int frames)
    {
        Host.Press(KeyCode.UpArrow);
        Host.Step(frames);
        Host.Release(KeyCode.UpArrow);
    }

    [Theory]
    [InlineData(BrockType.普通)]
    [InlineData(BrockType.若干金币)]
    [InlineData(BrockType.星星)]
    [InlineData(BrockType.重压销毁)]
    [InlineData(BrockType.尖刀)]
    [InlineData(BrockType.掉落)]
    [InlineData(BrockType.踩上销毁)]
    public void Bricks(BrockType type)
    {
        Start();
        // These three types react to a hit from below; the others are landed on, crushed, touched
        // or made to fall.
        bool head = type == BrockType.普通 || type == BrockType.若干金币 || type == BrockType.星星;
        // Head bricks go at (-6, -1.6), above the player after Start; the rest go at (-3, -2.6),
        // where Put(-3, -1.5) lands the player on them.
        var g = Scene.Box("Brick", Level, head ? -6 : -3, head ? -1.6f : -2.6f);
        var b = g.AddComponent<Brock>();
        b.brockType = type;
        b.coin = Find("CoinEffect");
        b.finishSprite = new Sprite { name = "used" };
        // The falling type starts Kinematic; the test later expects its body to have become
        // Dynamic.
        if (type == BrockType.掉落) Scene.Body(g, RigidbodyType2D.Kinematic);
        if (type == BrockType.重压销毁) // the big cat meets the brick's trigger
        {
            // The extra trigger is 1.2 tall, taller than the box, so the cat spawned at y -0.9
            // above the brick reaches it.
            var top = g.AddComponent<BoxCollider2D>();
            top.size = new Vector2(1, 1.2f);
            top.isTrigger = true;
        }
        Host.Step();
        if (head) Jump(10);
        else if (type == BrockType.重压销毁) Object.Instantiate(Resources.Load<GameObject>("Enemys/BigCat"), new Vector3(-3, -0.9f), Quaternion.identity);
        else Put(-3, -1.5f);
        // A set, so each clone is counted once however many frames it stays alive.
        var coins = new HashSet<GameObject>();
        // Samples after every frame because coin clones are created and destroyed during the run,
        // and a single check at the end would miss them.
        void Run(int frames) { for (int i = 0; i < frames; i++) { Host.Step(); coins.UnionWith(All.Where(o => o.name == "CoinEffect(Clone)")); } }
        Run(30);
        switch (type)
        {
            case BrockType.普通:
            case BrockType.踩上销毁:
                Assert.Contains("brockBreak", AudioSource.played);
                // Unity's overloaded equality makes a destroyed component compare equal to null,
                // so this checks that the brick removed itself.
                Assert.True(b == null);
                Assert.NotNull(Find("SiolEffect(Clone)"));
                break;
            case BrockType.重压销毁:
                Assert.Contains("brockEffect", AudioSource.played);
                Assert.True(b == null);
                Assert.NotNull(Find("SiolEffect(Clone)"));
                break;
            case BrockType.若干金币:
                // 30 + 170 = 200 frames in all; by then exactly 35 distinct coin clones must have
                // existed and none may still be alive.
                Run(170);
                Assert.Equal(35, coins.Count);
                Assert.Null(Find("CoinEffect(Clone)"));
                Assert.Equal("used", g.GetComponent<SpriteRenderer>().sprite.name);
                break;
            case BrockType.星星:
                var star = Level.GetComponentInChildren<YellowStar>();
                Assert.True(star.enabled && star.collider2d.enabled);
                // The star must end above -1.1, higher than the brick's y of -1.6.
                Assert.True(star.transform.position.y > -1.1f);
                Assert.Contains("brockMush", AudioSource.played);
                Assert.Equal("used", g.GetComponent<SpriteRenderer>().sprite.name);
                break;
            case BrockType.尖刀:
                Assert.True(Player.isDead);
                Assert.True(g.transform.Find("Ci(Clone)").gameObject.activeSelf);
                break;
            case BrockType.掉落:
                // Within 30 frames the brick must switch from Kinematic to Dynamic and fall below
                // -3.5; it must then be destroyed within 230 more frames.
                Assert.Equal(RigidbodyType2D.Dynamic, g.GetComponent<Rigidbody2D>().bodyType);
                Assert.True(g.transform.position.y < -3.5f);
                Run(230);
                Assert.True(b == null);
                break;
        }
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void PurpleShellBreaksBrownBrick()
    {
        Start();
        // The default-type brick sits at (-3, -3.6); the shell starts 1.6 to its left on the shell
        // layer.
        var brick = Scene.Box("brown", Level, -3, -3.6f).AddComponent<Brock>();
        var shell = Scene.Box("BA", Level, -4.6f, -3.7f, 0.8f, 0.8f, layer: Scene.ShellLayer);
        shell.AddComponent<NormalCollider>().colliderType = NormalCollider.ColliderType.EnemyB检测;
        // The shell moves right toward the brick, and the hit must break the brick within 20
        // frames.
        Scene.Body(shell).velocity = new Vector2(8, 0);
        Host.Step(20);
        Assert.True(brick == null);
        Assert.Contains("brockBreak", AudioSource.played);
        Assert.NotNull(Find("SiolEffect(Clone)"));
        Assert.Empty(Host.errors);
    }

    /// <summary>
    /// Each row gives the block type, the clip it must play (null when none is checked), the name
    /// that must appear active (null when the block only moves) and the expected coin count.
    /// </summary>
    [Theory]
    [InlineData(AskType.金币, "brockCoin", "CoinEffect(Clone)", 1)]
    [InlineData(AskType.隐藏金币, "brockCoin", "CoinEffect(Clone)", 1)]
    [InlineData(AskType.隐藏金币踩上销毁, "brockCoin", "CoinEffect(Clone)", 1)]
    [InlineData(AskType.隐藏金币与触发器, "brockCoin", "CoinEffect(Clone)", 1)]
    [InlineData(AskType.隐藏毒蘑菇, null, "PurpleMush(Clone)", 0)]
    [InlineData(AskType.隐藏一个毒蘑菇, "brockMush", "PurpleMush(Clone)", 0)]
    [InlineData(AskType.红蘑菇, "brockMush", "RedMush(Clone)", 0)]
    [InlineData(AskType.敌人, "brockMush", "EnemyA(Clone)", 0)]
    [InlineData(AskType.敌人D, "brockMush", "EnemyD(Clone)", 0)]
    [InlineData(AskType.星星, "brockMush", "StarA(Clone)", 0)]
    [InlineData(AskType.花, "brockMush", "flower(Clone)", 0)]
    [InlineData(AskType.P图标, "brockMush", "P", 0)]
    [InlineData(AskType.上移, null, null, 0)]
    public void QuestionBlocks(AskType type, string clip, string spawned, int coins)
    {
        Start();
        var g = Scene.Box("Ask", Level, -6, -1.6f, trigger: type == AskType.上移); // a solid one would stop the head
        var ask = g.AddComponent<Level1Ask>();
        ask.Type = type;
        ask.coin = Find("CoinEffect");
        ask.finishSprite = new Sprite { name = "used" };
        // A hidden, disabled box at the block's spot serves as the target; it is named P, and the
        // P图标 row expects this name to appear among the active objects.
        var target = Scene.Box("P", Level, -6, -1.6f);
        target.GetComponent<Collider2D>().enabled = false;
        target.SetActive(false);
        ask.target = target;
        Host.Step();
        var seen = new HashSet<string>();
        float top = -3.6f;
        Host.Press(KeyCode.UpArrow);
        // Up is held for the first 10 of 40 frames; the loop keeps running after release so the
        // rise and fall complete.
        for (int i = 0; i < 40; i++)
        {
            if (i == 10) Host.Release(KeyCode.UpArrow);
            Host.Step();
            // Collects the names of every active object on every frame, so a spawn that disappears
            // again still counts.
            seen.UnionWith(All.Where(o => o.activeInHierarchy).Select(o => o.name));
            // Tracks the player's highest y; the moving block's expected final position is derived
            // from it.
            top = Mathf.Max(top, p.transform.position.y);
        }
        if (clip != null) Assert.Contains(clip, AudioSource.played);
        Assert.Equal(coins, GameController.Instance.Coin);
        var r = g.GetComponent<SpriteRenderer>();
        if (spawned != null)
        {
            Assert.Contains(spawned, seen);
            Assert.True(r.enabled);
            Assert.Equal("used", r.sprite.name);
            // Only non-coin spawns are checked for an enabled collider.
            if (coins == 0) Assert.True(Find(spawned).GetComponent<Collider2D>().enabled);
            if (type == AskType.隐藏金币与触发器) Assert.True(target.activeSelf);
        }
        else Assert.Equal(top + 1.06665f, g.transform.position.y, 1);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void RisingBlock()
    {
        Start();
        var g = Scene.Box("Rise", Level, -6, -1.6f, trigger: true); // a solid one would stop the head
        g.AddComponent<Level1Ask1>();
        Host.Step();
        float top = -3.6f;
        Host.Press(KeyCode.UpArrow);
        for (int i = 0; i < 40; i++) { Host.Step(); top = Mathf.Max(top, p.transform.position.y); }
        // The player must rise above -1, past the trigger block at -1.6, and the block must end
        // 1.06665 above that peak.
        Assert.True(top > -1);
        Assert.Equal(top + 1.06665f, g.transform.position.y, 1);
    }

    [Theory]
    [InlineData(MushroomType.紫色)]
    [InlineData(MushroomType.红色)]
    public void Mushrooms(MushroomType type)
    {
        Start();
        // Starts at (-4, -3.7) with XSpeed -2, so it moves toward lower x.
        var m = Scene.Mushroom("Mush", Level, type, -4, -3.7f);
        m.XSpeed = -2;
        Host.Step(50);
        // Touching the player destroys the mushroom; the purple type kills the player, and the red
        // type shows its line of text instead.
        Assert.True(m == null);
        if (type == MushroomType.紫色) Assert.True(Player.isDead);
        else Assert.Equal("好难吃。。。", p.palyerMng.textMesh.text);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void Star_BouncesTurnsAtWallAndExpires()
    {
        Start();
        // The wall at x 5 stands in the path of the star launched at x 2.
        Scene.Box("Wall", Level, 5, -3.1f, 1, 2);
        YellowStar Spawn(float x)
        {
            var s = Object.Instantiate(Resources.Load<GameObject>("Enemys/StarA"), new Vector3(x, -3.2f), Quaternion.identity).GetComponent<YellowStar>();
            s.YSpeed = 4;
            return s;
        }
        var star = Spawn(2);
        // A star at x 20 with XSpeed 0 is used only to measure how long a star lives.
        var still = Spawn(20);
        still.XSpeed = 0;
        float maxX = 0, maxY = -10;
        bool turned = false;
        string said = null;
        for (int i = 1; i <= 405; i++)
        {
            Host.Step();
            if (star != null)
            {
                maxX = Mathf.Max(maxX, star.transform.position.x);
                // Peak height is counted only after frame 30, so the launch from YSpeed 4 is
                // excluded; a peak above -3.2 after that shows the star bounced.
                if (i > 30) maxY = Mathf.Max(maxY, star.transform.position.y);
                // Becomes true once the star moves left with its sprite flipped, and stays true
                // afterwards.
                turned |= star.XSpeed < 0 && star.GetComponent<SpriteRenderer>().flipX;
            }
            else said ??= p.palyerMng.textMesh.text;
            // The still star must exist at frame 395 and be gone by frame 405, which bounds its
            // lifetime.
            if (i == 395) Assert.True(still != null);
        }
        Assert.True(maxX > 4 && turned && maxY > -3.2f);
        Assert.Equal("被刺戳死。。。", said);
        Assert.True(still == null);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData(NormalProp.PropType.花)]
    [InlineData(NormalProp.PropType.P图标)]
    [InlineData(NormalProp.PropType.生成若干星星的不明金币)]
    [InlineData(NormalProp.PropType.隐藏音乐砖块)]
    [InlineData(NormalProp.PropType.弹簧)]
    [InlineData(NormalProp.PropType.弹力地面)]
    public void Props(NormalProp.PropType type)
    {
        Start();
        // Relies on the enum's declared order: every type at or before 生成若干星星的不明金币 counts as a
        // trigger prop, placed at the player's start.
        bool trigger = type <= NormalProp.PropType.生成若干星星的不明金币, music = type == NormalProp.PropType.隐藏音乐砖块;
        // The music prop goes above the head at (-6, -1.6); the other solid props go at (-3, -2.6)
        // for landing.
        var g = trigger ? Scene.Box("Prop", Level, -6, -3.6f, trigger: true) : Scene.Box("Prop", Level, music ? -6 : -3, music ? -1.6f : -2.6f);
        var prop = g.AddComponent<NormalProp>();
        prop.propType = type;
        var hide = Scene.Box("Hide", Level, 5, 0);
        var show = Scene.Box("Show", Level, 6, 0);
        show.SetActive(false);
        (prop.PHideTargets, prop.PActiveTargets, prop.starAs, prop.target) = (new[] { hide }, new[] { show }, new[] { show }, hide.transform);
        Host.Step();
        if (music) Jump(10);
        else if (!trigger) Put(-3, -1.5f);
        float maxY = -10;
        for (int i = 0; i < 60; i++) { Host.Step(); maxY = Mathf.Max(maxY, p.transform.position.y); }
        switch (type)
        {
            case NormalProp.PropType.花:
                Assert.True(Player.isDead);
                Assert.Equal("啊！好烫啊！", p.palyerMng.textMesh.text);
                break;
            case NormalProp.PropType.P图标:
                Assert.True(!hide.activeSelf && show.activeSelf);
                break;
            case NormalProp.PropType.生成若干星星的不明金币:
                Assert.True(show.activeSelf);
                // The coin prop must have moved the hide box from y 0 down to -2.97.
                Assert.Equal(-2.97f, hide.transform.position.y, 2);
                break;
            case NormalProp.PropType.隐藏音乐砖块:
                Assert.True(g.GetComponent<SpriteRenderer>().enabled && FollowCamera.isLock);
                Assert.Equal(-6.48f, p.transform.position.x, 2);
                Assert.True(p.transform.position.y > 20);
                // The camera y must equal 28.3 minus GameController.deltaWordPosY, checked to two
                // decimals.
                Assert.Equal(28.3f - GameController.deltaWordPosY, GameController.Instance.mainCamera.position.y, 2);
                break;
            case NormalProp.PropType.弹簧:
                // The spring must launch the player above 2 and then kill them with their renderer
                // hidden.
                Assert.True(Player.isDead && !p.playerRenderer.enabled && maxY > 2);
                break;
            case NormalProp.PropType.弹力地面:
                Assert.True(maxY > -1 && !Player.isDead);
                break;
        }
        // Trigger props destroy themselves once used.
        if (trigger) Assert.True(prop == null);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData(RioBoard.BoardType.黄板断裂)]
    [InlineData(RioBoard.BoardType.黄板掉落)]
    [InlineData(RioBoard.BoardType.绿板向左施加速度)]
    public void Boards(RioBoard.BoardType type)
    {
        Start();
        // The board is 6 wide; only the breaking type is a trigger, so the player passes into it
        // rather than standing on it.
        var g = Scene.Box("Board", Level, -3, -2.6f, 6, 0.3f, trigger: type == RioBoard.BoardType.黄板断裂);
        var board = g.AddComponent<RioBoard>();
        board.boardType = type;
        board.greenXSpeed = -3;
        board.board1TargetSpeed = new Vector2(2, 3);
        var left = Scene.Box("L", Level, -3.8f, -2.6f, 0.4f, 0.3f);
        var right = Scene.Box("R", Level, -2.2f, -2.6f, 0.4f, 0.3f);
        // The two inactive pieces become the broken halves and receive board1TargetSpeed when the
        // board breaks.
        board.board1Targets = new[] { Scene.Body(left), Scene.Body(right) };
        left.SetActive(false);
        right.SetActive(false);
        if (type == RioBoard.BoardType.黄板掉落) Scene.Body(g, RigidbodyType2D.Dynamic);
        Host.Step();
        Put(-3, -1.5f);
        Host.Step(20);
        switch (type)
        {
            case RioBoard.BoardType.黄板断裂:
                Assert.True(board == null && left.activeSelf && right.activeSelf);
                // The halves start at -3.8 and -2.2 and must have moved apart, past -4 and -2.
                Assert.True(left.transform.position.x < -4 && right.transform.position.x > -2);
                Host.Step(240);
                Assert.True(left == null && right == null);
                break;
            case RioBoard.BoardType.黄板掉落:
                Assert.Equal(RigidbodyType2D.Dynamic, g.GetComponent<Rigidbody2D>().bodyType);
                Assert.True(g.transform.position.y < -2.8f);
                break;
            case RioBoard.BoardType.绿板向左施加速度:
                Assert.True(p.isOutForce);
                // The green board sets the player's x velocity to exactly greenXSpeed and flags an
                // outside force; after 80 more frames the flag must clear, with the player carried
                // past -6.4.
                Assert.Equal(-3, p.rigid.velocity.x);
                Host.Step(80);
                Assert.True(!p.isOutForce && p.transform.position.x < -6.4f);
                break;
        }
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void MovingGround()
    {
        Start();
        // Unity runs a component's Awake only when its object becomes active, so building the lift
        // under an inactive parent lets the wood fields be set before its scripts start.
        var parent = new GameObject("Woods");
        parent.SetActive(false);
        var ground = Scene.Box("SwitchGround", Level, -6, -2.3f, 2, 0.2f, layer: 14);
        ground.AddComponent<RioSwitchGround>();
        Physics2D.IgnoreLayerCollision(0, 14); // the project's layer matrix: layer 14 lets the player through
        var yellow = Scene.Box("YellowWood", Level, 5, 2);
        Scene.Body(yellow, RigidbodyType2D.Kinematic);
        yellow.AddComponent<RioYellowWood>().XSpeed = 2;
        var lift = Scene.Box("Lift", parent.transform, 7, -1);
        Scene.Body(lift, RigidbodyType2D.Kinematic);
        var wood = lift.AddComponent<PhysicsWood>();
        (wood.direction, wood.speed, wood.targetPosY) = (PhysicsWood.Direction.下, 2, -1.5f);
        parent.SetActive(true);
        Host.Step();
        float liftTop = -10;
        Host.Press(KeyCode.UpArrow);
        for (int i = 0; i < 75; i++)
        {
            if (i == 15) Host.Release(KeyCode.UpArrow);
            Host.Step();
            liftTop = Mathf.Max(liftTop, lift.transform.position.y);
        }
        // After the jump from below, the ground must be on the Default layer, with the player
        // standing on it at -1.7.
        Assert.Equal(LayerMask.NameToLayer("Default"), ground.layer);
        Assert.Equal(-1.7f, p.transform.position.y, 2);
        // The yellow wood moving at XSpeed 2 is expected at 5 + 2 × 1.52 = 8.04, checked to one
        // decimal.
        Assert.Equal(5 + 2 * 1.52f, yellow.transform.position.x, 1);
        // The speed sign has flipped, and the lift peaked above 1.4 and is heading back down below
        // 1.
        Assert.Equal(-2, wood.speed);
        Assert.True(liftTop > 1.4f && lift.transform.position.y < 1);
        Put(-6, -3.6f);
        Host.Step();
        // With the player back below it, the ground returns to layer 14.
        Assert.Equal(14, ground.layer);
    }

    [Fact]
    public void FinishFlag()
    {
        Start();
        // Level is re-read after this call, so the pole and castle are built under the next level.
        GameController.Instance.NextLevel();
        // 跑着跳向旗杆：在这个位置玩家停在离旗杆 0.01–0.02 处（Unity 的接触偏移内仍算碰到）
        var pole = Scene.Box("Pole", Level, 4.05f, -1.6f, 0.2f, 5);
        var castle = Scene.Box("Castle", Level, 6, -3.6f, 1, 1, trigger: true).GetComponent<Collider2D>();
        castle.enabled = false;
        var flag = pole.AddComponent<FinishPoint>();
        (flag.speedY, flag.speedX, flag.colliders, flag.finishCollider) = (2, 3, new[] { pole.GetComponent<Collider2D>() }, castle);
        Host.Press(KeyCode.RightArrow);
        // Runs right and holds up once x passes 2.5, stopping when the flag takes control away or
        // after 200 frames.
        for (int i = 0; i < 200 && p.isControl; i++) { if (p.transform.position.x > 2.5f) Host.Press(KeyCode.UpArrow); Host.Step(); }
        Host.Release(KeyCode.RightArrow);
        Host.Release(KeyCode.UpArrow);
        Assert.False(p.isControl);
        Assert.Equal(3.45f, p.transform.position.x, 2);
        Assert.InRange(p.transform.position.y, -3.4f, -1.5f);
        Assert.True(pole.GetComponent<Collider2D>().isTrigger && castle.enabled);
        Assert.Contains("finish", AudioSource.played);
        Host.Step(60);
        // After 60 frames the player has slid down to the ground at -3.6 with x unchanged.
        Assert.Equal(-3.6f, p.transform.position.y, 1);
        Assert.Equal(3.45f, p.transform.position.x, 2);
        // Then the player is moved right past x 14 until isFinish is set, within 300 frames.
        for (int i = 0; i < 300 && !Player.isFinish; i++) Host.Step();
        Assert.True(Player.isFinish);
        Assert.True(p.transform.position.x > 14);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void CameraFollowsThePlayer()
    {
        Start();
        var cam = GameController.Instance.mainCamera;
        var follow = cam.GetComponent<FollowCamera>();
        // Half the view width: 5 × 1920 / 1080 ≈ 8.889.
        float half = 5 * 1920 / 1080f;
        Assert.Equal(-4.5f, GameController.screenDownY);
        Assert.Equal(2 * half, GameController.screenSize.x, 3);
        Assert.Equal(19, GameController.screenSize.y, 3);
        // The side colliders sit at ±half around the camera's start x of 0, and the death collider
        // sits 3 below the screen bottom of -4.5.
        Assert.Equal(-half, follow.sideCollider.position.x, 3);
        Assert.Equal(half, follow.rightSideCollider.position.x, 3);
        Assert.Equal(-7.5f, follow.deathCollider.position.y, 3);
        void MoveTo(float x) { Put(x, -3.6f); Host.Step(); }
        MoveTo(1.5f);
        Assert.Equal(1.5f, cam.position.x, 3);
        MoveTo(-2);
        // The camera follows the player right but not back left.
        Assert.Equal(1.5f, cam.position.x, 3);
        FollowCamera.isLock = true;
        MoveTo(3);
        // While isLock is set, the camera ignores the player's move.
        Assert.Equal(1.5f, cam.position.x, 3);
        FollowCamera.isLock = false;
        MoveTo(3);
        Assert.Equal(3, cam.position.x, 3);
        // At camera x 3, the map slider reads 9/36 = 0.25.
        Assert.Equal(9 / 36f, FollowCamera.sliderMapPercent, 3);
        FollowCamera.limitXPos = 4;
        MoveTo(6);
        // The camera is clamped at limitXPos 4, the slider reads 1, and the left collider moves
        // with the camera to 4 - half.
        Assert.Equal(4, cam.position.x, 3);
        Assert.Equal(1, FollowCamera.sliderMapPercent, 3);
        Assert.Equal(4 - half, follow.sideCollider.position.x, 3);
        Assert.Equal(-4.5f, cam.position.y);
    }

    [Theory]
    [InlineData(BrockType.掉落)]
    [InlineData(BrockType.踩上销毁)]
    public void StandOnBricksIgnoreAHeadBumpFromBelow(BrockType type)
    {
        Start();
        var g = Scene.Box("Brick", Level, -6, -1.6f);
        g.AddComponent<Brock>().brockType = type;
        // Both types start Kinematic at head height, and a bump from below must change neither the
        // body type nor the y.
        var body = Scene.Body(g, RigidbodyType2D.Kinematic);
        Host.Step();
        Jump(10);
        Host.Step(20);
        Assert.True(g != null && body.bodyType == RigidbodyType2D.Kinematic);
        Assert.Equal(-1.6f, g.transform.position.y);
        Assert.DoesNotContain("brockBreak", AudioSource.played);
        Assert.Equal(-3.6f, p.transform.position.y, 2);
    }

    [Fact]
    public void QuestionBlockPaysOnce()
    {
        Start();
        // Uses the Ask block already in the built level, not one created here.
        var ask = Level.Find("Ask");
        Put(-1, -3.6f);
        Host.Step();
        Jump(10);
        Host.Step(30);
        Jump(10);
        Host.Step(30);
        // Two jumps into the block must pay exactly one coin and play the coin clip once.
        Assert.Equal(1, GameController.Instance.Coin);
        Assert.Equal(1, RioGamePanel.getCoinNum);
        Assert.Single(AudioSource.played, "brockCoin");
        Assert.Equal("askUsed", ask.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Theory]
    [InlineData(AskType.隐藏一个毒蘑菇)]
    [InlineData(AskType.隐藏金币)]
    [InlineData(AskType.隐藏金币与触发器)]
    public void HiddenBlockStaysHiddenWhenFallenThrough(AskType type)
    {
        Start();
        // Hidden blocks go at (-3, -2.6); a player dropped from y -1 must fall through to the
        // ground, and the block must stay a hidden trigger with no reward.
        var g = Scene.Box("Ask", Level, -3, -2.6f);
        var ask = g.AddComponent<Level1Ask>();
        ask.Type = type;
        Host.Step();
        Put(-3, -1);
        Host.Step(40);
        Assert.Equal(-3.6f, p.transform.position.y, 2);
        Assert.True(g.GetComponent<Collider2D>().isTrigger);
        Assert.False(g.GetComponent<SpriteRenderer>().enabled);
        Assert.Null(Find("PurpleMush(Clone)"));
        Assert.Equal(0, GameController.Instance.Coin);
        Assert.Equal(0, RioGamePanel.getCoinNum);
    }

    [Fact]
    public void BrownMushroomTurnsAtWallsNotAtThePlayer()
    {
        Start();
        // A wall at x -1.6 stands to the right of the mushroom, which starts at x -3.
        Scene.Box("Wall", Level, -1.6f, -3.6f, 0.4f, 1);
        var m = Scene.Mushroom("Mush", Level, MushroomType.棕色, -3, -3.7f);
        Host.Step(150);
        // After 150 frames the mushroom is moving left at -2 with a mirrored scale and is near x
        // -5.2; the player is still alive and no text is shown.
        Assert.Equal(-2, m.XSpeed);
        Assert.Equal(-1, m.transform.localScale.x);
        Assert.Equal(-5.2f, m.transform.position.x, 1);
        Assert.False(Player.isDead);
        Assert.Equal("", p.palyerMng.textMesh.text);
    }
}
