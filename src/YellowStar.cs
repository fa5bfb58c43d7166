/*
 * Moves a star sideways at XSpeed, bounces it with YSpeed whenever a collision finds ground
 * beneath it, and turns it at steep surfaces. It removes itself after eight seconds, when it drops
 * below GameController.screenDownY, or when it touches the player, where it first shows text on
 * the player. CheckGround and CheckSideCollide share one two-slot hit buffer and list, and each
 * clears the list before use.
 */
using System.Collections.Generic;
using UnityEngine;

public class YellowStar : MonoBehaviour
{
    public float XSpeed;
    public float YSpeed;
    private bool isMove;
    public Vector2 rigidSpeed;
    private Rigidbody2D rigid;
    public Collider2D collider2d;
    private SpriteRenderer spriteRenderer;
    protected ContactFilter2D contactFilter;
    protected ContactFilter2D contactFilter2;
    protected RaycastHit2D[] hitBuffer = new RaycastHit2D[2];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(2);
    protected RaycastHit2D[] hitBuffer2 = new RaycastHit2D[5];
    protected List<RaycastHit2D> hitBufferList2 = new List<RaycastHit2D>(5);
    public float minGroundNormalY = .6f;

    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
        collider2d = GetComponent<Collider2D>();
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    private void Start()
    {
        isMove = true;
        Destroy(gameObject, 8f);
    }

    private void Update()
    {
        if (transform.position.y < GameController.screenDownY)
        {
            Destroy(gameObject);
        }
    }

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
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // This runs on every collision, including the one with the player, before the player
        // check.
        CheckGround();
        if (collision.gameObject.CompareTag("Player"))
        {
            GameController.Instance.player.palyerMng.DisplayTextMesh("被刺戳死。。。");
            Destroy(gameObject);
        }
    }

    private void CheckGround()
    {
        int hitCount = rigid.Cast(Vector2.down, contactFilter, hitBuffer, 0.02f);
        hitBufferList.Clear();
        for (int i = 0; i < hitCount; i++)
        {
            // Layer 11 hits are left out of the ground test.
            if (hitBuffer[i].collider.gameObject.layer != 11)
            {
                hitBufferList.Add(hitBuffer[i]);
            }
        }

        for (int i = 0; i < hitBufferList.Count; i++)
        {
            Vector2 normal = hitBufferList[i].normal;
            Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.red, 5f);
            // Only near-flat ground counts: a floor normal (0, 1) gives 1 > 0.6 and sets the
            // vertical speed to YSpeed, while a wall normal (1, 0) does not.
            if (normal.y > minGroundNormalY)
            {
                rigid.velocity = new Vector2(rigid.velocity.x, YSpeed);
            }
        }
    }

    private void CheckSideCollide(Vector2 dir)
    {
        int hitCount = rigid.Cast(dir, contactFilter, hitBuffer, 0.02f);
        hitBufferList.Clear();
        for (int i = 0; i < hitCount; i++)
        {
            // Excluded hits are skipped rather than ending the scan, so a hit in the second slot
            // can still count.
            if (!hitBuffer[i].collider.tag.Contains("Player") && hitBuffer[i].collider.gameObject.layer != 9
                                                              && hitBuffer[i].collider.gameObject.layer != 11)
            {
                hitBufferList.Add(hitBuffer[i]);
            }
        }

        for (int i = 0; i < hitBufferList.Count; i++)
        {
            Vector2 normal = hitBufferList[i].normal;
            Debug.Log("法线X:" + normal);
            Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.green, 5f);
            if (Mathf.Abs(normal.x) > minGroundNormalY)
            {
                Debug.Log("法线X:" + normal);
                spriteRenderer.flipX = !spriteRenderer.flipX;
                XSpeed *= -1;
                // Stopping at the first steep hit keeps two wall hits from reversing twice and
                // cancelling out.
                break;
            }
        }
    }

    /// <summary>
    /// These empty bodies accept DisplayTxt and EnemyDead messages sent by name and do nothing.
    /// </summary>
    private void DisplayTxt()
    {
    }

    private void EnemyDead()
    {
    }
}
