/*
 * Works as a bounce pad on an EnemyPoint. A player entering its trigger is put into the jump state
 * with an upward speed of 10, and the EnemyPoint on this object or a parent is enabled and, if
 * idle, set walking toward +x.
 */
using UnityEngine;

public class EnemyPointBall : MonoBehaviour
{
    private bool isGet = false;

    public void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player")&& !isGet)
        {
            // isGet blocks repeated bounces until the player leaves the trigger and
            // OnTriggerExit2D clears it.
            isGet = true;
            GameController.Instance.player.SwitchState(RioState.jump);
            GameController.Instance.player.isJump = true;
            GameController.Instance.player.isGround = false;
            GameController.Instance.player.jumpTimer = 0;
            // Only vertical speed is replaced; the player's horizontal velocity is kept.
            GameController.Instance.player.rigid.velocity=new Vector2(GameController.Instance.player.rigid.velocity.x, 10);
            EnemyPoint enemyPoint = transform.GetComponentInParent<EnemyPoint>();
            enemyPoint.enabled = true;
            if (!enemyPoint.isMove)
            {
                enemyPoint.StartMoveByBall();
            }
        }
    }

    public void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            isGet = false;
        }
    }
}
