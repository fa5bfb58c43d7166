using System.Collections.Generic;
using UnityEngine;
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

    [Fact]
    public void Job01_RunWithKeyboard()
    {
        var p = Start();
        float x0 = p.transform.position.x;
        var frames = new HashSet<Sprite>();
        Host.Press(KeyCode.RightArrow);
        for (int i = 0; i < 40; i++) { Host.Step(); frames.Add(p.playerRenderer.sprite); }
        Assert.Equal(p.moveSpeedLimit, p.rigid.velocity.x);
        Assert.Equal(p.maxjumpSpeed, p.jumpSpeed);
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
}
