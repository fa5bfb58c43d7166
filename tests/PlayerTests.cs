/*
 * Checks Player movement, jumping, death, respawn, checkpoints, pipes, level finish, skins and
 * on-screen buttons through the same Scene and Host harness. Start builds the scene for a chosen
 * RuntimePlatform, runs one frame, and returns the player. Android tests also stub the vibrator
 * through AndroidJavaObject.answers. The assembly-level attribute turns off xUnit's parallel test
 * runs, so tests that share singletons and recorders do not overlap. Those recorders are
 * Host.logs, AudioSource.played, AndroidJavaObject.calls and TJReYunAPI.reports.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerTests
{
    static Player Start(RuntimePlatform platform = RuntimePlatform.WindowsEditor)
    {
        Scene.Build(platform);
        Host.Step();
        return GameController.Instance.player;
    }

    /// <summary>
    /// Keeps the what field of event reports that start with fail, in report order. Tests use it to
    /// count deaths.
    /// </summary>
    static List<string> Fails() =>
        TJReYunAPI.reports.Where(r => r["kind"] == "event" && r["what"].StartsWith("fail")).Select(r => r["what"]).ToList();

    static Transform Level => GameController.Instance.currentLevelObj.transform;

    // 安卓设备：当前 Activity 和震动服务
    static void Vibrator()
    {
        // answers is keyed by class name plus member, in the same form the calls list records.
        AndroidJavaObject.answers["com.unity3d.player.UnityPlayer.currentActivity"] = new AndroidJavaObject("android.app.Activity");
        AndroidJavaObject.answers["android.app.Activity.getSystemService"] = new AndroidJavaObject("android.os.Vibrator");
    }

    /// <summary>
    /// Steps up to max frames, stopping early once done is true, and then asserts done. A timeout
    /// therefore fails the test instead of passing silently.
    /// </summary>
    static void StepUntil(System.Func<bool> done, int max = 300)
    {
        for (int i = 0; i < max && !done(); i++) Host.Step();
        Assert.True(done());
    }

    [Fact]
    public void RunWithKeyboard()
    {
        var p = Start();
        float x0 = p.transform.position.x;
        var frames = new HashSet<Sprite>();
        Host.Press(KeyCode.RightArrow);
        for (int i = 0; i < 40; i++) { Host.Step(); frames.Add(p.playerRenderer.sprite); }
        // Holding right for 40 frames reaches exactly moveSpeedLimit. While running on the ground,
        // jumpSpeed stays at maxjumpSpeed.
        Assert.Equal(p.moveSpeedLimit, p.rigid.velocity.x);
        Assert.Equal(p.maxjumpSpeed, p.jumpSpeed);
        // Both walking frames are cycled through while running.
        Assert.Contains(p.normal1Png, frames);
        Assert.Contains(p.normal2Png, frames);
        Host.Release(KeyCode.RightArrow);
        Host.Step(40);
        Assert.Equal(0, p.rigid.velocity.x);
        Assert.True(p.transform.position.x > x0 + 3);
        Host.Press(KeyCode.LeftArrow);
        Host.Step(5);
        Assert.True(p.playerRenderer.flipX);
    }

    [Fact]
    public void OnScreenButtons()
    {
        var p = Start(RuntimePlatform.Android);
        Vibrator();
        Host.Step(5);
        float ground = p.transform.position.y;
        // The on-screen jump button vibrates for 40 through the stubbed Android service before the
        // jump starts.
        p.JumpBtnDown();
        Assert.Contains("android.app.Activity.getSystemService(vibrator)", AndroidJavaObject.calls);
        Assert.Contains("android.os.Vibrator.vibrate(40)", AndroidJavaObject.calls);
        Host.Step(4);
        Assert.Equal(RioState.jump, p.rioState);
        Assert.True(p.transform.position.y > ground + 0.5f);
        p.JumpBtnUp();
        Host.Step(2);
        p.JumpBtnDown(); // 松开后再按：不再加速上升
        Host.Step(3);
        p.JumpBtnExit();
        // After releasing and pressing again in the air, vertical speed falls below jumpSpeed - 2,
        // so a second press does not push the player upward again.
        Assert.True(p.rigid.velocity.y < p.jumpSpeed - 2, p.rigid.velocity.y.ToString());
        Host.Step(40);
        Assert.Equal(RioState.move, p.rioState);
        AndroidJavaObject.calls.Clear();
        float x0 = p.transform.position.x;
        p.RightBtnEnter();
        Assert.Contains("android.os.Vibrator.vibrate(40)", AndroidJavaObject.calls);
        Host.Step(40);
        Assert.Equal(p.moveSpeedLimit, p.rigid.velocity.x);
        p.RightBtnExit();
        Host.Step(40);
        // After the right button exits, the player slows to a full stop, having covered more than
        // 3 units.
        Assert.Equal(0, p.rigid.velocity.x);
        Assert.True(p.transform.position.x > x0 + 3);
        p.LeftBtnDown();
        Host.Step(10);
        Assert.True(p.playerRenderer.flipX);
        Assert.True(p.rigid.velocity.x < 0);
        p.LeftBtnUp();
        // LeftBtnUp clears the static isLeftBtn flag at once, with no frame step needed.
        Assert.False(Player.isLeftBtn);
        Assert.Empty(Host.errors);
    }

    [Fact]
    public void Jump()
    {
        var p = Start();
        Host.Step(5);
        float ground = p.transform.position.y;
        // 按住 held 帧后松开，空中第 again 帧再按 5 帧（不能继续上升）
        float Peak(int held, int again = 99)
        {
            float top = ground;
            Host.Press(KeyCode.UpArrow);
            for (int i = 0; i < 80; i++)
            {
                if (i == held) Host.Release(KeyCode.UpArrow);
                if (i == again) Host.Press(KeyCode.UpArrow);
                if (i == again + 5) Host.Release(KeyCode.UpArrow);
                Host.Step();
                top = Mathf.Max(top, p.transform.position.y);
            }
            Host.Release(KeyCode.UpArrow);
            Host.Step();
            return top;
        }
        // Holding for 40 frames gives the full jump height, and the player lands back on the same
        // ground y.
        float high = Peak(40);
        Assert.True(p.isGround);
        Assert.Equal(RioState.move, p.rioState);
        Assert.Equal(ground, p.transform.position.y, 2);
        float low = Peak(3, 6);
        // Releasing at frame 3 and pressing again at frame 6 must still rise more than 0.5 but
        // stay under 60% of the full height.
        Assert.True(low > ground + 0.5f && low - ground < (high - ground) * 0.6f, $"{low} {high}");
        // 头顶撞到天花板：立即向下
        Scene.Box("Ceiling", null, -6, -1.9f, 3, 0.4f);
        Host.Press(KeyCode.UpArrow);
        StepUntil(() => p.jumpTimer == 0, 10);
        Assert.True(p.rigid.velocity.y < -5, p.rigid.velocity.y.ToString());
        Assert.True(p.transform.position.y < -2.5f);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void GoDownPipe(bool android)
    {
        var p = Start(android ? RuntimePlatform.Android : RuntimePlatform.WindowsEditor);
        Vibrator();
        bool dispatched = false;
        GameController.EventDispatcher.AddEventListener("come in conduit", d => dispatched = true);
        var pipe = Level.Find("Conduit");
        // This spot is on top of the Conduit. Standing there for 20 frames registers the pipe with
        // GameController and enables going down.
        p.transform.position = new Vector3(17, -1.5f);
        Host.Step(20);
        Assert.Same(pipe, GameController.Instance.conduit);
        Assert.True(p.isActiveDown);
        float y = p.transform.position.y;
        // Android uses the down button and desktop uses the down arrow; both paths must behave the
        // same.
        if (android) p.DownBtnClick(); else Host.Press(KeyCode.DownArrow);
        Host.Step(10);
        Assert.Contains("conduit", AudioSource.played);
        Assert.True(p.transform.position.y < y - 0.3f, $"{y} {p.transform.position}");
        // Within 30 frames the player has sunk, played conduit, been hidden, and dispatched come
        // in conduit.
        Host.Step(20);
        Assert.False(p.playerRenderer.enabled);
        Assert.True(dispatched);
        // About 30 frames later level 2 is loaded and the player is shown again at FirstInitPos x.
        Host.Step(30);
        Assert.Equal(2, GameController.currentLevelId);
        Assert.Equal("Level2(Clone)", GameController.Instance.currentLevelObj.name);
        Assert.True(p.playerRenderer.enabled);
        Assert.Equal(GameController.Instance.FirstInitPos.x, p.transform.position.x, 1);
    }

    [Fact]
    public void Die()
    {
        var p = Start();
        var enemy = Level.GetComponentInChildren<EnemyA>();
        // Running right from the start walks the player into the level's EnemyA.
        Host.Press(KeyCode.RightArrow);
        StepUntil(() => Player.isDead);
        Host.Release(KeyCode.RightArrow);
        Assert.Same(p.deathPng, p.playerRenderer.sprite);
        Assert.Contains("death", AudioSource.played);
        Assert.True(enemy.textMesh.gameObject.activeSelf);
        Assert.NotEmpty(enemy.textMesh.text);
        // The single failure report embeds the level id and the player's death x cut to an
        // integer, in the form fail-distance{1-x}. The doubled braces in the format string produce
        // literal braces.
        Assert.Equal(new[] { $"fail-distance{{1-{(int)p.transform.position.x}}}" }, Fails());
        float y = p.transform.position.y, top = y;
        for (int i = 0; i < 60; i++) { Host.Step(); top = Mathf.Max(top, p.transform.position.y); }
        // After death the player bounces up more than 1 unit.
        Assert.True(top > y + 1);
        Host.Step(67);
        Assert.True(CatRioUIManager.Instance.mask.activeSelf);
        // On this death only the mask appears, with no revive panel.
        Assert.False(CatRioUIManager.Instance.rioGamePanel.fuhuoPanel.activeSelf);
        StepUntil(() => !Player.isDead, 30);
        Assert.Equal(GameController.Instance.FirstInitPos.x, p.transform.position.x);
        Assert.Same(p.normal1Png, p.playerRenderer.sprite);
        // After the respawn the old enemy has been destroyed and a new EnemyA is under Level. The
        // failure list still holds one entry.
        Assert.True(enemy == null);
        Assert.NotNull(Level.GetComponentInChildren<EnemyA>());
        Assert.Single(Fails());
    }

    [Fact]
    public void CheckpointAndRestart()
    {
        var p = Start();
        p.transform.position = new Vector3(12, -3.6f);
        Host.Press(KeyCode.RightArrow);
        // Running right from x 12 reaches the checkpoint, which opens a popup within 60 frames.
        StepUntil(() => GameController.Instance.IsPopupWindow, 60);
        Host.Release(KeyCode.RightArrow);
        Host.Step(20);
        // Dropping the player to y -9 kills it by falling.
        p.transform.position = new Vector3(15, -9);
        Host.Step(130);
        Assert.True(Player.isDead);
        var game = CatRioUIManager.Instance.rioGamePanel;
        // After this death the revive panel shows instead of the mask.
        Assert.True(game.fuhuoPanel.activeSelf);
        Assert.False(CatRioUIManager.Instance.mask.activeSelf);
        // Giving up hides the panel and then respawns the player at the checkpoint.
        game.giveUpBtn.onClick.Invoke();
        Assert.False(game.fuhuoPanel.activeSelf);
        StepUntil(() => !Player.isDead, 30);
        // The checkpoint box spans y -4.1 to -2.1, so the player respawns at its top, y -2.1, with
        // the camera 0.5 above it at z -10.
        Assert.Equal(new Vector3(13, -2.1f, -0.001f), p.transform.position);
        Assert.Equal(new Vector3(13, -1.6f, -10), GameController.Instance.mainCamera.position);
        Host.Step(20); // 站在检查点上，仍然活着
        Assert.False(Player.isDead);
        Assert.True(p.isGround);
    }

    [Fact]
    public void Coins()
    {
        Start();
        Host.Press(KeyCode.RightArrow);
        Host.Step(30);
        // One coin taken sets the count in GameController, RioGamePanel and PlayerPrefs alike.
        // Transform.Find returns null once the coin object is gone.
        Assert.Equal(1, GameController.Instance.Coin);
        Assert.Equal(1, RioGamePanel.getCoinNum);
        Assert.Equal(1, PlayerPrefs.GetInt("Coin"));
        Assert.Null(Level.Find("Coin"));
    }

    [Fact]
    public void Finish()
    {
        var p = Start();
        // The player starts just left of the finish and runs into it.
        p.transform.position = new Vector3(22, -3.6f);
        Host.Press(KeyCode.RightArrow);
        StepUntil(() => Player.isFinish, 60);
        Assert.False(p.playerRenderer.enabled);
        Assert.False(p.rigid.simulated);
        Assert.Contains("恭喜过关", Host.logs);
        // While finished, the player stays hidden, is not simulated, and does not move even with
        // right held.
        var frozen = p.transform.position;
        Host.Step(10);
        Assert.Equal(frozen, p.transform.position);
        Host.Release(KeyCode.RightArrow);
        // Level 2 loads after the right key is released, and the player is restored at
        // FirstInitPos with control.
        StepUntil(() => GameController.currentLevelId == 2, 20);
        Assert.Equal("Level2(Clone)", GameController.Instance.currentLevelObj.name);
        Assert.False(Player.isFinish);
        Assert.True(p.playerRenderer.enabled && p.rigid.simulated && p.isControl);
        Assert.Equal(GameController.Instance.FirstInitPos, p.transform.position);
        Host.Press(KeyCode.RightArrow);
        Host.Step(10);
        Assert.True(p.transform.position.x > GameController.Instance.FirstInitPos.x);
    }

    [Fact]
    public void StompOnEnemyA()
    {
        var p = Start();
        var enemy = Level.GetComponentInChildren<EnemyA>();
        Host.Step(10);
        // The player is dropped 2.5 units above the enemy so it lands on the enemy's head.
        p.transform.position = enemy.transform.position + new Vector3(0, 2.5f);
        StepUntil(() => !enemy.colliders[0].enabled, 60);
        Assert.False(Player.isDead);
        Assert.True(p.rigid.velocity.y > 8);
        Assert.Contains("stepEnemyA", AudioSource.played);
        // A stomp knocks the enemy upward, bounces the player up faster than 8, and adds no
        // failure report.
        Assert.True(enemy.rigid.velocity.y > 0);
        Assert.Empty(Fails());
    }

    [Fact]
    public void StompOnEnemyF_StepsIt()
    {
        var p = Start();
        var root = new GameObject("Enemies");
        // The root is kept inactive so EnemyF's fields are set before its startup runs.
        root.SetActive(false);
        var g = Scene.Box("EnemyF", root.transform, -6, -1.5f, 0.9f, 0.7f, layer: Scene.EnemyLayer);
        Scene.Box("eh", g.transform, 0, 0.45f, 0.7f, 0.2f, layer: Scene.EnemyLayer);
        Scene.Body(g, RigidbodyType2D.Kinematic);
        var f = g.AddComponent<EnemyF>();
        (f.endSprite, f.endPos, f.time) = (new Sprite { name = "flat" }, g.transform.position, 1);
        root.SetActive(true);
        p.transform.position = new Vector3(-6, 0);
        StepUntil(() => Host.logs.Contains("执行踩到EnemyF方法"), 60);
        Assert.Equal("flat", g.GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal(RigidbodyType2D.Dynamic, g.GetComponent<Rigidbody2D>().bodyType);
        Assert.True(p.rigid.velocity.y > 8);
        Assert.Empty(Host.errors);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void Force_LaunchesPlayer(bool trigger)
    {
        var p = Start();
        // A box named force launches the player above y 2 whether its collider is a trigger or
        // solid.
        Scene.Box("force", null, -3, -3.8f, 1, 0.6f, trigger: trigger);
        p.transform.position = new Vector3(-3, -2);
        float top = -2;
        for (int i = 0; i < 40; i++) { Host.Step(); top = Mathf.Max(top, p.transform.position.y); }
        Assert.True(top > 2, top.ToString());
        Assert.False(Player.isDead);
    }

    [Fact]
    public void Skins()
    {
        var p = Start();
        var m = p.palyerMng;
        string[] keys = { "default", "cat", "pig", "dog", "hou", "laoshu" };
        // Keys Alpha1 to Alpha6 pick keys[0] to keys[5]. Going from 6 down to 1 ends on default,
        // which is where the button cycle below starts.
        for (int k = 5; k >= 0; k--)
        {
            Host.Press(KeyCode.Alpha1 + k);
            Host.Step();
            Host.Release(KeyCode.Alpha1 + k);
            Assert.Equal(keys[k] + "1", p.playerRenderer.sprite.name);
            Assert.Equal(keys[k] + "Death", p.deathPng.name);
        }
        var img = Scene.Child<Image>("SkinBtn", null);
        // Each button press moves to the next skin and writes its walking sprite into the button
        // image. The order runs through jinyw and wraps back to default.
        foreach (var skin in new[] { "cat", "pig", "dog", "hou", "laoshu", "jinyw", "default" })
        {
            m.ChangeSkinsByBtn(img);
            Assert.Equal(skin + "1", img.sprite.name);
            Assert.Equal(skin + "Jump", p.jumpPng.name);
        }
        // An unknown skin name returns null, logs 无此皮肤, and leaves the current skin in place.
        Assert.Null(m.ChangeSkins("tiger"));
        Assert.Contains("无此皮肤", Host.logs);
        Assert.Equal("default1", p.normal1Png.name);
    }

    [Theory, InlineData(RioState.jump, "catJump"), InlineData(RioState.death, "catDeath")]
    public void ChangeSkins_ShowsTheSpriteOfTheCurrentState(RioState state, string sprite)
    {
        var p = Start();
        p.SwitchState(state);
        // ChangeSkins returns 4 sprites and shows the new skin's sprite for the state already set,
        // such as jump or death.
        Assert.Equal(4, p.palyerMng.ChangeSkins("cat").Length);
        Assert.Equal(sprite, p.playerRenderer.sprite.name);
    }

    [Fact]
    public void PlayerSpeech()
    {
        var p = Start();
        var text = p.palyerMng.textMesh;
        p.palyerMng.DisplayTextMesh("好难吃。。。");
        Assert.True(text.gameObject.activeSelf);
        Assert.Equal("好难吃。。。", text.text);
        // The speech is still visible at frame 95 and is hidden with its text cleared by frame
        // 105.
        Host.Step(95);
        Assert.True(text.gameObject.activeSelf);
        Host.Step(10);
        Assert.False(text.gameObject.activeSelf);
        Assert.Equal("", text.text);
    }

    [Fact]
    public void HelpPause()
    {
        var p = Start();
        Host.Step(5);
        // While paused, holding right for 20 frames does not move the player at all.
        p.HelpPausePlayer();
        var pos = p.transform.position;
        Host.Press(KeyCode.RightArrow);
        Host.Step(20);
        Assert.Equal(pos, p.transform.position);
        p.HelpRevertPlayer();
        Host.Step(20);
        Assert.True(p.transform.position.x > pos.x + 0.5f);
        // After the player is reverted, it walks more than 0.5 units right at the same ground
        // height.
        Assert.Equal(pos.y, p.transform.position.y, 2);
    }

    [Fact]
    public void BigCat()
    {
        var p = Start(RuntimePlatform.Android); // 屏幕按钮移动大猫
        // The test moves to the next level first; the red mushroom is then sent left into the
        // player at x -4.5.
        GameController.Instance.NextLevel();
        Host.Step();
        Scene.Mushroom("RedMush", Level, MushroomType.红色, -4.5f, -3.7f).XSpeed = -2;
        StepUntil(() => Level.GetComponentInChildren<BigPlayer>() != null, 60);
        var big = Level.GetComponentInChildren<BigPlayer>();
        // Once BigPlayer exists, the small player is hidden and not simulated, and it stays near
        // FirstInitPos x while the big cat moves.
        Assert.False(p.playerRenderer.enabled);
        Assert.False(p.rigid.simulated);
        Host.Step(10);
        float x = big.transform.position.x;
        p.RightBtnDown();
        Host.Step(30);
        Assert.True(big.transform.position.x > x + 1);
        Assert.Equal(p.transform.position.x, GameController.Instance.FirstInitPos.x, 1);
        // Dropping the big cat to y -10 ends the game within one frame: it logs 游戏结束, destroys
        // BigPlayer, kills the player, and shows the mask.
        big.transform.position = new Vector3(x, -10);
        Host.Step();
        Assert.Contains("游戏结束", Host.logs);
        Assert.True(big == null);
        Assert.True(Player.isDead);
        Assert.True(CatRioUIManager.Instance.mask.activeSelf);
        StepUntil(() => !Player.isDead, 30);
        Assert.True(p.playerRenderer.enabled && p.rigid.simulated);
        // Only x and y are compared after respawn.
        Assert.Equal((Vector2)GameController.Instance.FirstInitPos, (Vector2)p.transform.position);
        Assert.Empty(Host.errors);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void DeathTriggerOrFall_DiesOnceAndRestartsWithMask(bool fall)
    {
        var p = Start();
        // fall puts the player at y -9; otherwise a Death-tagged trigger spike stands in the
        // player's path.
        if (fall) p.transform.position = new Vector3(-6, -9);
        else Scene.Box("Spike", null, -5, -3.6f, 0.5f, 1, "Death", trigger: true);
        Host.Press(KeyCode.RightArrow);
        StepUntil(() => Player.isDead, 30);
        Assert.Same(p.deathPng, p.playerRenderer.sprite);
        // Death disables every player collider, and after 130 frames there is still only one
        // failure report.
        Assert.All(p.colliders, c => Assert.False(c.enabled));
        Host.Step(130);
        Assert.Single(Fails());
        Assert.True(CatRioUIManager.Instance.mask.activeSelf);
    }

    [Fact]
    public void RestartGame_OnlyWhenDead()
    {
        var p = Start();
        var mask = CatRioUIManager.Instance.mask;
        // When the player is alive, RestartGame shows no mask.
        p.RestartGame();
        Host.Step();
        Assert.False(mask.activeSelf);
        p.PlayerDead();
        // After PlayerDead, RestartGame shows the mask at once. Once the player respawns, the
        // revive panel does not appear even 150 frames later.
        p.RestartGame();
        Assert.True(mask.activeSelf);
        StepUntil(() => !Player.isDead, 30);
        Host.Step(150);
        Assert.False(CatRioUIManager.Instance.rioGamePanel.fuhuoPanel.activeSelf);
        Assert.False(Player.isDead);
    }

    [Fact]
    public void CheckpointOutsideLevel1_IsUsedOnceWithoutRevivePanel()
    {
        var p = Start();
        GameController.Instance.NextLevel();
        // This Point-tagged box is on level 2; its top is at -3.1 + 1 = -2.1.
        var point = Scene.Box("Point", Level, -4, -3.1f, 0.5f, 2, "Point", trigger: true);
        Host.Press(KeyCode.RightArrow);
        Host.Step(30);
        Host.Release(KeyCode.RightArrow);
        // Outside level 1 the checkpoint is used up and destroyed without opening a popup.
        Assert.True(point == null);
        Assert.False(GameController.Instance.IsPopupWindow);
        p.transform.position = new Vector3(0, -9);
        Host.Step(127);
        // A falling death here shows only the mask, with no revive panel, and the player respawns
        // at the destroyed checkpoint's top, (-4, -2.1).
        Assert.False(CatRioUIManager.Instance.rioGamePanel.fuhuoPanel.activeSelf);
        Assert.True(CatRioUIManager.Instance.mask.activeSelf);
        StepUntil(() => !Player.isDead, 30);
        Assert.Equal(new Vector3(-4, -2.1f, -0.001f), p.transform.position);
    }

    [Fact]
    public void Pipe_DownAgainstItsSideStaysInLevel1()
    {
        var p = Start();
        // At x 15.6 the player is pushed against the side of the pipe rather than standing on top
        // of it.
        p.transform.position = new Vector3(15.6f, -3.6f);
        Host.Press(KeyCode.RightArrow);
        Host.Step(20);
        Host.Press(KeyCode.DownArrow);
        Host.Step(60);
        // Pressing down against the side does not enable going down, so no conduit sound plays and
        // the player stays on level 1.
        Assert.False(p.isActiveDown);
        Assert.DoesNotContain("conduit", AudioSource.played);
        Assert.Equal(1, GameController.currentLevelId);
    }

    [Fact]
    public void Pipe_LeavingItTurnsDownOff()
    {
        var p = Start();
        p.transform.position = new Vector3(17, -1.5f);
        Host.Step(20);
        Assert.True(p.isActiveDown);
        Host.Press(KeyCode.RightArrow);
        Host.Step(30);
        Host.Release(KeyCode.RightArrow);
        // Walking off the pipe turns off going down and clears GameController.conduit, so pressing
        // down afterwards does nothing.
        Assert.False(p.isActiveDown);
        Assert.Null(GameController.Instance.conduit);
        Host.Press(KeyCode.DownArrow);
        Host.Step(60);
        Assert.DoesNotContain("conduit", AudioSource.played);
        Assert.Equal(1, GameController.currentLevelId);
        Assert.True(p.playerRenderer.enabled);
    }
}
