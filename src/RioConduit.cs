/*
 * While the player stands on top of this pipe, the pipe records itself on GameController as the
 * current conduit and enables the player's down action. Leaving clears both, but only while this
 * pipe is still the one recorded, so exiting another pipe cannot undo it.
 */
using UnityEngine;

/// <summary>
/// 下水道管子：玩家站在上面时可以按下键进入
/// </summary>
public class RioConduit : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D collision)
    {
        // 只在玩家站在管口上时（接触法线从玩家朝下指向管子）
        if (collision.gameObject.CompareTag("Player") && collision.contacts[0].normal.y < -0.7f)
        {
            GameController.Instance.conduit = transform;
            GameController.Instance.player.isActiveDown = true;
        }
    }

    private void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && GameController.Instance.conduit == transform)
        {
            GameController.Instance.conduit = null;
            GameController.Instance.player.isActiveDown = false;
        }
    }
}
