/*
 * Runs the level-end sequence the first time the player collides with this object. The collision
 * takes control from the player, turns the listed colliders into triggers, enables finishCollider
 * and makes the player's body Static. FinishAnim then moves the player beside this object, drops
 * them to y -3.6, restores their collider and Dynamic body, and waits. When the sequence ends it
 * sets isMove, after which FixedUpdate keeps driving the player horizontally at speedX until they
 * die or finish.
 */
using DG.Tweening;
using UnityEngine;

public class FinishPoint : MonoBehaviour
{
    public float speedY;
    public float speedX;
    public Collider2D[] colliders;
    public Collider2D finishCollider;
    private bool isGet;
    private bool isMove;
    private Player player;

    private void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Only the x velocity is overwritten, and y is kept, so gravity still acts while the player
    /// walks off.
    /// </summary>
    private void FixedUpdate()
    {
        if (!Player.isDead && !Player.isFinish)
        {
            if (isMove && player != null)
                player.rigid.velocity = new Vector2(speedX, player.rigid.velocity.y);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !isGet)
        {
            isGet = true;
            player = GameController.Instance.player;
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].isTrigger = true;
            }

            finishCollider.enabled = true;

            GameController.Instance.player.isControl = false;
            player.rigid.velocity = Vector2.zero;
            player.playerRenderer.flipX = false;
            player.DisplayRigidbody(RigidbodyType2D.Static);
            FinishAnim(player.transform);
        }
    }

    /// <summary>
    /// 过关动画
    /// </summary>
    private void FinishAnim(Transform player)
    {
        RioAudioManager.Instance.PlayFinishAudio();
        player.position = new Vector3(transform.position.x-0.6f,player.position.y,player.position.z);
        // If the player is at y 2 and speedY is 4, distance is 5.6 and time is 1.4. The clamp
        // keeps time between 0 and 1.4, so a player already below -3.6 lands instantly.
        float distance = player.position.y - -3.6f;
        float time = distance / speedY;
        time = Mathf.Clamp(time,0, 1.4f);

        Sequence sequence = DOTween.Sequence();
        sequence.OnUpdate(() =>
        {
            // Killing the sequence when the player dies skips its OnComplete, so isMove never
            // turns on after a death.
            if (Player.isDead)
                sequence.Kill();
        });
        sequence.Append(player.DOMoveY(-3.6f, time).OnComplete(() => 
        { 
            Debug.Log("落到地面，时间:" + time+ "碰撞器状态：" + colliders[0].isTrigger);
            this.player.DisplayCollider(true);  this.player.DisplayRigidbody(RigidbodyType2D.Dynamic); }
        ));

        // This pads the sequence to 1.9 seconds in total; for example, a 1.4-second drop leaves a
        // 0.5-second wait.
        float finishTime = 1.9f - time;
        sequence.AppendInterval(finishTime);
        sequence.OnComplete(() => {
            isMove = true;
            Debug.Log("开始移动 " + time + "花费时间 " + finishTime + "状态："+ isMove+"是否完成：" + Player.isFinish +"是否死亡：" + Player.isDead);
        });

    }

    /// <summary>
    /// Enables or disables every listed collider, which is separate from the isTrigger change made
    /// on collision.
    /// </summary>
    public void SwitchColliders(bool active) 
    {
        for (int i = 0; i < colliders.Length; i++)
        {
            colliders[i].enabled = active;
        }
    }
}
