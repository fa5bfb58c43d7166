/*
 * Implements several pickup and surface behaviors chosen by propType. Start caches components and
 * the player for the brick, spring and bouncy-ground types. OnTriggerEnter2D handles the 花, P图标
 * and coin types on overlap, and OnCollisionEnter2D handles the brick, spring and bouncy ground on
 * contact. The brick and spring only set isForce or isBounce, and FixedUpdate then runs a timed
 * effect on the player from those flags: an upward push followed by a respawn, or a delay followed
 * by death. The shared isGet flag stops most types from firing twice.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

public class NormalProp : MonoBehaviour
{
    public PropType propType;
    private Collider2D collider2d;
    private SpriteRenderer spriteRenderer;
    private Player player;
    private bool isBounce;
    private bool isForce;
    /// <summary>
    /// Seconds between a spring launch and PlayerDead. It is counted down in FixedUpdate and never
    /// reset.
    /// </summary>
    private float bounceTime = 0.7f;
    public Transform target;
    public GameObject[] starAs;
    public GameObject[] PHideTargets;
    public GameObject[] PActiveTargets;
    protected ContactFilter2D contactFilter;
    /// <summary>
    /// Holds at most five hits from the spring's Cast; any hits beyond five are dropped.
    /// </summary>
    protected RaycastHit2D[] hitBuffer = new RaycastHit2D[5];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(5);
    /// <summary>
    /// The spring fires only for a hit whose normal y is below -0.6, which is within about 53
    /// degrees of pointing straight down.
    /// </summary>
    protected float minGroundNormalY = .6f;
    /// <summary>
    /// Seconds that the hidden brick keeps pushing the player upward.
    /// </summary>
    private float forceTime = 0.7f;
    private Vector2 forceSpeed;
    private bool isGet;

    public enum PropType
    {
        花,
        P图标,
        生成若干星星的不明金币,
        隐藏音乐砖块,
        弹簧,
        弹力地面
    }

    private void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        switch (propType)
        {
            case PropType.隐藏音乐砖块:
                collider2d = GetComponent<Collider2D>();
                spriteRenderer = GetComponent<SpriteRenderer>();
                // The brick starts invisible, but its collider is left as it is, so the player can
                // still hit it.
                spriteRenderer.enabled = false;
                player = GameController.Instance.player;
                break;
            case PropType.弹簧:
            case PropType.弹力地面:
                collider2d = GetComponent<Collider2D>();
                player = GameController.Instance.player;
                break;
            case PropType.花:
            case PropType.P图标:
            case PropType.生成若干星星的不明金币:
                break;
            default:
                break;
        }
    }

    private void FixedUpdate()
    {
        if (isForce)
        {         
            // On every physics step while isForce is set, the player's velocity is replaced by
            // their own xSpeed horizontally and 20 upward, which overrides gravity. With a
            // 0.02-second fixed step, 0.7 seconds is 35 steps.
            forceSpeed.x = player.xSpeed;
            forceSpeed.y = 20;
            player.rigid.velocity = forceSpeed;
     
            forceTime -= Time.fixedDeltaTime;
            if (forceTime <= 0)
            {
                // isForce is cleared before the mask call, so the respawn callback is scheduled
                // only once. That callback resets the player to a fixed position, moves the camera
                // and sets FollowCamera.isLock.
                isForce = false;
                CatRioUIManager.Instance.DisplayMaskTOCallBack(null, () => { player.InitPlayer(new Vector3(-6.48f, 30.31f, player.transform.position.z));
                    GameController.Instance.mainCamera.position = new Vector3(0, 28.3f - GameController.deltaWordPosY, -10);
                    FollowCamera.isLock = true;
                }, null);
            }
        }

        if (isBounce)
        {
            bounceTime -= Time.fixedDeltaTime;
            if (bounceTime <= 0)
            {
                isBounce = false;
                // The player is hidden first, then killed once bounceTime has run out.
                player.playerRenderer.enabled = false;
                player.PlayerDead();
            }
        }
    }


    private void OnTriggerEnter2D(Collider2D collider)
    {
        // isGet is shared with OnCollisionEnter2D, so a prop already fired by collision is ignored
        // here.
        if (collider.gameObject.CompareTag("Player") && !isGet)
        {
            switch (propType)
            {
                case PropType.花:
                    isGet = true;
                    GameController.Instance.player.PlayerDead();
                    GameController.Instance.player.palyerMng.DisplayTextMesh("啊！好烫啊！");
                    Destroy(gameObject);
                    break;
                case PropType.P图标:
                    for (int i = 0; i < PHideTargets.Length; i++)
                    {
                        PHideTargets[i].SetActive(false);
                    }

                    for (int i = 0; i < PActiveTargets.Length; i++)
                    {
                        PActiveTargets[i].SetActive(true);
                    }

                    Destroy(gameObject);

                    break;
                case PropType.生成若干星星的不明金币:
                    // Destroy takes effect at the end of the frame, so the star activation and the
                    // move of target below still run.
                    Destroy(gameObject);
                    for (int i = 0; i < starAs.Length; i++)
                    {
                        starAs[i].SetActive(true);
                    }
                    // Lowers target by 2.96999 world units.
                    target.position = target.position - Vector3.up * 2.96999f;
                    break;
                default:
                    break;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !isGet)
        {
            switch (propType)
            {
                case PropType.花:
                    isGet = true;
      
                    break;
                case PropType.P图标:
                    isGet = true;

                    break;
                case PropType.生成若干星星的不明金币:
                    isGet = true;

                    break;
                case PropType.隐藏音乐砖块:
                    isGet = true;
                    spriteRenderer.enabled = true;
                    Debug.Log("碰撞前X轴速度：" + player.xSpeed);
                    player.ClosePhysicsAttribute();
                    isForce = true;

                    break;
                case PropType.弹力地面:
                    // isGet stays false, so this ground bounces the player on every contact. It
                    // puts the player in the jump state and sets an upward velocity of 8, keeping
                    // the current x velocity.
                    isGet = false;
                    player.SwitchState(RioState.jump);
                    player.isJump = true;
                    player.isGround = false;
                    player.jumpTimer = 0;
                    player.rigid.velocity = new Vector2(player.rigid.velocity.x, 8);

                    break;
                case PropType.弹簧:
                    // Casts this collider 0.02 units along its local up direction and copies the
                    // reported hits into the list.
                    var count = collider2d.Cast(transform.up, contactFilter,  hitBuffer, 0.02f);
                    hitBufferList.Clear();
                    for (int i = 0; i < count; i++)
                    {
                        hitBufferList.Add(hitBuffer[i]);
                    }

                    for (int j = 0; j < hitBufferList.Count; j++)
                    {
                        if (hitBufferList[j].collider.gameObject.CompareTag("Player"))
                        {
                            Vector2 normal = hitBufferList[j].normal;
                            Debug.Log("法线X:" + normal);
                            Debug.DrawRay(hitBufferList[j].point, hitBufferList[j].normal, Color.green, 10);
                            if (normal.y < -minGroundNormalY)
                            {
                                // The contact must also lie below the player's transform position
                                // before the launch happens.
                                if (hitBufferList[j].point.y < player.transform.position.y)
                                {
                                    player.isControl = false;
                                    player.rigid.bodyType = RigidbodyType2D.Kinematic;
                                    player.DisplayCollider(false);
                                    Debug.Log(player.rigid.velocity.x);
                                    // With the collider off and the body kinematic, the player
                                    // ignores gravity and collisions and keeps rising at 20 until
                                    // bounceTime runs out in FixedUpdate.
                                    player.rigid.velocity = new Vector2(player.rigid.velocity.x, 20);
                                    isBounce = true;
                                    isGet = true;
                                    // Returns on the first matching hit, so one contact launches
                                    // the player only once.
                                    return;
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
