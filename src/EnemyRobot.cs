/*
 * Walks a robot enemy that, when the player touches it, lifts the player above itself, throws them
 * with playerSpeed along dir, and then walks on. A robot of type 扔旗杆 also stops once when its x
 * reaches flagPos.x, raises the flag transform above itself and throws it as a dynamic body.
 * Movement follows a cast-and-reverse pattern: FixedUpdate casts ahead, reverses on steep surfaces
 * and forces the x velocity while isMove is true. Each throw sequence clears isMove, runs as a
 * coroutine with short waits, swaps robotSprites[1] and [0], turns the sprite toward the throw and
 * back, and finally sets isMove again.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class EnemyRobot : MonoBehaviour
{
    public RobotType robotType;

    /// <summary>
    /// Index 0 is the walking sprite and index 1 is shown while holding the player or flag, so both
    /// must be assigned.
    /// </summary>
    public Sprite[] robotSprites;
    public Vector2 playerSpeed;
    private Rigidbody2D rigid;
    private Collider2D collid;
    private SpriteRenderer spriteRenderer;
    protected ContactFilter2D contactFilter;
    public float destroyPosY = -10;
    public float XSpeed;
    private bool isMove;
    private bool isGet;
    private Vector2 rigidSpeed;
    protected RaycastHit2D[] hitBuffer = new RaycastHit2D[1];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(1);
    public float minGroundNormalY = .6f;
    private Player player;

    public Transform flag;
    public Vector3 flagPos;
    private bool isFlag;
    public Vector2 flagSpeed;
    private bool isSwitch;

    public enum RobotType
    {
        普通,
        扔旗杆
    }

    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        collid = GetComponent<Collider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        player = GameController.Instance.player;
        contactFilter.useTriggers = false;
        contactFilter.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
        contactFilter.useLayerMask = true;
        isMove = true;
        SwitchDir();
        if (spriteRenderer.flipX)
        {
            // dir is set here and is not updated on later reversals. Since SwitchDir sets flipX
            // true for XSpeed >= 0, a robot starting with XSpeed 2 gets dir -1 and throws toward
            // negative x.
            dir = -1;
        }
        else
        {
            dir = 1;
        }
    }

    public void ActiveColllider()
    {
        // Invoke calls OpenCollider by name half a second later to re-enable the collider.
        Invoke("OpenCollider", .5f);
    }

    void OpenCollider()
    {
        collid.enabled = true;
    }

    private void FixedUpdate()
    {
        if (robotType == RobotType.扔旗杆)
        {
            // This runs every physics step, even while stopped. isFlag makes the throw happen
            // once, and a robot that has grabbed the player (isGet) never throws.
            if (!isGet && transform.position.x <= flagPos.x)
            {
                if (flag != null)
                {
                    if (!isFlag)
                    {
                        isFlag = true;
                        ThrowFlag();
                    }
                }
            }
        }

        if (!isMove)
        {
            return;
        }

        CheckSideCollide(transform.right * XSpeed);
        rigidSpeed.x = XSpeed;
        rigidSpeed.y = rigid.velocity.y;
        rigid.velocity = rigidSpeed;
        // The limit is destroyPosY below screenDownY; the default -10 puts it 10 units lower. The
        // check is skipped while isMove is false.
        if (transform.position.y < GameController.screenDownY + destroyPosY)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Start overwrites this from the sprite facing, so any inspector value is replaced at startup.
    /// </summary>
    [SerializeField] private int dir = 1;

    private void CheckSideCollide(Vector2 dir)
    {
        int hitCount = rigid.Cast(dir, contactFilter, hitBuffer, 0.02f);
        hitBufferList.Clear();
        for (int i = 0; i < hitCount; i++)
        {
            // The Ground tag and names containing Mush are added to the colliders that end the
            // scan.
            if (hitBuffer[i].collider.tag.Contains("Player") || hitBuffer[i].collider.gameObject.layer == 9 ||
                hitBuffer[i].collider.tag.Contains("Ground") || hitBuffer[i].collider.gameObject.layer == 11 ||
                hitBuffer[i].collider.name.Contains("Mush"))
            {
                break;
            }

            hitBufferList.Add(hitBuffer[i]);
        }

        for (int i = 0; i < hitBufferList.Count; i++)
        {
            Vector2 normal = hitBufferList[i].normal;
            Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.cyan, 2f);
            if (Mathf.Abs(normal.x) > minGroundNormalY)
            {
                // XSpeed must change sign before SwitchDir, which reads it to set flipX.
                XSpeed *= -1;
                SwitchDir();
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            // isGet is never cleared here, so a robot grabs the player only once.
            if (isGet)
            {
                return;
            }

            isGet = true;
            isMove = false;
            rigid.velocity = Vector2.zero;
            // Ground checks, control and the static finish flag are switched off before the player
            // is placed 1.3 units above the robot.
            player.isCheckGround = false;
            player.isControl = false;
            Player.isFinish = true;
            Debug.Log("机器人：---" + player.isControl);
            player.rigid.velocity = Vector2.zero;

            player.transform.position = new Vector3(transform.position.x, transform.position.y + 1.3f,
                player.transform.position.z);
            spriteRenderer.sprite = robotSprites[1];
            StartCoroutine(ThrowPlayer());
        }
    }

    IEnumerator ThrowPlayer()
    {
        yield return new WaitForSeconds(.5f);
        player.isRobotThrow = true;
        spriteRenderer.sprite = robotSprites[0];
        // With flipX true meaning positive x, these cases already face the throw direction;
        // otherwise the sprite is turned and isSwitch records that it must be turned back.
        if ((dir > 0 && spriteRenderer.flipX) || (dir < 0 && !spriteRenderer.flipX))
        {
            isSwitch = false;
        }
        else
        {
            spriteRenderer.flipX = !spriteRenderer.flipX;
            isSwitch = true;
        }

        Debug.Log("机器人当前X速度：" + (dir * playerSpeed.x) + "---" + player.isControl);
        player.rigid.velocity = new Vector2(dir * playerSpeed.x, playerSpeed.y);
        Debug.Log("机器人当前X速度：" + (dir * playerSpeed.x) + "---" + player.isControl);
        yield return new WaitForSeconds(0.2f);
        // Ground checks stay off for the first 0.2 seconds of the flight.
        player.isCheckGround = true;
        yield return new WaitForSeconds(0.3f);
        Debug.Log("机器人当前X速度：" + (dir * playerSpeed.x) + "---" + player.isControl);
        // This undoes the turn made before the throw, then walking resumes.
        if (isSwitch)
        {
            spriteRenderer.flipX = !spriteRenderer.flipX;
        }

        isMove = true;
    }

    private void ThrowFlag()
    {
        isMove = false;
        rigid.velocity = Vector2.zero;
        // The flag is placed 5.5 units above the robot while the holding sprite shows.
        flag.position = new Vector3(transform.position.x, transform.position.y + 5.5f, flag.position.z);
        spriteRenderer.sprite = robotSprites[1];
        StartCoroutine(ThrowFlagIe());
    }

    IEnumerator ThrowFlagIe()
    {
        yield return new WaitForSeconds(.5f);
        spriteRenderer.sprite = robotSprites[0];
        spriteRenderer.flipX = !spriteRenderer.flipX;
        Rigidbody2D fRigid = flag.GetComponent<Rigidbody2D>();
        FinishPoint point = flag.GetComponent<FinishPoint>();
        // Making the body dynamic and turning off the FinishPoint colliders lets the flag fly off
        // as a loose object, which is destroyed after three seconds.
        fRigid.bodyType = RigidbodyType2D.Dynamic;
        fRigid.velocity = new Vector2(dir * flagSpeed.x, flagSpeed.y);
        point.SwitchColliders(false);
        Destroy(flag.gameObject, 3f);
        yield return new WaitForSeconds(.5f);
        // This restores the facing that was turned at the start of the throw, before walking
        // resumes.
        spriteRenderer.flipX = !spriteRenderer.flipX;
        isMove = true;
    }

    public void SwitchDir()
    {
        if (XSpeed >= 0)
        {
            spriteRenderer.flipX = true;
        }
        else
        {
            spriteRenderer.flipX = false;
        }
    }

    /// <summary>
    /// Gives the same result as SwitchDir.
    /// </summary>
    public void InitSwitchDir()
    {
        if (XSpeed >= 0)
        {
            spriteRenderer.flipX = true;
        }
        else
        {
            spriteRenderer.flipX = false;
        }
    }

    private void EnemyDead()
    {
        isMove = false;
        // As in EnemyA, this stops the movement override, turns the collider off and gives an
        // upward velocity of 4 while keeping x.
        collid.enabled = false;
        rigid.velocity = new Vector2(rigid.velocity.x, 4f);
    }
}
