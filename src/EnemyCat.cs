/*
 * Drives a walking enemy that spawns with an upward jump, walks at a constant horizontal speed and
 * turns around at steep obstacles. Awake makes every collider a trigger, Start launches the jump,
 * and Update makes the colliders solid again once the body starts falling, so the enemy passes
 * through ground on the way up and lands on the way down. From then on FixedUpdate probes sideways
 * each physics step and writes the horizontal velocity while keeping gravity's vertical part. The
 * enemy is destroyed once it sinks more than 10 units below GameController.screenDownY.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyCat : MonoBehaviour
{
    #region 数值相关
    public float jumpSpeed = 0;
    /// <summary>
    /// Signed walking speed in units per second: positive walks toward +x, and CheckSideCollide
    /// negates it at each wall.
    /// </summary>
    public float XSpeed = 0;
    public float waitTime = 0;
    /// <summary>
    /// Gates FixedUpdate; Start and non-ground collisions set it, EnemyDead clears it.
    /// </summary>
    private bool isMove = false;
    #endregion

    #region 组件相关
    /// <summary>
    /// Start sets the facing of element 0 only, while SwitchDir toggles every element, so the other
    /// renderers keep their scene flipX relative to it.
    /// </summary>
    public SpriteRenderer[] spriteRenderers;
    public Rigidbody2D rigid;
    /// <summary>
    /// Element 0's isTrigger marks whether the enemy is still in its rising phase; Update and
    /// CheckSideCollide both read it.
    /// </summary>
    public Collider2D[] colliders;
    public TextMesh textMesh;    
    protected ContactFilter2D contactFilter;

    /// <summary>
    /// One-slot buffer, so each Cast reports at most one hit.
    /// </summary>
    protected RaycastHit2D[] hitBuffer = new RaycastHit2D[1];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(1);
    /// <summary>
    /// Threshold on the absolute x of a hit normal. Above it the surface counts as a wall; 0.6
    /// means steeper than about 37 degrees from horizontal.
    /// </summary>
    public float minGroundNormalY = .6f;
    #endregion
    private void Awake()
    {
        SwitchColliderTrigger(true); //关闭FOX Collider的碰撞，防止起跳之前碰撞到地面
    }

    private void Start()
    {
        // Only solid colliders on layers that this object's layer collides with, per the physics
        // collision matrix, count as side hits.
        contactFilter.useTriggers = false;
        contactFilter.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
        contactFilter.useLayerMask = true;
        // An XSpeed of 0 counts as rightward here, which gives flipX true.
        if (XSpeed >= 0)
        {
            spriteRenderers[0].flipX = true;
        }
        else
        {
            spriteRenderers[0].flipX = false;
        }
        // The jump starts while the colliders are still triggers from Awake, so enabling them next
        // does not stop the enemy passing through ground until Update sees the fall.
        JumpToFloor();
        SwitchCollider(true);
        isMove = true;
    }

    private Vector2 rigidSpeed;
    private void Update()
    {
        // Example: with screenDownY at -5, the enemy is destroyed once its y drops below -15.
        if (transform.position.y < GameController.screenDownY - 10)
        {
            Destroy(gameObject);
        }
        // Negative vertical velocity marks the top of the jump, and only then do the colliders
        // turn solid so the enemy can land. The isTrigger check limits this to the rising phase.
        if(rigid.velocity.y < 0 && colliders[0].isTrigger)
        {
            SwitchColliderTrigger(false); //打开FOX Collider的碰撞
        }
    }

    private void FixedUpdate()
    {
        // Nothing moves until Start or a non-ground collision sets isMove.
        if (!isMove)
            return;
        //玩家足底需要碰地的Collision，IsTrigger为false，不参与NpcCollider的碰撞
        //npc侧面需要碰墙转向的Collider不能和玩家碰撞，应该单独新建一个collider
        CheckSideCollide(transform.right * XSpeed);
        // Vertical velocity is carried over so that gravity and the jump still act; only x is
        // forced each step.
        rigidSpeed.x = XSpeed;
        rigidSpeed.y = rigid.velocity.y;
        rigid.velocity = rigidSpeed;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Contact with anything not on layer 11 turns movement on, and ground contacts leave
        // isMove unchanged.
        if (collision.gameObject.layer != 11) //Ground
        {
            isMove = true;
        }
    }

    #region 6.14更改碰撞检测方式
    private void CheckSideCollide(Vector2 dir)
    {
        // Skipped during the trigger phase, so the rising enemy does not turn on walls it is
        // passing through.
        if (colliders[0].isTrigger)
            return;
        // Casts the body's own collider shape 0.02 units along the walking direction, so only
        // contacts just ahead are found.
        int count = rigid.Cast(dir, contactFilter, hitBuffer, 0.02f);
        hitBufferList.Clear();

        //先把能击中的到的物体的碰撞信息存储起来
        for (int i = 0; i < count; i++)
        {
            // A hit on the player, on anything tagged Ground, or on layers 9 or 11 stops
            // collecting, so such contacts never cause a turn. With the one-slot buffer this drops
            // the single hit.
            if (hitBuffer[i].collider.tag.Contains("Player") ||
                hitBuffer[i].collider.gameObject.layer == 9 ||
                hitBuffer[i].collider.tag.Contains("Ground") ||
                hitBuffer[i].collider.gameObject.layer == 11)
            {
                break;
            }
            hitBufferList.Add(hitBuffer[i]);
        }
        for (int i = 0; i < hitBufferList.Count; i++)
        {
            Vector2 currentNormal = hitBufferList[i].normal;
            Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.red, 2);
            //保障和碰撞物体间的距离不超过最小的距离 且 角度超过限定的角度
            if (Mathf.Abs(currentNormal.x) > minGroundNormalY)
            {
                // Example: a vertical wall gives normal (±1, 0), and 1 > 0.6, so the sprites flip
                // and XSpeed goes from 2 to -2. A 30-degree slope gives |x| = 0.5 and is walked
                // over.
                SwitchDir();
                XSpeed *= -1;
            }
        }
    }
    #endregion

    private void JumpToFloor()
    {
        // Replaces only the y component, so any existing horizontal velocity is kept.
        rigid.velocity = new Vector2(rigid.velocity.x, jumpSpeed);
    }

    public void SwitchCollider(bool active)
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = active;
        }
    }

    /// <summary>
    /// Sets the layer on this object and on the object of each collider, which may be a child.
    /// </summary>
    public void SwitchColliderLayer(int layer)
    {
        gameObject.layer = layer;
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].gameObject.layer = layer;
        }
    }

    public void SwitchColliderTrigger(bool istrigger)
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].isTrigger = istrigger;
        }
    }

    public void SwitchDir()
    {
        for (int i = 0; i < spriteRenderers.Length; i++)
        {
            spriteRenderers[i].flipX = !spriteRenderers[i].flipX;
        }
    }

    /// <summary>
    /// Shows a taunt from GameController and starts a two-second timer that clears and hides it.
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

    /// <summary>
    /// Stops walking and disables every collider, then sets an upward speed of 4 so the body pops
    /// up and falls through everything under gravity.
    /// </summary>
    private void EnemyDead()
    {
        isMove = false;
        SwitchCollider(false);
        rigid.velocity = new Vector2(rigid.velocity.x, 4);
    }
}
