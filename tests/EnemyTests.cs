/*
 * Checks enemy and trigger behaviour by building a scene, stepping frames with Host.Step,
 * simulating keys with Host.Press and Host.Release, and then asserting on positions, flags,
 * renderers, Host.logs, AudioSource.played and Host.errors. Start builds the scene, runs one frame
 * and adds an inactive Hold object under the first level. Most tests add components under Hold,
 * fill in their public fields, and only then activate Hold. Turtle and Pole build EnemyB and
 * EnemyPoint objects the same way so several tests can reuse them. Many asserts read shared static
 * state such as Player.isDead and Time.frameCount.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using TriggerType = EnemyTrigger.TriggerType;

public class EnemyTests
{
    /// <summary>
    /// The player is read through the GameController singleton on every access rather than cached,
    /// so it always matches the current scene.
    /// </summary>
    static Player P => GameController.Instance.player;

    // 开始场景跑一帧，返回第一关；hold 是未激活的父物体（接好字段后再激活）
    static Transform Start(out Transform hold)
    {
        // The level object is read only after one frame has run, so currentLevelObj is in place.
        Scene.Build();
        Host.Step();
        var level = GameController.Instance.currentLevelObj.transform;
        hold = new GameObject("Hold").transform;
        // With worldPositionStays false, Hold's children are placed in the level's local
        // coordinates.
        hold.SetParent(level, false);
        // Unity defers Awake and OnEnable on inactive objects, so components added under Hold
        // start only when the test activates Hold, with their fields already set.
        hold.gameObject.SetActive(false);
        return level;
    }

    /// <summary>
    /// Builds a Death-tagged shell enemy at ground height y -3.75 with a BA child that carries
    /// NormalCollider on shellLayer. Passing 0 or Scene.ShellLayer lets
    /// TurtleShell_KickedShellKills compare the two layers.
    /// </summary>
    static EnemyB Turtle(Transform parent, float x, int shellLayer)
    {
        var g = Scene.Box("EnemyB", parent, x, -3.75f, 0.9f, 0.7f, "Death", Scene.EnemyLayer);
        Scene.Box("BA", g.transform, 0, 0.3f, 0.7f, 0.3f, "Untagged", shellLayer).AddComponent<NormalCollider>();
        var b = g.AddComponent<EnemyB>();
        // The turtle starts walking left; Shell_SideKickSlidesSlowlyAwayFromPlayer expects this
        // same speed of -1 after a side kick.
        b.XSpeed = -1;
        b.rigid = Scene.Body(g);
        b.spriteRenderers = new[] { g.GetComponent<SpriteRenderer>() };
        b.colliders = new[] { g.GetComponent<Collider2D>() };
        b.textMesh = Scene.Text(g.transform);
        return b;
    }

    // 死亡旗杆：锋利的杆子（Death）顶上一个球
    static EnemyPoint Pole(Transform parent, float x)
    {
        var g = Scene.Box("EnemyPoint", parent, x, -3.1f, 0.3f, 2, "Death", Scene.EnemyLayer);
        Scene.Box("Ball", g.transform, 0, 1.25f, 0.5f, 0.5f, trigger: true).AddComponent<EnemyPointBall>();
        var pole = g.AddComponent<EnemyPoint>();
        pole.rigid = Scene.Body(g);
        // The pole starts moving right. DeathPole expects this to flip to -2 after it bounces off
        // a wall.
        pole.XSpeed = 2;
        pole.spriteRenderers = new[] { g.GetComponent<SpriteRenderer>() };
        pole.colliders = new[] { g.GetComponent<Collider2D>() };
        pole.textMesh = Scene.Text(g.transform);
        return pole;
    }

    /// <summary>
    /// Holds the key for up to 200 frames or until done is true, then releases it. The cap keeps a
    /// broken case from looping forever; callers assert the outcome afterwards.
    /// </summary>
    static void WalkUntil(KeyCode key, System.Func<bool> done)
    {
        Host.Press(key);
        for (int i = 0; i < 200 && !done(); i++) Host.Step();
        Host.Release(key);
    }

    [Fact]
    public void EnemyA_TurnsAtWallKillsAndDies()
    {
        var level = Start(out _);
        var enemy = level.GetComponentInChildren<EnemyA>();
        // The wall spans x 7 to 8. The enemy walks left into its right face, turns, and then walks
        // right into the player placed at 11.5.
        Scene.Box("Wall", level, 7.5f, -3.1f, 1, 2);
        P.transform.position = new Vector3(11.5f, -3.6f);
        Host.Step(20);
        Assert.True(enemy.transform.position.x < 8.9f);
        Host.Step(30);
        // After turning at the wall, the speed is +1 and the sprite is flipped.
        Assert.Equal(1, enemy.XSpeed);
        Assert.True(enemy.spriteRenderers[0].flipX);
        while (!Player.isDead && Time.frameCount < 400) Host.Step();
        Assert.True(Player.isDead);
        Assert.True(enemy.textMesh.gameObject.activeSelf);
        Assert.NotEqual("", enemy.textMesh.text);
        // The enemy's speech stays up for about 100 frames after the kill.
        Host.Step(101);
        Assert.False(enemy.textMesh.gameObject.activeSelf);
        // EnemyDead is invoked by name through SendMessage. It disables the second collider and
        // destroys the enemy within 60 frames.
        enemy.SendMessage("EnemyDead");
        Assert.False(enemy.colliders[1].enabled);
        Host.Step(60);
        // Unity's overloaded == makes a destroyed component compare equal to null.
        Assert.True(enemy == null);
        Assert.Empty(Host.errors);
    }

    // 站在第 11 层（Ground）上、没碰到别的东西的敌人也会走
    [Fact]
    public void EnemyA_WalksOnTheGroundLayer()
    {
        Start(out var hold);
        // The floor's top is at -2 + 0.25 = -1.75, just under the enemy at -1.4.
        Scene.Box("Floor", hold, -2, -2, 4, 0.5f, "Ground", Scene.EnemyLayer);
        var e = Scene.EnemyA("EnemyA", hold, -2, -1.4f);
        hold.gameObject.SetActive(true);
        Host.Step(30);
        // Moving from x -2 to below -2.3 in 30 frames shows the enemy walks left on this floor.
        Assert.True(e.transform.position.x < -2.3f);
    }

    [Fact]
    public void EnemyCat_JumpsLandsAndWalks()
    {
        Start(out var hold);
        var g = Scene.Box("EnemyCat", hold, 5, -5.1f, 0.9f, 0.9f, "Death", Scene.EnemyLayer);
        var cat = g.AddComponent<EnemyCat>();
        cat.rigid = Scene.Body(g);
        cat.spriteRenderers = new[] { g.GetComponent<SpriteRenderer>() };
        cat.colliders = new[] { g.GetComponent<Collider2D>() };
        cat.textMesh = Scene.Text(g.transform);
        (cat.jumpSpeed, cat.XSpeed) = (12, -1);
        hold.gameObject.SetActive(true);
        // The cat's collider is a trigger while it is in the air and stops being one once it
        // lands.
        Assert.True(cat.colliders[0].isTrigger);
        Host.Step(20);
        Assert.True(g.transform.position.y > -4.1f);
        Host.Step(140);
        Assert.False(cat.colliders[0].isTrigger);
        // The cat lands at y -3.65 after the jump, then walks left past x 2 without flipping its
        // sprite.
        Assert.Equal(-3.65f, g.transform.position.y, 2);
        Assert.True(g.transform.position.x < 2);
        Assert.False(cat.spriteRenderers[0].flipX);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData(EnemyCloud.CloudType.普通)]
    [InlineData(EnemyCloud.CloudType.隐藏的云)]
    public void Cloud_LaughsAndKillsThePlayer(EnemyCloud.CloudType type)
    {
        Start(out var hold);
        // The player runs right into this trigger cloud at x -4.5.
        var g = Scene.Box("Cloud", hold, -4.5f, -3.6f, 1, 1, trigger: true);
        var text = Scene.Child<TextMesh>("Text", g.transform);
        var cloud = g.AddComponent<EnemyCloud>();
        cloud.cloudType = type;
        cloud.laughSprite = new Sprite { name = "laugh" };
        hold.gameObject.SetActive(true);
        Host.Step();
        var r = g.GetComponent<SpriteRenderer>();
        // Only the 普通 type is visible from the start; the 隐藏的云 type shows its renderer only once
        // it laughs.
        Assert.Equal(type == EnemyCloud.CloudType.普通, r.enabled);
        Host.Press(KeyCode.RightArrow);
        Host.Step(40);
        Assert.True(Player.isDead);
        Assert.True(r.enabled);
        Assert.Same(cloud.laughSprite, r.sprite);
        Assert.NotEqual("", text.text);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void EnemyD_JumpDetector()
    {
        var level = Start(out _);
        // EnemyD comes from its Resources prefab rather than being assembled by hand.
        var d = Object.Instantiate(Resources.Load<GameObject>("Enemys/EnemyD"), new Vector3(5, -3.65f), Quaternion.identity, level).GetComponent<EnemyD>();
        Host.Step(5);
        Assert.True(d.isGround);
        float y0 = d.transform.position.y;
        // Pressing right makes the detector jump more than 5 units above its starting height and
        // drift left.
        Host.Press(KeyCode.RightArrow);
        float top = y0;
        for (int i = 0; i < 100; i++) { Host.Step(); top = Mathf.Max(top, d.transform.position.y); }
        Assert.True(top > y0 + 5);
        Assert.True(d.transform.position.x < 5);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void EnemyE_MovesToItsEndAndKills()
    {
        Start(out var hold);
        var g = Scene.Box("EnemyE", hold, 4, -3.6f, 0.8f, 0.8f, trigger: true);
        var e = g.AddComponent<EnemyE>();
        // The path runs from x 4 to -10, so it covers 14 units in time 2.
        e.endPos = new Vector3(-10, -3.6f);
        e.time = 2;
        e.textMesh = Scene.Text(g.transform);
        hold.gameObject.SetActive(true);
        Host.Step(30);
        // At x -0.2 the enemy has covered 4.2 of the 14 units, which is 30% of the path. That
        // equals 0.6 of the 2 seconds over 30 steps.
        Assert.Equal(-0.2f, g.transform.position.x, 1);
        Assert.False(Player.isDead);
        Host.Step(40);
        Assert.True(Player.isDead);
        Assert.Equal("任务完成！", e.textMesh.text);
        Assert.True(e.textMesh.gameObject.activeSelf);
        // The enemy removes itself about 35 frames after the kill.
        Host.Step(35);
        Assert.True(e == null);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void EnemyF_BobsThenFallsWhenStomped()
    {
        Start(out var hold);
        var g = Scene.Box("EnemyF", hold, -6, -1.5f, 0.9f, 0.7f, "Death", Scene.EnemyLayer);
        Scene.Box("eh", g.transform, 0, 0.45f, 0.7f, 0.2f, "Untagged", Scene.EnemyLayer);
        var rb = Scene.Body(g, RigidbodyType2D.Kinematic);
        var f = g.AddComponent<EnemyF>();
        f.endSprite = new Sprite { name = "fEnd" };
        // The enemy bobs between its start y of -1.5 and endPos y of -1 over time 0.5.
        f.endPos = new Vector3(0, -1);
        f.time = 0.5f;
        hold.gameObject.SetActive(true);
        // lo starts above every sample and hi below every sample, so the first frame overwrites
        // both.
        float lo = 0, hi = -9;
        for (int i = 0; i < 60; i++) { Host.Step(); lo = Mathf.Min(lo, g.transform.position.y); hi = Mathf.Max(hi, g.transform.position.y); }
        Assert.Equal(-1.5f, lo, 1);
        Assert.Equal(-1f, hi, 1);
        // Dropping the player from y 1 lands it on the eh head box and counts as a stomp, not a
        // death.
        P.transform.position = new Vector3(-6, 1);
        Host.Step(30);
        Assert.Contains("执行踩到EnemyF方法", Host.logs);
        Assert.False(Player.isDead);
        Assert.Same(f.endSprite, g.GetComponent<SpriteRenderer>().sprite);
        // Switching the body to Dynamic makes the flattened enemy fall below y -3 under gravity.
        Assert.Equal(RigidbodyType2D.Dynamic, rb.bodyType);
        Host.Step(60);
        Assert.True(g.transform.position.y < -3);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void DeathPole()
    {
        Start(out var hold);
        var pole = Pole(hold, -3);
        // The wall's left face at x 0 turns the pole back toward the player.
        Scene.Box("Wall", hold, 0.5f, -3.1f, 1, 2);
        hold.gameObject.SetActive(true);
        // The player drops onto the ball at the pole's top. The loop waits for the first upward
        // velocity, which the ball sets to 10, and that starts the pole moving.
        P.transform.position = new Vector3(-3, 0);
        while (P.rigid.velocity.y <= 0 && Time.frameCount < 60) Host.Step();
        Assert.Equal(10, P.rigid.velocity.y, 0);
        Assert.Same(P.jumpPng, P.playerRenderer.sprite);
        Assert.True(pole.isMove);
        Host.Step(40);
        Assert.True(pole.transform.position.x > -2);
        Assert.False(Player.isDead);
        while (!Player.isDead && Time.frameCount < 300) Host.Step();
        Assert.True(Player.isDead);
        // By the time the player dies, the pole has turned at the wall and is moving left at -2.
        Assert.Equal(-2, pole.XSpeed);
        Assert.Equal("我可是非常锋利的！", pole.textMesh.text);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData(EnemyRobot.RobotType.普通)]
    [InlineData(EnemyRobot.RobotType.扔旗杆)]
    public void Robot_GrabsAndThrowsThePlayerOnce(EnemyRobot.RobotType type)
    {
        Start(out var hold);
        var g = Scene.Box("Robot", hold, 4, -3.5f, 1, 1.2f, "Untagged", Scene.EnemyLayer);
        Scene.Body(g);
        var robot = g.AddComponent<EnemyRobot>();
        robot.robotType = type;
        robot.XSpeed = -1;
        robot.robotSprites = new[] { new Sprite { name = "robot0" }, new Sprite { name = "robot1" } };
        robot.playerSpeed = new Vector2(8, 12);
        // The flag sits far right at x 20. Only the 扔旗杆 type moves it.
        var flag = Scene.Box("Flag", hold, 20, -2.6f, 0.3f, 3);
        var flagRb = Scene.Body(flag, RigidbodyType2D.Kinematic);
        flag.AddComponent<FinishPoint>().colliders = new[] { flag.GetComponent<Collider2D>() };
        robot.flag = flag.transform;
        robot.flagPos = new Vector3(3, 0);
        robot.flagSpeed = new Vector2(5, 8);
        hold.gameObject.SetActive(true);
        // Within 80 frames the 扔旗杆 robot has thrown the flag: the flag's body is Dynamic and its
        // collider is off. The other type leaves the flag exactly where it was.
        Host.Step(80);
        if (type == EnemyRobot.RobotType.扔旗杆)
        {
            Assert.Equal(RigidbodyType2D.Dynamic, flagRb.bodyType);
            Assert.False(flag.GetComponent<Collider2D>().enabled);
        }
        else Assert.Equal(new Vector3(20, -2.6f), flag.transform.position);
        Host.Press(KeyCode.RightArrow);
        var sr = g.GetComponent<SpriteRenderer>();
        while (P.isControl && Time.frameCount < 300) Host.Step();
        Assert.True(Player.isFinish);
        Assert.Same(robot.robotSprites[1], sr.sprite);
        // About 26 frames later the robot throws the player right with an x speed above 7, near
        // playerSpeed.x 8, and shows its first sprite again.
        Host.Step(26);
        Assert.True(P.isRobotThrow);
        Assert.Same(robot.robotSprites[0], sr.sprite);
        Assert.True(P.rigid.velocity.x > 7);
        Host.Step(100);
        Assert.Single(Host.logs, l => l.StartsWith("机器人：")); // 抓住一次，落回机器人身上不再重抓
        Assert.True(P.isControl);
        Assert.False(P.isRobotThrow);
        // Only the throwing type ends up with the flag destroyed.
        Assert.Equal(type == EnemyRobot.RobotType.扔旗杆, flag == null);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(Scene.ShellLayer)]
    public void TurtleShell_KickedShellKills(int shellLayer)
    {
        Start(out var hold);
        var b = Turtle(hold, -5.3f, shellLayer);
        var enemy = Scene.EnemyA("EnemyA", hold, 3, -3.7f, 0);
        var brick = Scene.Box("brownBrock", hold, 6, -3.6f).AddComponent<Brock>();
        hold.gameObject.SetActive(true);
        // The player is dropped from y -1 just left of the turtle's centre, so it lands on the
        // shell.
        P.transform.position = new Vector3(-5.8f, -1);
        Host.Step(17);
        // The stomp disables the body collider, stops the shell, and bounces the player up faster
        // than 9.
        Assert.False(b.colliders[0].enabled);
        Assert.Equal(0, b.rigid.velocity.x);
        Assert.True(P.rigid.velocity.y > 9);
        Host.Step(36);
        // By frame 53 the shell is sliding at XSpeed 12.
        Assert.Equal(12, b.XSpeed);
        Host.Step(60);
        // Only when BA is on Scene.ShellLayer does the sliding shell kill the EnemyA at x 3, break
        // the brick at x 6, and play enemyBkillEnemy. On layer 0 all three stay false.
        Assert.Equal(shellLayer == Scene.ShellLayer, !enemy.colliders[0].enabled);
        Assert.Equal(shellLayer == Scene.ShellLayer, brick == null);
        Assert.Equal(shellLayer == Scene.ShellLayer, AudioSource.played.Contains("enemyBkillEnemy"));
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData(TriggerType.怪物掉落)]
    [InlineData(TriggerType.乌龟)]
    [InlineData(TriggerType.掉落敌人)]
    [InlineData(TriggerType.敌人)]
    [InlineData(TriggerType.黄色木板)]
    [InlineData(TriggerType.触发敌人)]
    [InlineData(TriggerType.触发死亡旗杆)]
    [InlineData(TriggerType.触发若干敌人)]
    [InlineData(TriggerType.EnemyC反向触发)]
    public void Triggers(TriggerType type)
    {
        var level = Start(out var hold);
        // The player crosses this trigger at x -4 while walking right from the start.
        var t = Scene.Box("Trigger", hold, -4, -3.1f, 0.5f, 2, trigger: true).AddComponent<EnemyTrigger>();
        var a = Scene.EnemyA("EnemyA", hold, 8, 0);
        var box = Scene.Box("Wood", hold, 5, 0).transform;
        t.triggerType = type;
        // Each type needs its own target: the turtle and pole types get freshly built enemies, the
        // falling and plank types get the Wood box, and the rest get the EnemyA a.
        t.target = type switch
        {
            TriggerType.乌龟 => Turtle(hold, 5, Scene.EnemyLayer).transform,
            TriggerType.触发死亡旗杆 => Pole(hold, 5).transform,
            TriggerType.怪物掉落 or TriggerType.黄色木板 => box,
            _ => a.transform
        };
        t.targets = new[] { a.transform };
        t.downEnemyAs = new[] { a };
        (t.endPosY, t.endPosX, t.time, t.enemyAPos) = (-3, 0, 1, new Vector3(8, -3.7f));
        // Each predicate checks for one type's visible effect. The default check, a becoming
        // active, covers the remaining types. That also means the trigger must have hidden a
        // within the first 5 frames, because fired must be false then.
        System.Func<bool> fired = type switch
        {
            TriggerType.怪物掉落 => () => box.position.y < 0,
            TriggerType.乌龟 => () => t.target.GetComponent<EnemyB>().enabled,
            TriggerType.掉落敌人 => () => a.enabled && a.rigid.bodyType == RigidbodyType2D.Dynamic,
            TriggerType.敌人 => () => level.GetComponentsInChildren<EnemyA>().Any(e => e.name == "EnemyA(Clone)" && e.XSpeed < 0),
            TriggerType.黄色木板 => () => box.GetComponent<SpriteRenderer>().enabled && box.position.x < 5,
            TriggerType.触发死亡旗杆 => () => t.target.GetComponent<EnemyPoint>() is { enabled: true, isMove: true, XSpeed: < 0 },
            _ => () => a.gameObject.activeSelf
        };
        hold.gameObject.SetActive(true);
        Host.Step(5);
        Assert.False(fired());
        WalkUntil(KeyCode.RightArrow, () => P.transform.position.x > -3);
        // EnemyC反向触发 must not fire while the player walks right through the trigger. It fires only
        // when the player walks back left past x -5 and leaves by the left side.
        if (type == TriggerType.EnemyC反向触发)
        {
            Assert.False(fired());
            WalkUntil(KeyCode.LeftArrow, () => P.transform.position.x < -5);
        }
        Host.Step(5);
        Assert.True(fired());
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void EnemyCatTrigger_ReleasesOneCatAtATime()
    {
        Start(out var hold);
        var t = Scene.Box("Trigger", hold, -4, -3.1f, 0.5f, 2, trigger: true).AddComponent<EnemyTrigger>();
        var cat = Scene.EnemyA("Cat", hold, 5, -3.7f);
        (t.triggerType, t.target, t.triggerTimes) = (TriggerType.触发敌方猫, cat.transform, 2);
        hold.gameObject.SetActive(true);
        // The trigger holds an inactive EnemyA copy as a child, and passing true makes
        // GetComponentInChildren find it.
        var copy = t.GetComponentInChildren<EnemyA>(true).gameObject;
        // Each call moves the player into the trigger and back out, so every call counts as one
        // entry.
        void Enter()
        {
            P.transform.position = new Vector3(-4, -3.6f);
            Host.Step(2);
            P.transform.position = new Vector3(-6, -3.6f);
            Host.Step(2);
        }
        Assert.False(cat.gameObject.activeSelf);
        Enter();
        Assert.True(cat.gameObject.activeSelf);
        // While the first cat is still alive, a second entry does not release the copy.
        Enter();
        Assert.False(copy.activeSelf);
        // The copy is released only after the first cat has been destroyed.
        Object.Destroy(cat.gameObject);
        Host.Step();
        Enter();
        Assert.True(copy.activeSelf);
        Assert.DoesNotContain("触发次数已到", Host.logs);
        // The fourth entry goes past triggerTimes and only logs that the limit is reached.
        Enter();
        Assert.Contains("触发次数已到", Host.logs);
        Assert.Empty(Host.errors);
    }

    [Theory]
    [InlineData(1)]
    [InlineData(2)]
    public void EnemyA_GrowsOnRedMushroomOnlyAfterLevel1(int levelId)
    {
        var level = Start(out var hold);
        // The level id is overwritten after the scene is built, so the mushroom check reads this
        // value.
        GameController.currentLevelId = levelId;
        var enemy = level.GetComponentInChildren<EnemyA>();
        Scene.Mushroom("RedMush", hold, MushroomType.红色, 7, -3.7f);
        hold.gameObject.SetActive(true);
        Host.Step(40);
        // On any level except 1, eating the red mushroom replaces the enemy with an EnemyABig
        // clone and destroys the original. On level 1 neither happens.
        Assert.Equal(levelId != 1, level.GetComponentsInChildren<EnemyA>().Any(e => e.name == "EnemyABig(Clone)"));
        Assert.Equal(levelId == 1, enemy != null);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void Shell_SideKickSlidesSlowlyAwayFromPlayer()
    {
        Start(out var hold);
        var b = Turtle(hold, -5.3f, Scene.EnemyLayer);
        hold.gameObject.SetActive(true);
        P.transform.position = new Vector3(-5.8f, -1);
        Host.Step(17);
        Assert.False(b.colliders[0].enabled);
        // The player walks right, past x -4, away from the stomped shell, which stays still.
        WalkUntil(KeyCode.RightArrow, () => P.transform.position.x > -4);
        Host.Step(40);
        Assert.Equal(0, b.rigid.velocity.x);
        // The player walks back left into the shell until it starts moving. It slides left at -1,
        // away from the player approaching from the right, and does not kill the player.
        WalkUntil(KeyCode.LeftArrow, () => b.rigid.velocity.x != 0);
        Assert.Equal(-1, b.XSpeed);
        Assert.False(Player.isDead);
        Assert.Empty(Host.errors);
    }
}
