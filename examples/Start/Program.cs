// 示例：像 Unity 播放开始场景一样，搭好场景后按参数按键、逐帧运行，最后打印一行结果
// 用法：dotnet run --project examples/Start -- [--android] right:60 right+up:15 none:30 down:5
using System;
using System.Linq;
using UnityEngine;

var android = args.Contains("--android");
// Every argument not starting with "--" is a step written as keys:frames, with the keys joined by
// "+".
var steps = args.Where(a => !a.StartsWith("--")).ToArray();
if (steps.Length == 0)
    steps = "right:56 right+up:10 right:20 none:80 up:8 none:60 right:60 right+up:20 right:120 none:80".Split(' ');

Scene.Build(android ? RuntimePlatform.Android : RuntimePlatform.WindowsEditor);
Host.Step();
var player = GameController.Instance.player;
var keys = new[] { ("right", KeyCode.RightArrow), ("left", KeyCode.LeftArrow), ("up", KeyCode.UpArrow), ("down", KeyCode.DownArrow) };

foreach (var step in steps)
{
    var parts = step.Split(':');
    // "right+up:15" holds RightArrow and UpArrow for 15 frames. A name that matches none of the
    // four keys, such as "none", releases all of them.
    var held = parts[0].Split('+');
    foreach (var (name, key) in keys)
    {
        // On Android the same step drives the on-screen button methods instead of key presses.
        bool on = held.Contains(name);
        if (android) PressOnScreenButton(name, on);
        else if (on) Host.Press(key);
        else Host.Release(key);
    }
    // Without ":n" the step lasts one frame, and a count that is not a number makes int.Parse
    // throw.
    Host.Step(parts.Length > 1 ? int.Parse(parts[1]) : 1);
}

Console.WriteLine($"level {GameController.currentLevelId}, coins {GameController.Instance.Coin}, " +
    $"player {player.transform.position}, {(Player.isDead ? "dead" : Player.isFinish ? "finished" : "playing")}");

// 安卓：屏幕按钮（EventTrigger 调用 Player 的按钮方法）
void PressOnScreenButton(string name, bool on)
{
    switch (name)
    {
        case "right": if (on) player.RightBtnDown(); else player.RightBtnUp(); break;
        case "left": if (on) player.LeftBtnDown(); else player.LeftBtnUp(); break;
        case "up": if (on) player.JumpBtnDown(); else player.JumpBtnUp(); break;
        // Down only clicks on press and has no release call, so it fires once for each step that
        // holds it.
        case "down": if (on) player.DownBtnClick(); break;
    }
}
