/*
 * Drives a walking enemy that can start with a jump, walks at XSpeed, and faces by the sign of
 * XSpeed, turning at steep obstacles found by a short sideways cast each physics step. When it
 * touches an object whose name contains RedMush outside level 1, it is replaced by a big enemy
 * loaded from Resources. The big enemy keeps this one's facing and speed and lives for five
 * seconds. isGround tracks landings made with zero vertical speed, and the enemy is destroyed once
 * it drops below screenDownY plus destroyPosY.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyD : MonoBehaviour
{
    public float jumpSpeed = 0;
    [HideInInspector]public Rigidbody2D rigid;
    /// <summary>
    /// ActiveColllider enables this collider after half a second; nothing here disables it.
    /// </summary>
    public Collider2D collid;
    private SpriteRenderer spriteRenderer;
    public TextMesh textMesh;
    protected ContactFilter2D contactFilter;

    /// <summary>
    /// Offset added to GameController.screenDownY; the default of -10 removes the enemy 10 units
    /// below that line.
    /// </summary>
    public float destroyPosY = -10;

    public float XSpeed = 0;
    public bool isJump = true;
    /// <summary>
    /// Set on a collision entered with vertical speed of exactly 0, and cleared on any collision
    /// exit, so leaving one of two touching colliders clears it.
    /// </summary>
    [HideInInspector]public bool isGround = false;

    protected RaycastHit2D[] hitBuffer = new RaycastHit2D[1];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(1);
    public float minGroundNormalY = .6f;

    private bool isMove = false;

    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        contactFilter.useTriggers = false;
        contactFilter.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
        contactFilter.useLayerMask = true;
        if (isJump)
        {
            JumpToFloor();
        }
        isMove = true;
    }

    public void ActiveColllider()
    {
        // Invoke finds the method by its string name, so renaming OpenCollider would stop the
        // collider from ever being enabled.
        Invoke("OpenCollider",.5f);
    }
    private void OpenCollider()
    {
        collid.enabled = true;
    }
    private Vector2 rigidSpeed;


    private void FixedUpdate()
    {
        if (!isMove)
        {
            return;
        }
        CheckSideCollide(transform.right * XSpeed);
        rigidSpeed.x = XSpeed;
        rigidSpeed.y = rigid.velocity.y;
        rigid.velocity = rigidSpeed;

        // Example: with screenDownY at -5 and destroyPosY at -10, the enemy is destroyed below y
        // -15.
        if (transform.position.y < GameController.screenDownY + destroyPosY)
        {
            Destroy(gameObject);
        }
    }

 
    private void CheckSideCollide(Vector2 dir)
    {
        int count = rigid.Cast(dir, contactFilter, hitBuffer, 0.02f);
        hitBufferList.Clear();

        //先把能击中的到的物体的碰撞信息存储起来
        for (int i = 0; i < count; i++)
        {
            // Also stops on names containing Mush, so mushrooms never turn the enemy; they are
            // handled in OnCollisionEnter2D instead.
            if (hitBuffer[i].collider.tag.Contains("Player") ||
                hitBuffer[i].collider.gameObject.layer == 9 ||
                hitBuffer[i].collider.tag.Contains("Ground") ||
                hitBuffer[i].collider.gameObject.layer == 11||
                hitBuffer[i].collider.name.Contains("Mush"))
            {
                break;
            }
            hitBufferList.Add(hitBuffer[i]);
        }
        for (int i = 0; i < hitBufferList.Count; i++)
        {
            Vector2 currentNormal = hitBufferList[i].normal;
            Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.green, 2);
            //保障和碰撞物体间的距离不超过最小的距离 且 角度超过限定的角度
            if (Mathf.Abs(currentNormal.x) > minGroundNormalY)
            {
                // Speed is negated before SwitchDir because SwitchDir reads the new sign. For
                // example, XSpeed -2 becomes 2, so flipX becomes true.
                XSpeed *= -1;
                SwitchDir();
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer != 11) //Ground
        {
            isMove = true;
        }
        // On level 1 the mushroom contact does nothing.
        if (collision.gameObject.name.Contains("RedMush")&&GameController.currentLevelId!=1)
        {
            Destroy(collision.gameObject);
            // The big enemy is spawned 0.87 units above this enemy's position and kept under the
            // current level object.
            Rigidbody2D bigEnemyD = Instantiate(Resources.Load<GameObject>("Enemys/EnemyABig"),
                transform.position + Vector3.up * .87f , Quaternion.identity).GetComponent<Rigidbody2D>();
            bigEnemyD.transform.SetParent(GameController.Instance.currentLevelObj.transform);
            // flipX true is what SwitchDir sets for XSpeed >= 0, so the big enemy then moves at
            // +|XSpeed|, and otherwise at -|XSpeed|. Example: XSpeed -3 with flipX false gives
            // velocity x -3.
            if (spriteRenderer.flipX)
            {
                bigEnemyD.GetComponent<SpriteRenderer>().flipX = true;
                bigEnemyD.velocity = new Vector2(Mathf.Abs(XSpeed), rigid.velocity.y);
            }
            else
            {
                bigEnemyD.GetComponent<SpriteRenderer>().flipX = false;
                bigEnemyD.velocity = new Vector2(-Mathf.Abs(XSpeed), rigid.velocity.y);
            }
            // Both destroys are deferred to the end of the frame, so the isGround check below
            // still runs.
            Destroy(bigEnemyD.gameObject, 5f);
            Destroy(gameObject);
        }
        // Exact zero comparison: a landing reported with a small leftover vertical speed leaves
        // isGround false.
        if (rigid.velocity.y ==0)
        {
            isGround = true;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        isGround = false;
    }

    private void JumpToFloor()
    {
        rigid.velocity = new Vector2(rigid.velocity.x, jumpSpeed);
    }

    /// <summary>
    /// Shows a taunt from GameController and hides it again after two seconds.
    /// </summary>
    private void DisplayTxt()
    {
        textMesh.text = GameController.Instance.GetTauntWords();
        textMesh.gameObject.SetActive(true);
        StartCoroutine(HideTextMesh());
    }

    IEnumerator HideTextMesh()
    {
        yield return new WaitForSeconds(2);
        textMesh.text = "";
        textMesh.gameObject.SetActive(false);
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
    /// Sets facing from the sign of XSpeed, counting 0 as rightward, the same way SwitchDir does.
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
}
