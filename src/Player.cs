/*
 * Drives a 2D platformer character through a Rigidbody2D. Each FixedUpdate reads the arrow keys
 * (Windows editor) or the on-screen button flags (Android), turns them into an accelerating
 * horizontal speed and a held-to-extend jump, and writes the result into the body's velocity.
 * Update clears isGround and, while isCheckGround is set, refills it with a short downward shape
 * cast that also refills the jump timer. Collision and trigger callbacks handle death tags, enemy
 * stomps, launch objects, checkpoints, coins and the finish, and pass the results to
 * GameController and the audio and UI singletons. The static isDead flag stops Update and
 * FixedUpdate, and isFinish blocks a second finish; InitPlayer clears both, while
 * InitNextLevelPlayer clears only isDead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Needs a PlayerManager on the same GameObject, because Awake fetches it and InitPlayer calls its
/// Init.
/// </summary>
public class Player : MonoBehaviour
{
    /// <summary>
    /// SwitchState cycles among these four sprites and compares them by reference.
    /// PlayerManager.ChangeSkins overwrites them, so the walk-frame toggle follows whichever skin
    /// is current.
    /// </summary>
    public Sprite normal1Png;
    public Sprite normal2Png;
    public Sprite jumpPng;
    public Sprite deathPng;
    [HideInInspector]
    public PlayerManager palyerMng;
    public SpriteRenderer playerRenderer;
    public Rigidbody2D rigid;
    public RioState rioState;
    /// <summary>
    /// Horizontal distance after which FixedUpdate calls SwitchState again with the current state.
    /// In the move state that toggles between the two walk sprites.
    /// </summary>
    public float moveSwitchDis; // 状态切换间距
    public float moveDis; //角色移动距离
    /// <summary>
    /// Starts at 0, so the first FixedUpdate adds the full |x| to moveDis and can switch the sprite
    /// at once.
    /// </summary>
    private float lastMovePos; // 上一位置
    /// <summary>
    /// Length of a jump's rise in seconds. CheckGround refills jumpTimer to this value on landing,
    /// and the jump code drains it by Time.deltaTime while the button is held.
    /// </summary>
    public float jumpSwitchTime; //跳跃状态切换间隔
    public float moveSpeed; // 移动速度
    /// <summary>
    /// Clamp applied to rigidSpeed.x. Only when |rigidSpeed.x| equals this value exactly does
    /// jumpSpeed become maxjumpSpeed.
    /// </summary>
    public float moveSpeedLimit; // 移动限制
    public float jumpSpeed; // 跳跃速度
    public float maxjumpSpeed; // 高速跳跃速度
    /// <summary>
    /// Copy of the inspector jumpSpeed taken in Awake. GroundMove2/3 restore jumpSpeed from it
    /// whenever the player is below top speed, because jumpSpeed itself is overwritten with
    /// maxjumpSpeed at top speed.
    /// </summary>
    private float normalJumpSpeed; // 超级马里奥没这个问题，他的速度是固定的，也就无需设计这种复杂速度变量
    public bool isForwad = true; //前进
    /// <summary>
    /// Horizontal speed carried from one step to the next. GroundMove2/3 integrate it instead of
    /// reading back rigid.velocity.x, and CheckSideCollide zeroes it when the player is blocked.
    /// </summary>
    public Vector2 rigidSpeed = Vector2.zero;
    public bool isJump; // 跳跃
    public bool isGround; // 地面
    public float jumpTimer; // 跳跃时间
    //增加Robot 投掷 需要 状态会自动变化  所以加入一个前提变量
    [HideInInspector]
    public bool isRobotThrow;
    //是否可以进入下水道
    [HideInInspector]
    public bool isActiveDown;
    //是否已经下去
    private bool isConduit;
    //玩家所有碰撞器
    public Collider2D[] colliders;

    //射线检测用的过滤器
    protected ContactFilter2D contactFilter;
    /// <summary>
    /// CheckGround and CheckSideCollide share this 16-slot buffer, so a cast reports at most 16
    /// hits and each call overwrites the previous results.
    /// </summary>
    protected RaycastHit2D[] hitBuffer = new RaycastHit2D[16];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(16);
    //x y 轴出力的速度
    [HideInInspector]
    public Vector2 outForceRigidSpeed;

    /// <summary>
    /// A hit counts as ground when its normal.y exceeds this value. With 0.6, surfaces up to about
    /// 53 degrees from flat qualify (cos 53° ≈ 0.6), while walls with normal.y near 0 do not.
    /// </summary>
    public float minGroundNormalY = 0.6f; // 地面法线Y最小值
    /// <summary>
    /// While set, GroundMove2/3 ignore input speed and call OutForceSpeed instead, which skips the
    /// moveSpeedLimit clamp.
    /// </summary>
    public bool isOutForce = false; // 外力
    /// <summary>
    /// Update runs CheckGround only while this is true, and this class only ever assigns it true.
    /// </summary>
    public bool isCheckGround = true;

    /// <summary>
    /// Static, so it is shared by all Player instances. PlayerDead sets it; InitPlayer and
    /// InitNextLevelPlayer clear it.
    /// </summary>
    public static bool isDead = false; //有限状态
    public static bool isFinish = false; // 完成状态
    /// <summary>
    /// Latched by a Death collision so the same contact cannot kill twice. While set, it also
    /// freezes the ySpeed/xSpeed sampling in FixedUpdate. CheckGround and AddUpForce clear it.
    /// </summary>
    public bool isCollision = false; // 碰撞器碰撞
    /// <summary>
    /// When true, FixedUpdate advances the walk animation from the actual x displacement,
    /// regardless of input.
    /// </summary>
    public static bool isKeepMove = true; // 常驻前进
    [HideInInspector]
    public float ySpeed; //Y轴 速度变量;
    [HideInInspector]
    public float xSpeed; //X轴 速度变量;
    private ContactPoint2D[] contacts;
    [HideInInspector]
    public bool isTrigger;//是否触发
    //是否有操作权限
    private bool control = true;
    //正常状态下无法控制，暂时改为公有静态变量
    public static bool isLeftBtn;
    public static bool isRightBtn;
    /// <summary>
    /// Held state of the jump button, read by KeyCtrl. It is an instance field, and neither reset
    /// method clears it.
    /// </summary>
    private bool isJumpBtn;
    private bool isDownBtn;
    /// <summary>
    /// Gates all input handling in FixedUpdate. Pipe entry, pausing and the physics-closing helpers
    /// set it false; CheckGround restores it when a robot throw lands.
    /// </summary>
    [HideInInspector]
    public bool isControl
    {
        get{return control;}
        set
        {
            control = value;
        }   
    }
    void Awake()
    {
        palyerMng = GetComponent<PlayerManager>();
        playerRenderer.sprite = normal1Png;
        // Captured before any movement so GroundMove2/3 can fall back to it after boosting
        // jumpSpeed.
        normalJumpSpeed = jumpSpeed;
    }

    // Use this for initialization
    void Start()
    {
        contactFilter.useTriggers = false;
        // Casts hit only layers that this object's layer collides with in the Physics2D matrix,
        // and triggers are excluded, so coins and checkpoints never count as ground or walls.
        contactFilter.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
        contactFilter.useLayerMask = true;
    }
    //重玩游戏
    public void RestartGame()
    {
        if(isDead)
        {
            // A call while the player is alive does nothing.
            CatRioUIManager.Instance.DisplayMaskInfo();
        }
    }
    // Update is called once per frame
    void Update()
    {
        // 增加死亡播放死亡音乐的死循环检查
        if(isDead)
        {
            return;
        }
        
        // Cleared every frame before the cast, so a missed hit, or isCheckGround being false,
        // leaves the player unable to start a jump.
        isGround = false;
        if(isCheckGround)
            CheckGround();
    }

    /// <summary>
    /// Handles keyboard jumping and pipe entry on the editor path. The first block starts a jump
    /// only when the player is grounded with time left. The second keeps forcing vertical velocity
    /// to jumpSpeed while Up is held and jumpTimer lasts, so a longer press jumps higher.
    /// </summary>
    void ComCtrl()
    {
        //地面上自动起跳
        if (Input.GetKey(KeyCode.UpArrow) && isGround && isControl && jumpTimer > 0 )
        {
            RioAudioManager.Instance.PlayerPlayAudio(RioAudioManager.jump);
            SwitchState(RioState.jump);
            isJump = true;
            isGround = false;
        }
        //自动起跳，和手动连跳
        if (Input.GetKey(KeyCode.UpArrow) && isJump && jumpTimer >0 )
        {
            // Runs in the same call right after the start block sets isJump, so the first press
            // already lifts the player. For example, with jumpSwitchTime 0.2 and a 0.02 s physics
            // step, holding Up sustains jumpSpeed for about 10 steps.
            SwitchState(RioState.jump); 
            isJump = true;
            rigid.velocity = new Vector2(rigid.velocity.x, jumpSpeed);
            jumpTimer -= Time.deltaTime;
        }
        //跳跃时提早松开按键
        if(Input.GetKeyUp(KeyCode.UpArrow) &&  isControl &&  rioState == RioState.jump)
        {
            // With the timer at zero, no further lift is applied, and gravity takes over from the
            // current upward speed.
            jumpTimer = 0;
        }
        // Pipe entry requires isActiveDown to be set externally, no entry already in progress, and
        // a current conduit on GameController.
        if(Input.GetKeyDown(KeyCode.DownArrow) && !isDead && isActiveDown && !isConduit && GameController.Instance.conduit != null)
        {
            RioAudioManager.Instance.PlayerPlayAudio(RioAudioManager.conduit);
            isConduit = true;
            isControl = false; // 控制权力设置false
            DisplayCollider(false); // 碰撞器设置false
            // A Static body with disabled colliders has no gravity or contacts, so only the tween
            // moves the player down 1.5 units over 0.5 s.
            rigid.bodyType = RigidbodyType2D.Static; // rigid设置type
            rigid.velocity = Vector2.zero; // rigid设置速度为零，
            // 通过调用EventListener执行玩家入管道动画。
            transform.DOMoveY(transform.position.y - 1.5f, 0.5f).OnComplete(()=>{
                // The sprite is hidden and the "come in conduit" event is sent with the conduit
                // only after the sink tween completes.
                playerRenderer.enabled = false;
                GameController.EventDispatcher.
                DispatchEventWith("come in conduit", GameController.Instance.conduit);
            });
        }
    }

    /// <summary>
    /// Android counterpart of ComCtrl, driven by isJumpBtn. Pipe entry is handled by DownBtnClick
    /// instead, and this start block leaves isGround unchanged.
    /// </summary>
    void KeyCtrl()
    {
        //地面上自动起跳
        if (isJumpBtn && isGround && isControl && jumpTimer > 0)
        {
            RioAudioManager.Instance.PlayerPlayAudio(RioAudioManager.jump);
            SwitchState(RioState.jump);
            isJump = true;
        }
        //自动起跳，和手动连跳
        if (isJumpBtn && isJump && jumpTimer > 0)
        {
            SwitchState(RioState.jump);
            isJump = true;
            rigid.velocity = new Vector2(rigid.velocity.x, jumpSpeed);
            jumpTimer -= Time.deltaTime;
        }
        //跳跃时提早松开按键
        if (!isJumpBtn && isControl && rioState == RioState.jump)
        {
            // Tests the held state rather than a release edge, so jumpTimer is zeroed on every
            // step spent in the jump state while the button is up.
            jumpTimer = 0;
        }
    }
    //进入关卡2时 隐藏
    public void HidePlayer()
    {
    }
    
    /// <summary>
    /// Per physics step, this dispatches input by platform, samples velocity, checks the fall-death
    /// line and advances the walk animation. Input is handled only on Android and in the Windows
    /// editor; on any other platform neither branch runs.
    /// </summary>
    void FixedUpdate()
    {
        // 增加死亡播放死亡音乐的死循环检查
        if(isDead)
        {
            return;
        }
        
        if(isControl)
        {
            if(Application.platform == RuntimePlatform.Android)
            {
                KeyCtrl();
                GroundMove3();
            }
            else if(Application.platform == RuntimePlatform.WindowsEditor)
            {
                ComCtrl();
                GroundMove2();
            }
        }
            
        if(!isCollision)
        {
            // Sampled only while no death collision is latched, so ySpeed keeps the speed from
            // before the impact.
            ySpeed = rigid.velocity.y;
            xSpeed = rigid.velocity.x;
        }
        // Falling more than 4 units below GameController.screenDownY kills the player. PlayerDead
        // ignores repeated calls.
        if (transform.position.y < GameController.screenDownY - 4 )
        {
            PlayerDead();
        }
        if (isKeepMove)
        {
            // Uses real displacement, so a blocked or standing player never advances the walk
            // cycle. For example, with moveSwitchDis 0.5 and 0.2 units per step, moveDis reaches
            // 0.6 on the third step and the sprite flips.
            moveDis += Mathf.Abs(transform.position.x - lastMovePos);
            
            if (moveDis > moveSwitchDis)
            {
                moveDis = 0;
                // Re-applies the current state. In move this toggles the walk frame; in jump or
                // death it keeps that state's sprite.
                SwitchState(rioState);
            }
            lastMovePos = transform.position.x;
        }
    }
    
    void GroundMove1()
    {
        float _horizontal = Input.GetAxis("Horizontal");
        float _vertical = Input.GetAxis("Vertical");
        Vector2 moveValue = new Vector2(_horizontal, _vertical);
        if (isForwad)
            playerRenderer.flipX = false;
        else
        {
            playerRenderer.flipX = true;
        }
        if (_horizontal != 0)
        {
            rigidSpeed.x = _horizontal * moveSpeed;
            rigidSpeed.y = rigid.velocity.y;
            if(rioState != RioState.jump)
                rioState = RioState.move;
            
            if (_horizontal >= 0)
                isForwad = true;
            else
                isForwad = false;
            rigid.velocity = rigidSpeed;
            CheckSideCollide(Vector2.right * _horizontal);
            Debug.Log(rigid.velocity + "---" + rigidSpeed);
            moveDis += Mathf.Abs(transform.position.x - lastMovePos);
            
            if (moveDis > moveSwitchDis)
            {
                moveDis = 0;
                SwitchState(RioState.move);
            }
            lastMovePos = transform.position.x;
        }
    }
    /// <summary>
    /// Holding an arrow changes rigidSpeed.x by 2·moveSpeed per second; releasing decelerates at
    /// the same rate. For example, with moveSpeed 5, a limit of 6 and a 0.02 s step, speed grows by
    /// 0.2 per step and reaches the clamp after 30 steps. Pressing the opposite arrow decelerates
    /// through zero at that same rate.
    /// </summary>
    void GroundMove2()
    {
        //左右方向
        if (isForwad)
            playerRenderer.flipX = false;
        else
            playerRenderer.flipX = true;

        // Right wins when both arrows are held, because Left is checked only in the else branch.
        if(Input.GetKey(KeyCode.RightArrow))
        {
            isForwad = true;
            rigidSpeed.x += 2 * moveSpeed * Time.deltaTime;
        }
        else if(Input.GetKey(KeyCode.LeftArrow))
        {
            isForwad = false;
            rigidSpeed.x -= 2 * moveSpeed * Time.deltaTime;
        }
        else
        {
            // With no key held, speed decays toward zero from either side. Below 0.1 in magnitude
            // it snaps to zero instead of overshooting past it.
            if(rigidSpeed.x > 0)
            {
                if(rigidSpeed.x < 0.1f)
                    rigidSpeed.x = 0;
                else
                    rigidSpeed.x -= 2 * moveSpeed * Time.deltaTime;
            }
            else if(rigidSpeed.x> -0.1f)
            {
                rigidSpeed.x = 0;
            }
            else
            {
                rigidSpeed.x += 2 * moveSpeed * Time.deltaTime;
            }
        }
        // An outside force replaces the input speed entirely and skips the clamp, so that speed
        // can exceed moveSpeedLimit.
        if(isOutForce)
        {
            OutForceSpeed();
        }
        else
        {
            rigidSpeed.x = Mathf.Clamp(rigidSpeed.x, -moveSpeedLimit, moveSpeedLimit);
            // Vertical velocity is read back from the body, so gravity and the jump code keep
            // control of y.
            rigidSpeed.y = rigid.velocity.y;

            rigid.velocity = rigidSpeed;
        }
        

        // The exact comparison works because Clamp returns the limit itself once it is exceeded.
        // Any speed just under the limit keeps the normal jump height.
        if(Mathf.Abs(rigidSpeed.x) == moveSpeedLimit)
        {
            jumpSpeed = maxjumpSpeed;
        }
        else
        {
            jumpSpeed = normalJumpSpeed;
        }

        // Runs after velocity is written, so a blocked cast overrides this step's horizontal speed
        // with zero. The direction comes from the sign of rigidSpeed.x, and the cast distance is
        // always 0.02.
        CheckSideCollide(Vector2.right * rigidSpeed.x);
    }
    /// <summary>
    /// Uses the same acceleration, clamp and jump-speed rules as GroundMove2, driven by the static
    /// on-screen button flags.
    /// </summary>
    void GroundMove3()
    {
        //左右方向
        if (isForwad)
            playerRenderer.flipX = false;
        else
        {
            playerRenderer.flipX = true;
        }

        if(isRightBtn)
        {
            isForwad = true;
            rigidSpeed.x += 2 * moveSpeed * Time.deltaTime;
        }
        else if(isLeftBtn)
        {
            isForwad = false;
            rigidSpeed.x -= 2 * moveSpeed * Time.deltaTime;
        }
        else
        {
            if(rigidSpeed.x > 0)
            {
                if(rigidSpeed.x < 0.1f)
                    rigidSpeed.x = 0;
                else
                    rigidSpeed.x -= 2 * moveSpeed * Time.deltaTime;
            }
            else if(rigidSpeed.x> -0.1f)
            {
                rigidSpeed.x = 0;
            }
            else
            {
                rigidSpeed.x += 2 * moveSpeed * Time.deltaTime;
            }
        }
        if(isOutForce)
        {
            OutForceSpeed();
        }
        else
        {
            rigidSpeed.x = Mathf.Clamp(rigidSpeed.x, -moveSpeedLimit, moveSpeedLimit);
            rigidSpeed.y = rigid.velocity.y;

            rigid.velocity = rigidSpeed;
        }
        

        if(Mathf.Abs(rigidSpeed.x) == moveSpeedLimit)
        {
            jumpSpeed = maxjumpSpeed;
        }
        else
        {
            jumpSpeed = normalJumpSpeed;
        }

        CheckSideCollide(Vector2.right * rigidSpeed.x);
    }
    
    /// <summary>
    /// Casts the whole body 0.02 units down and treats the first hit with a steep enough normal as
    /// ground. Landing resets the jump, refills jumpTimer and clears the isCollision and isTrigger
    /// latches.
    /// </summary>
    void CheckGround()
    {
        int hits = rigid.Cast(Vector2.down,contactFilter,hitBuffer,0.02f);
        hitBufferList.Clear();
        for(int i =0;i<hits;i++)
        {
            // 射线检测掉落在弹簧上，.由此解决射线检测管道，飞鸟伴随，底下踩地的问题
            if(hitBuffer[i].collider.gameObject.CompareTag("Bounce"))
            {
                // Collection stops at the first Bounce-tagged hit, so that hit and every later one
                // are ignored; hits before it can still count as ground.
                break;
            }
            hitBufferList.Add(hitBuffer[i]);
        }
        for (int i =0;i<hitBufferList.Count;i++)
        {
            if (hitBufferList[i].normal.y > minGroundNormalY)
            {
                // Only a landing from a jump swaps back to a walk sprite, and SwitchState(move)
                // picks whichever walk frame is not showing.
                if (isJump)
                {
                    SwitchState(RioState.move);
                }
                //如果触发碰撞的话，碰撞检测恢复正常
                isCollision = false;
                isTrigger = false;

                isGround = true;
                isCheckGround = true;
                isJump = false;
                jumpTimer = jumpSwitchTime;
                // A robot throw took control away, and the first ground hit afterwards returns it.
                if (isRobotThrow)
                {
                    Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.red, 5);
                    isRobotThrow = false;
                    isControl = true;
                }
                break;
            }
            else
                isGround = false;
        }
    }
    /// <summary>
    /// Copies the externally set horizontal speed into rigidSpeed while keeping the body's own
    /// vertical speed. Because rigidSpeed persists, normal movement continues from that speed once
    /// isOutForce is cleared.
    /// </summary>
    public void OutForceSpeed()
    {
        outForceRigidSpeed.y = rigid.velocity.y;
        rigidSpeed = outForceRigidSpeed;
        rigid.velocity = rigidSpeed;
    }
    /// <summary>
    /// Any hit within 0.02 units in dir blocks movement, regardless of its normal.
    /// </summary>
    void CheckSideCollide(Vector2 dir)
    {
        if (rigid.Cast(dir, contactFilter, hitBuffer, 0.02f) > 0)
        {
            rigidSpeed.x = 0;
            rigid.velocity = new Vector2(0,rigid.velocity.y);
        }
    }
    /// <summary>
    /// Death, the "eh" stomp and the "force" launch are mutually exclusive, matched by tag or by a
    /// substring of the collider's name. The head-bump check after them runs on every collision.
    /// </summary>
    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.collider.gameObject.CompareTag("Death") && !isCollision &&!isDead )
        {
            isCollision = true;
            Debug.Log("猫里奥碰撞死亡");
            PlayerDead();
            // Only objects on layer 11 get the DisplayTxt message. It goes to the attached
            // rigidbody's GameObject when there is one, otherwise to the collider's own
            // GameObject.
            if(collision.gameObject.layer == 11)
            {
                // 碰撞敌人,敌人说话
                try
                {
                    if(collision.collider.attachedRigidbody != null)
                    {
                        try
                        {
                            collision.collider.attachedRigidbody.gameObject.SendMessage("DisplayTxt");
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        // 在collider身上调用
                        // collider身上没有组件存在的话会造成粒子的方法调用
                        try
                        {
                            collision.collider.transform.gameObject.SendMessage("DisplayTxt");
                        }
                        catch
                        {
                            //粒子系统中没有displayTxt，会报错
                        }
                    }
                }
                catch(System.Exception error)
                {
                    Debug.Log("没有DisplayTxt方法" + error);
                }
            }
        }

        //发生碰撞时.踩死敌人后的二段位移
        // 首先收集再碰撞中collider的碰撞名字，然后进行伤害位移
        else if (collision.collider.name.Contains("eh") && !isCollision)
        {
            // Bounces the player up at 11.5 with jumpTimer cleared, so holding jump cannot extend
            // the bounce. The "step enemy" event carries the enemy's transform. The !isCollision
            // guard stops stomps after a death contact.
            AddUpForce(11.5f);
            RioAudioManager.Instance.PlayerPlayAudio(RioAudioManager.stepEnemyA);
            GameController.EventDispatcher.DispatchEventWith("step enemy", collision.gameObject.transform);
        }
        else if(collision.collider.name.Contains("force"))
        {
            RioAudioManager.Instance.PlayerPlayAudio(RioAudioManager.stepEnemyA);
            SwitchState(RioState.jump);
            isJump = true;
            isGround = false;
            jumpTimer = 0;
            // The launch sets a fixed upward speed of 20 with jumpTimer at 0, so a held jump does
            // not add to it.
            rigid.velocity = new Vector2(rigid.velocity.x, 20);
        }
        // While rising in the jump state, a contact with normal.y below -0.7 ends the jump and
        // mirrors the stored vertical speed. For example, a ySpeed of 8 becomes -8.
        if (rioState == RioState.jump && !isCollision && ySpeed > 0)
        {
            contacts = collision.contacts;
            for (int i = 0; i < contacts.Length; i++)
            {
                Debug.DrawRay(contacts[i].point, contacts[i].normal, Color.yellow, 2.0f);
                if (contacts[i].normal.y < -0.7f)
                {
                    isCollision = false;
                    jumpTimer = 0;
                    rigid.velocity = new Vector2(rigid.velocity.x, - ySpeed);
                    isTrigger = false;
                    return;
                }
            }
        }
        
    }
    /// <summary>
    /// Sets rioState and the matching sprite. Each move call alternates the two walk sprites, which
    /// is how FixedUpdate and CheckGround animate walking. Any other state value only updates
    /// rioState.
    /// </summary>
    public void SwitchState(RioState state)
    {
        rioState = state;
        switch (state)
        {
            case RioState.move:
                if (playerRenderer.sprite == normal1Png)
                {
                    playerRenderer.sprite = normal2Png;
                }
                else
                {
                    playerRenderer.sprite = normal1Png; ;
                }
                break;
            case RioState.jump:
                if (playerRenderer.sprite != jumpPng)
                {
                    playerRenderer.sprite = jumpPng;
                }
                break;
            case RioState.death:
                playerRenderer.sprite = deathPng;
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Death here uses the isTrigger latch instead of isCollision. The checkpoint, launch, coin and
    /// finish checks are independent ifs, so one trigger object can match several of them.
    /// </summary>
    void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.CompareTag("Death") && !isTrigger&&!isDead)
        {
            Debug.Log("猫里奥触发死亡" + other.gameObject.name);
            isTrigger = true;
            PlayerDead();
            if(other.gameObject.layer == 11)
            {
                // 碰撞敌人,敌人说话
                try
                {
                    if(other.attachedRigidbody != null)
                    {
                        Debug.Log(other.attachedRigidbody.name);
                        try
                        {
                            other.attachedRigidbody.gameObject.SendMessage("DisplayTxt");
                        }
                        catch (System.Exception error)
                        {
                            
                            Debug.Log("没有嘲讽函数" + error);
                        }
                    }
                    else
                    {
                        other.gameObject.SendMessage("DisplayTxt");
                    }
                }
                catch(System.Exception)
                {
                    Debug.Log("没有DisplayTxt方法");
                }
            }
        }
        // Passes RecordInfo a position 1 unit above the checkpoint (keeping the player's z) and a
        // Vector2 1.5 units above it. On level 1 the object is kept and true is passed; on other
        // levels false is passed and the object is destroyed.
        if(other.gameObject.CompareTag("Point"))
        {
            //第一关
            if(GameController.currentLevelId == 1)
            {
                GameController.Instance.RecordInfo(new Vector3(other.transform.position.x, other.transform.position.y+1, transform.position.z),
                    new Vector2(other.transform.position.x, other.transform.position.y+1.5f),true);
            }
            else
            {
                GameController.Instance.RecordInfo(new Vector3(other.transform.position.x, other.transform.position.y+1, transform.position.z), 
                    new Vector2(other.transform.position.x, other.transform.position.y+1.5f),false);
                Destroy(other.gameObject);
            }
        }
        if(other.name.Contains("force"))
        {
            SwitchState(RioState.jump);
            isJump = true;
            isGround = false;
            jumpTimer = 0;
            rigid.velocity = new Vector2(rigid.velocity.x, 20);
        }
        if(other.gameObject.name.Contains("Coin"))
        {
            Debug.Log("金币 +1");
            // Each Coin trigger increments both GameController.Instance.Coin and
            // RioGamePanel.getCoinNum, then destroys the coin.
            GameController.Instance.Coin++;
            RioGamePanel.getCoinNum++;
            Destroy(other.gameObject);
        }
        //到达终点
        if (other.gameObject.CompareTag("Finish") && !isFinish)
        {
            // Finishing turns off rendering, simulation and colliders. isFinish then blocks
            // another finish until InitPlayer clears it.
            playerRenderer.enabled = false;
            isFinish = true;
            rigid.velocity = Vector2.zero;
            rigid.simulated = false;
            DisplayCollider(false);
            //控制台打印、显示游戏重玩UI
            Debug.Log("恭喜过关");
            CatRioUIManager.Instance.DisplayMaskNextLevel();
        }
    }
    /// <summary>
    /// Guarded by the static isDead, so repeated calls do nothing. It disables colliders, shows the
    /// death sprite and holds the body still; DeadAnim then hops it and Restart shows the UI. The
    /// event string is the level id plus the truncated x, e.g. level 2 at x 57.8 sends "2-57".
    /// </summary>
    public void PlayerDead()
    {
        if(!isDead)
        {
            RioAudioManager.Instance.DeathControlAudio();

            isDead = true;
            jumpTimer = 0;
            isJump = false;
            for(int i=0;i<colliders.Length;i++)
            {
                colliders[i].enabled = false;
            }
            SwitchState(RioState.death);
            // A Kinematic body with zero velocity holds the player in place for the 0.5 s before
            // DeadAnim.
            rigid.bodyType = RigidbodyType2D.Kinematic;
            rigid.velocity = Vector2.zero;
            // 播放死亡动画
            Debug.Log("播放死亡动画");
            StartCoroutine(DeadAnim());
            RioAdsManager.Event("fail", "distance", GameController.currentLevelId+"-"+((int)transform.position.x).ToString());
        }
    }
    /// <summary>
    /// Replaces the vertical velocity rather than adding to it, so the resulting height does not
    /// depend on fall speed.
    /// </summary>
    public void AddUpForce(float yspeed)
    {
        isCollision = false;
        jumpTimer = 0;
        rigid.velocity = new Vector2(rigid.velocity.x, yspeed);
    }
    //显示碰撞器
    public void DisplayCollider(bool active)
    {
        for(int i=0;i<colliders.Length;i++)
        {
            colliders[i].enabled = active;
        }
    }
    //显示物理属性
    public void DisplayRigidbody(RigidbodyType2D type)
    {
        rigid.bodyType = type;
    }

    /// <summary>
    /// Freezes the player without touching colliders. HelpRevertPlayer restores only control and
    /// simulation, so movement restarts from zero velocity.
    /// </summary>
    public void HelpPausePlayer()
    {
        isControl = false;
        rigid.velocity = Vector2.zero;
        rigid.simulated = false;
    }
    public void HelpRevertPlayer()
    {
        isControl = true;
        rigid.simulated = true;
    }
    /// <summary>
    /// Unlike ClosePhysicsButCollider, this also disables colliders. Both leave the body Kinematic,
    /// which in this class is undone by InitPlayer, InitNextLevelPlayer, DeadAnim or
    /// DisplayRigidbody.
    /// </summary>
    public void ClosePhysicsAttribute(){
        rigid.velocity = Vector2.zero;
        isControl = false;
        // 关闭碰撞器，防止进入管子和弹簧奇遇碰撞ing...
        rigid.bodyType = RigidbodyType2D.Kinematic;
        DisplayCollider(false);
    }
    //碰撞管子，管子露出来的部分角色要穿透
    public void ClosePhysicsButCollider(){
        rigid.velocity = Vector2.zero;
        isControl = false;
        rigid.bodyType = RigidbodyType2D.Kinematic;
    }
    //进入关卡2时 玩家隐藏
    public void HideAndStopPhysics()
    {
        HelpPausePlayer();
        playerRenderer.enabled = false;
        DisplayCollider(false);
    }
    /// <summary>
    /// After 0.5 s, sets z to -0.1 and restores gravity with an upward speed of 10. Colliders are
    /// still off, so the player rises and then falls with nothing to land on. Finally it starts
    /// Restart.
    /// </summary>
    IEnumerator DeadAnim()
    {
        yield return new WaitForSeconds(0.5f);
        transform.position = new Vector3(transform.position.x, transform.position.y, -0.1f);
        rigid.bodyType = RigidbodyType2D.Dynamic;
        rigid.velocity = Vector2.up * 10;
        StartCoroutine(Restart());

    }
    IEnumerator Restart()
    {
        yield return new WaitForSeconds(2);
        // Re-checks isDead, so an InitPlayer call during the 2 s wait skips the UI.
        if(isDead)
        {
            
            if(GameController.currentLevelId == 1)
            {
                // On level 1, IsPopupWindow chooses between rioGamePanel.FuhuoPanel and
                // DisplayMaskInfo.
                if(GameController.Instance.IsPopupWindow)
                {
                    CatRioUIManager.Instance.rioGamePanel.FuhuoPanel();
                }
                else
                {
                    CatRioUIManager.Instance.DisplayMaskInfo();
                }
            }
            else
            {
                CatRioUIManager.Instance.DisplayMaskInfo();
            } 
        }
    }

    //重置玩家
    public void InitPlayer()
    {
        // Full reset at the current position. z returns to -0.001 from DeadAnim's -0.1, and the
        // statics isDead, isFinish and the arrow flags are cleared here because they belong to no
        // instance.
        transform.position = new Vector3(transform.position.x, transform.position.y, -0.001f);
        playerRenderer.enabled = true;
        rigid.bodyType = RigidbodyType2D.Dynamic;
        rigid.simulated = true;
        isConduit = false;
        isControl = true;
        isGround = false;
        isJump = false;
        isDead = false;
        isFinish = false;
        isForwad = true;
        isTrigger = false;
        isOutForce =false;
        isLeftBtn = false;
        isRightBtn = false;

        // Which walk sprite is chosen depends on the sprite currently shown, since move
        // alternates.
        SwitchState(RioState.move);
        rigid.velocity = Vector2.zero;
        rigidSpeed = Vector2.zero;
        DisplayCollider(true);
        palyerMng.Init();
    }
    public void InitPlayer(Vector3 pos)
    {
        // Moves first, so the reset's z change applies to the new position.
        transform.position = pos;
        InitPlayer();
    }
    /// <summary>
    /// A lighter reset that leaves isFinish, the arrow flags, rigid.simulated and z unchanged, and
    /// does not call PlayerManager.Init.
    /// </summary>
    public void InitNextLevelPlayer()
    {
        playerRenderer.enabled = true;
        rigid.bodyType = RigidbodyType2D.Dynamic;
        isConduit = false;
        isControl = true;
        isGround = false;
        isJump = false;
        isDead = false;
        isForwad = true;
        isTrigger = false;
        isOutForce =false;

        SwitchState(RioState.move);
        rigid.velocity = Vector2.zero;
        rigidSpeed = Vector2.zero;
        DisplayCollider(true);
    }

    //直接在面板上添加的方法
    public void LeftBtnDown()
    {
        isLeftBtn = true;
    }
    public void LeftBtnUp()
    {
        isLeftBtn = false;
    }
    public void LeftBtnExit()
    {
        isLeftBtn = false;
    }
    /// <summary>
    /// Sliding a finger onto the button also presses it, with a 0.04 NativeShock call; LeftBtnExit
    /// releases it.
    /// </summary>
    public void LeftBtnEnter()
    {
        GameController.Instance.NativeShock(0.04f);
        isLeftBtn = true;
    }

    public void RightBtnDown()
    {
        isRightBtn = true;
    }
    public void RightBtnUp()
    {
        isRightBtn = false;
    }
     public void RightBtnExit()
    {
        isRightBtn = false;
    }
    public void RightBtnEnter()
    {
        GameController.Instance.NativeShock(0.04f);
        isRightBtn = true;
    }

    /// <summary>
    /// Android pipe entry. Compared with the keyboard version, it uses a Kinematic body and a 1.3
    /// unit descent.
    /// </summary>
    public void DownBtnClick()
    {
        GameController.Instance.NativeShock(0.04f);
        if(isActiveDown && !isDead && !isConduit && GameController.Instance.conduit != null)
        {
            RioAudioManager.Instance.PlayerPlayAudio(RioAudioManager.conduit);
            isConduit = true;
            isControl = false;
            rigid.bodyType = RigidbodyType2D.Kinematic;
            DisplayCollider(false);
            rigid.velocity = Vector2.zero;
            transform.DOMoveY(transform.position.y - 1.3f, 0.5f).OnComplete(()=>{
                playerRenderer.enabled = false;
                GameController.EventDispatcher.
                DispatchEventWith("come in conduit", GameController.Instance.conduit);
            });
        }
    }

    public void JumpBtnDown()
    {
        GameController.Instance.NativeShock(0.04f);
        isJumpBtn = true;
    }
    public void JumpBtnUp()
    {
        isJumpBtn = false;
    }
    /// <summary>
    /// Sliding off the button releases the jump, and KeyCtrl then zeroes jumpTimer.
    /// </summary>
    public void JumpBtnExit()
    {
        isJumpBtn = false;
    }
}
