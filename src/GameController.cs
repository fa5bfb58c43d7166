/*
 * Holds the running level, the checkpoint and the coin count, and sets itself as the static
 * Instance in Awake, which also resets the level to 1 and builds a new EventDispatcher whose two
 * listeners forward a stepped-on enemy as EnemyDead and StepEnemy messages and call the UI manager
 * when the player comes into a conduit. Start saves the player's and camera's first positions
 * before loading the level prefab. RestartGame and NextLevel later swap that prefab and put the
 * player back at the checkpoint or the start.
 */
using UnityEngine;

/// <summary>
/// 游戏控制器（启动类）：关卡加载、检查点、重玩与下一关
/// </summary>
public class GameController : MonoBehaviour
{
    public static GameController Instance;
    public static int currentLevelId = 1; // 当前关卡
    public static float screenDownY; // 屏幕下边缘Y
    public static Vector2 screenSize; // 屏幕世界尺寸
    public static float deltaWordPosY;
    public static EventDispatcher EventDispatcher = new EventDispatcher();

    public Player player;
    public Transform mainCamera;
    [HideInInspector]
    public GameObject currentLevelObj; // 当前关卡
    [HideInInspector]
    public Transform conduit; // 玩家脚下的管道
    [HideInInspector]
    public Vector3 FirstInitPos; // 玩家初始位置
    [HideInInspector]
    public bool IsPopupWindow; // 死亡后是否弹出复活面板

    private Vector3 firstCameraPos; // 相机初始位置
    private bool isRecord; // 是否有检查点
    private Vector3 recordPos; // 检查点位置
    private Vector2 recordCameraPos; // 检查点相机位置

    private static readonly string[] tauntWords =
    {
        "就这？", "太菜了吧！", "哈哈哈，又死了", "再来一次也没用", "你是猫还是蜗牛？", "回家练练再来吧"
    };

    //金币
    public int Coin
    {
        // Read from PlayerPrefs on every get and saved on every set, so the count survives
        // restarts and is 0 when it was never set.
        get { return PlayerPrefs.GetInt("Coin", 0); }
        set { PlayerPrefs.SetInt("Coin", value); }
    }

    void Awake()
    {
        Instance = this;
        currentLevelId = 1;
        // Replacing the dispatcher drops any listener that was added to the old one before this
        // Awake.
        EventDispatcher = new EventDispatcher();
        EventDispatcher.AddEventListener("step enemy", StepEnemy);
        EventDispatcher.AddEventListener("come in conduit", data => CatRioUIManager.Instance.DisplayMaskNextLevel());
    }

    void Start()
    {
        FirstInitPos = player.transform.position;
        firstCameraPos = mainCamera.position;
        LoadLevel();
    }

    //踩到敌人
    private void StepEnemy(object data)
    {
        // data must be a Transform, and any other payload throws InvalidCastException here.
        GameObject enemy = ((Transform)data).gameObject;
        enemy.SendMessage("EnemyDead", SendMessageOptions.DontRequireReceiver);
        enemy.SendMessage("StepEnemy", SendMessageOptions.DontRequireReceiver);
    }

    private void LoadLevel()
    {
        currentLevelObj = Instantiate(Resources.Load<GameObject>("Levels/Level" + currentLevelId));
    }

    //记录检查点
    public void RecordInfo(Vector3 pos, Vector2 cameraPos, bool isPopup)
    {
        isRecord = true;
        recordPos = pos;
        recordCameraPos = cameraPos;
        IsPopupWindow = isPopup;
    }

    //重玩本关（遮罩盖住后调用）
    public void RestartGame()
    {
        // Unity destroys the old level at the end of the frame, after the new one has already been
        // instantiated.
        Destroy(currentLevelObj);
        LoadLevel();
        RevivePlayer();
    }

    //玩家回到检查点，没有检查点则回到起点
    public void RevivePlayer()
    {
        FollowCamera.isLock = false;
        if (isRecord)
        {
            player.InitPlayer(recordPos);
            mainCamera.position = new Vector3(recordCameraPos.x, recordCameraPos.y, mainCamera.position.z);
        }
        else
        {
            player.InitPlayer(FirstInitPos);
            mainCamera.position = firstCameraPos;
        }
    }

    //下一关（遮罩盖住后调用）
    public void NextLevel()
    {
        currentLevelId++;
        Destroy(currentLevelObj);
        LoadLevel();
        // Clearing the checkpoint makes a later RevivePlayer on the new level start from
        // FirstInitPos.
        isRecord = false;
        IsPopupWindow = false;
        FollowCamera.isLock = false;
        player.transform.position = FirstInitPos;
        mainCamera.position = firstCameraPos;
        player.InitNextLevelPlayer();
        // 到达终点时玩家被冻结（isFinish、simulated），新关卡恢复
        Player.isFinish = false;
        player.rigid.simulated = true;
    }

    //手机震动
    public void NativeShock(float seconds)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
        using (AndroidJavaObject vibrator = activity.Call<AndroidJavaObject>("getSystemService", "vibrator"))
        {
            // Android's vibrate takes milliseconds, so 0.25 seconds becomes 250, and the cast to
            // long cuts off fractions of a millisecond.
            vibrator.Call("vibrate", (long)(seconds * 1000));
        }
    }

    //嘲讽的话
    public string GetTauntWords()
    {
        // Random.Range with ints excludes the maximum, so indexes 0 to 5 cover all six phrases.
        return tauntWords[Random.Range(0, tauntWords.Length)];
    }
}
