/*
 * Moves a hazard in a straight line from its start to endPos over time seconds with a linear
 * DOTween tween, and destroys it when the tween completes. Touching it as the player kills the
 * player once and shows a fixed message for two seconds. FixedUpdate removes it early if it falls
 * more than 10 units below GameController.screenDownY.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyE : MonoBehaviour
{
    Rigidbody2D rigid;
    private SpriteRenderer spriteRenderer;
    protected ContactFilter2D contactFilter;
    /// <summary>
    /// World position that the tween moves to; time is the duration in seconds.
    /// </summary>
    public Vector3 endPos;
    public float time;

    protected RaycastHit2D[] hitBuffer = new RaycastHit2D[1];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(1);
    /// <summary>
    /// Surfaces whose normal has |x| above 0.6, steeper than about 37 degrees, count as walls in
    /// CheckSideCollide.
    /// </summary>
    float minGroundNormalY = .6f;

    private float destroyPosY = -10;
    public TextMesh textMesh;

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
        isMove = true;
        MoveAnim();
    }

    /// <summary>
    /// Set on the first player touch, so PlayerDead and the message run only once.
    /// </summary>
    private bool isGet = false;

    private Vector2 rigidSpeed;

    private void FixedUpdate()
    {
        if (transform.position.y < GameController.screenDownY + destroyPosY)
        {
            Destroy(gameObject);
        }
    }

    private void CheckSideCollide(Vector2 dir)
    {
        // Casts the body's shape 0.02 units along dir into a one-slot buffer, so at most one hit
        // is examined.
        int count = rigid.Cast(dir, contactFilter, hitBuffer, 0.02f);
        hitBufferList.Clear();

        //先把能击中的到的物体的碰撞信息存储起来
        for (int i = 0; i < count; i++)
        {
            // The player, anything tagged Ground, layers 9 and 11, and names containing Mush end
            // collection, so none of them count as walls.
            if (hitBuffer[i].collider.tag.Contains("Player") ||
                hitBuffer[i].collider.gameObject.layer == 9 ||
                hitBuffer[i].collider.tag.Contains("Ground") ||
                hitBuffer[i].collider.gameObject.layer == 11 ||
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
                SwitchDir();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !isGet)
        {
            isGet = true;
            GameController.Instance.player.PlayerDead();
            DisplayTxt("任务完成！");
        }
    }

    void MoveAnim()
    {
        // A linear ease keeps a constant speed; for example, a 10-unit path with time 5 moves 2
        // units per second. OnComplete destroys the object on arrival.
        transform.DOMove(endPos, time).SetEase(Ease.Linear).OnComplete(delegate {
            Destroy(gameObject);
        });
    }

    #region 文字显示
    /// <summary>
    /// Shows the text and starts a two-second timer that clears and hides it again.
    /// </summary>
    private void DisplayTxt(string content)
    {
        textMesh.text = content;
        textMesh.gameObject.SetActive(true);
        StartCoroutine(HideTextMesh());
    }

    IEnumerator HideTextMesh()
    {
        yield return new WaitForSeconds(2);
        textMesh.text = "";
        textMesh.gameObject.SetActive(false);
    }
    #endregion

    public void SwitchDir()
    {
    }

    public void InitSwitchDir()
    {
    }

}
