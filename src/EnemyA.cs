/*
 * Walks a ground enemy left or right at a fixed horizontal speed, turns it round when a short cast
 * ahead meets a steep surface, and removes it once it drops below GameController.screenDownY.
 * Start sets up the contact filter and facing, then a coroutine holds the enemy still for waitTime
 * seconds unless an earlier collision releases it. After that, FixedUpdate overwrites the x
 * velocity each step while physics keeps control of y. Touching a RedMush outside level 1 swaps
 * the enemy for an EnemyABig prefab moving the same way. EnemyDead has no caller here and is
 * reached by name, as NormalCollider's SendMessage does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class EnemyA : MonoBehaviour
{
    public float XSpeed;
    public float waitTime = 0f;
    private bool isMove;
    public SpriteRenderer[] spriteRenderers;
    public Rigidbody2D rigid;
    public Collider2D[] colliders;
    public TextMesh textMesh;
    protected ContactFilter2D contactFilter;
    /// <summary>
    /// The buffer has one slot, so each cast reports at most the first hit.
    /// </summary>
    protected RaycastHit2D[] hitBuffer = new RaycastHit2D[1];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(1);
    public float minGroundNormalY = .6f;
    private Vector2 rigidSpeed;

    private bool isGet;

    private void Start()
    {
        contactFilter.useTriggers = false;
        // The casts only hit layers that this object's layer is set to collide with.
        contactFilter.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
        contactFilter.useLayerMask = true;
        // The sign of XSpeed picks the facing: positive gives flipX true, and zero or negative
        // gives false.
        SwitchDir(Math.Sign(XSpeed));
        SwitchCollider(true);
        StartCoroutine(WaitTime());
    }

    private void Update()
    {
        if (transform.position.y < GameController.screenDownY)
        {
            Destroy(gameObject);
        }
    }

    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(waitTime);
        // A collision with any layer other than 11 may already have set isMove before the wait
        // ends.
        isMove = true;
    }

    private void FixedUpdate()
    {
        if (!isMove)
        {
            return;
        }

        CheckSideCollide(transform.right * XSpeed);

        rigidSpeed.x = XSpeed;
        // Taking y from the current velocity lets gravity act, while x is forced on every step.
        rigidSpeed.y = rigid.velocity.y;
        rigid.velocity = rigidSpeed;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Touching anything not on layer 11 starts movement before waitTime runs out.
        if (collision.gameObject.layer != 11)
        {
            isMove = true;
        }

        if (collision.gameObject.name.Contains("RedMush") && GameController.currentLevelId != 1 && !isGet)
        {
            isGet = true;
            Destroy(collision.gameObject);
            var bigEnemy = Instantiate(Resources.Load<GameObject>("Enemys/EnemyABig"),
                transform.position + Vector3.up * .87f, Quaternion.identity).GetComponent<Rigidbody2D>();
            bigEnemy.transform.SetParent(GameController.Instance.currentLevelObj.transform);
            // flipX true means walking right, so the big enemy gets +|XSpeed|, otherwise
            // -|XSpeed|. For example, XSpeed -2 while facing right gives velocity x 2.
            if (spriteRenderers[0].flipX)
            {
                bigEnemy.GetComponent<SpriteRenderer>().flipX = true;
                bigEnemy.velocity = new Vector2(Mathf.Abs(XSpeed), rigid.velocity.y);
            }
            else
            {
                bigEnemy.GetComponent<SpriteRenderer>().flipX = false;
                bigEnemy.velocity = new Vector2(-Mathf.Abs(XSpeed), rigid.velocity.y);
            }

            // The big enemy removes itself after 5 seconds.
            Destroy(bigEnemy.gameObject, 5f);
            Destroy(gameObject);
        }
    }

    private void CheckSideCollide(Vector2 dir)
    {
        int hitCount = rigid.Cast(dir, contactFilter, hitBuffer, 0.02f);
        hitBufferList.Clear();
        for (int i = 0; i < hitCount; i++)
        {
            // A hit on a Player-tagged collider or on layer 9 or 11 ends the scan, so that object
            // never turns the enemy.
            if (hitBuffer[i].collider.tag.Contains("Player") || hitBuffer[i].collider.gameObject.layer == 9 ||
                hitBuffer[i].collider.gameObject.layer == 11)
            {
                break;
            }

            hitBufferList.Add(hitBuffer[i]);
        }

        for (int i = 0; i < hitBufferList.Count; i++)
        {
            Vector2 normal = hitBufferList[i].normal;
            Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.green, 10f);
            // Only steep surfaces count: a wall normal (-1, 0) gives 1 > 0.6 and reverses, while a
            // floor normal (0, 1) gives 0 and does not.
            if (Mathf.Abs(normal.x) > minGroundNormalY)
            {
                SwitchDir();
                XSpeed *= -1;
            }
        }
    }

    public void SwitchDir(int dir)
    {
        if (dir > 0)
        {
            foreach (var t in spriteRenderers)
            {
                t.flipX = true;
            }
        }
        else
        {
            foreach (var t in spriteRenderers)
            {
                t.flipX = false;
            }
        }
    }

    public void SwitchDir()
    {
        foreach (var t in spriteRenderers)
        {
            t.flipX = !t.flipX;
        }
    }

    /// <summary>
    /// This differs from SwitchDir(int) at zero: XSpeed 0 gives flipX true here, but SwitchDir(0)
    /// gives false.
    /// </summary>
    public void SwitchDirection()
    {
        if (XSpeed >= 0)
        {
            foreach (var t in spriteRenderers)
            {
                t.flipX = true;
            }
        }
        else
        {
            foreach (var t in spriteRenderers)
            {
                t.flipX = false;
            }
        }
    }

    private void DisplayTxt()
    {
        // Shows a taunt line from GameController for two seconds, after which HideTextMesh clears
        // and hides it.
        textMesh.text = GameController.Instance.GetTauntWords();
        textMesh.gameObject.SetActive(true);
        StartCoroutine(HideTextMesh());
    }

    IEnumerator HideTextMesh()
    {
        yield return new WaitForSeconds(2f);
        textMesh.text = "";
        textMesh.gameObject.SetActive(false);
    }

    public void SwitchCollider(bool active)
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = active;
        }
    }

    private void EnemyDead()
    {
        // With isMove cleared, FixedUpdate stops overriding velocity, and with colliders off the
        // enemy rises at 4 and then falls through everything until Update destroys it below
        // screenDownY.
        isMove = false;
        SwitchCollider(false);
        rigid.velocity = new Vector2(rigid.velocity.x, 4);
    }
}
