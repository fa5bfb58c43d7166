/*
 * Runs three board behaviors selected by boardType, each on the first contact with the player,
 * guarded by isGet. For 黄板断裂, trigger entry shows the pieces, throws them apart and destroys the
 * board. For 黄板掉落, the body stays kinematic until the first collision makes it Dynamic. For
 * 绿板向左施加速度, touching the board gives the player an outside velocity, and leaving it clears that
 * velocity and re-arms the board.
 */
using UnityEngine;

public class RioBoard : MonoBehaviour
{
    public BoardType boardType;
    public Rigidbody2D[] board1Targets;
    /// <summary>
    /// Piece 0 gets this speed with x negated, and piece 1 gets it as is; for example, (2, 3)
    /// becomes (-2, 3) and (2, 3).
    /// </summary>
    public Vector2 board1TargetSpeed;
    private Rigidbody2D rigid;
    private bool isGet;
    private Player player;
    public float greenXSpeed;
    public enum BoardType
    {
        黄板断裂,
        黄板掉落,
        绿板向左施加速度,
    }
    public bool isGreen;
    private Vector2 greenSpeed;
    // Start is called before the first frame update
    void Start()
    {
        switch (boardType)
        {
            case BoardType.黄板断裂:
                break;
            case BoardType.黄板掉落:
                rigid = GetComponent<Rigidbody2D>();
                rigid.bodyType = RigidbodyType2D.Kinematic;
                break;
            case BoardType.绿板向左施加速度:
                player = GameController.Instance.player;
                break;
            default:
                break;
        }
    }

    private void FixedUpdate()
    {
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !isGet)
        {
            // isGet is set before the switch and is shared with the collision handlers, so a
            // trigger entry blocks the collision behavior even for types that do nothing here.
            isGet = true;
            switch (boardType)
            {
                case BoardType.黄板断裂:
                    for (int i = 0; i < board1Targets.Length; i++)
                    {
                        board1Targets[i].gameObject.SetActive(true);
                        // Each piece destroys itself 5 seconds after the break.
                        Destroy(board1Targets[i].gameObject,5);
                    }

                    // At least two pieces are needed, because indexes 0 and 1 are read directly.
                    board1Targets[0].velocity = new Vector2(-board1TargetSpeed.x,board1TargetSpeed.y);
                    board1Targets[1].velocity = board1TargetSpeed;
                    Destroy(gameObject);
                    break;
                case BoardType.黄板掉落:
                    break;
                case BoardType.绿板向左施加速度:
                    break;
                default:
                    break;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && !isGet)
        {
            isGet = true;
            switch (boardType)
            {
                case BoardType.黄板断裂:
                    break;
                case BoardType.黄板掉落:
                    GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                    break;
                case BoardType.绿板向左施加速度:
                    // The player's y velocity is captured at the moment of contact, and x is set
                    // to greenXSpeed. Both are handed to the player together with isOutForce.
                    greenSpeed.x = greenXSpeed;
                    greenSpeed.y = player.rigid.velocity.y;
                    player.isOutForce = true;
                    player.outForceRigidSpeed = greenSpeed;
                    break;
                default:
                    break;
            }
        }
    }

    public void OnCollisionExit2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player") && isGet)
        {
            switch (boardType)
            {
                case BoardType.黄板断裂:
                    break;
                case BoardType.黄板掉落:
                    break;
                case BoardType.绿板向左施加速度:
                    // Clearing isGet on exit lets the next landing on the board apply the velocity
                    // again.
                    isGet = false;
                    player.isOutForce = false;
                    break;
                default:
                    break;
            }
        }
    }
}
