using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 乌龟：行走，踩后变成龟壳（子物体 BA 检测），再碰龟壳则滑行
/// </summary>
public class EnemyB : MonoBehaviour
{
    public float XSpeed;
    public SpriteRenderer[] spriteRenderers;
    public Rigidbody2D rigid;
    public Collider2D[] colliders; // 行走时的碰撞器，变成龟壳后关闭
    public TextMesh textMesh;
    protected ContactFilter2D contactFilter;
    protected RaycastHit2D[] hitBuffer = new RaycastHit2D[1];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(1);
    public float minGroundNormalY = .6f;
    private Vector2 rigidSpeed;
    private bool isMove = true;

    private void Start()
    {
        contactFilter.useTriggers = false;
        contactFilter.SetLayerMask(Physics2D.GetLayerCollisionMask(gameObject.layer));
        contactFilter.useLayerMask = true;
        SwitchDir((int)XSpeed);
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

        CheckSideCollide(Vector2.right * XSpeed);

        rigidSpeed.x = XSpeed;
        rigidSpeed.y = rigid.velocity.y;
        rigid.velocity = rigidSpeed;
    }

    private void CheckSideCollide(Vector2 dir)
    {
        int hitCount = rigid.Cast(dir, contactFilter, hitBuffer, 0.02f);
        hitBufferList.Clear();
        for (int i = 0; i < hitCount; i++)
        {
            if (hitBuffer[i].collider.tag.Contains("Player") || hitBuffer[i].collider.gameObject.layer == 9 ||
                hitBuffer[i].collider.gameObject.layer == 11)
            {
                break;
            }

            hitBufferList.Add(hitBuffer[i]);
        }

        for (int i = 0; i < hitBufferList.Count; i++)
        {
            if (Mathf.Abs(hitBufferList[i].normal.x) > minGroundNormalY)
            {
                XSpeed *= -1;
                SwitchDir((int)XSpeed);
            }
        }
    }

    public void SwitchDir(int dir)
    {
        foreach (var t in spriteRenderers)
        {
            t.flipX = dir > 0;
        }
    }

    //被踩：变成静止的龟壳
    private void SwitchBB()
    {
        isMove = false;
        SwitchCollider(false);
        rigid.velocity = new Vector2(0, rigid.velocity.y);
    }

    //龟壳被踢：按速度滑行（正负为方向）
    private void SwitchBA(int speed)
    {
        XSpeed = speed;
        isMove = true;
        SwitchDir(speed);
    }

    public void SwitchCollider(bool active)
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = active;
        }
    }

    private void DisplayTxt()
    {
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

    private void EnemyDead()
    {
        isMove = false;
        SwitchCollider(false);
        rigid.velocity = new Vector2(rigid.velocity.x, 4);
    }
}
