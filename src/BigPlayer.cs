/*
 * Moves a physics-driven character sideways each fixed step and ends the game when it falls below
 * the screen. FixedUpdate picks the input source by platform: arrow keys in the Windows editor, or
 * the static Player button flags on Android; on any other platform neither mover runs. Both movers
 * carry horizontal speed in rigidSpeed from step to step and hand it to the Rigidbody2D, leaving
 * vertical velocity to physics.
 */
using UnityEngine;

public class BigPlayer : MonoBehaviour
{
    private SpriteRenderer bigCatRenderer;
    public Rigidbody2D rigid;
    public float moveSpeed;
    public float moveSpeedLimit;
    /// <summary>
    /// Only x is really carried between steps; y is overwritten from the body's velocity before
    /// each write, so gravity and jumps are kept.
    /// </summary>
    public Vector2 rigidSpeed = Vector2.zero;
    public bool isForwad = true;
    private void Awake()
    {
        bigCatRenderer = GetComponent<SpriteRenderer>();
    }
    private void FixedUpdate()
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
            GroundMove2();
        else if (Application.platform == RuntimePlatform.Android)
            GroundMove3();
        // Once the body is 5 units below the screen's lower edge, the run is lost: the shared dead
        // flag is set and the mask panel is shown.
        if (transform.position.y < GameController.screenDownY - 5f)
        {
            Debug.Log("游戏结束");
            Player.isDead = true;
            CatRioUIManager.Instance.DisplayMaskInfo();
            DestroyImmediate(gameObject);
        }
    }
    private void GroundMove2()
    {
        // The sprite flip uses the direction from the previous step, because isForwad is only
        // updated further down.
        if (isForwad)
        {
            bigCatRenderer.flipX = false;
        }
        else
        {
            bigCatRenderer.flipX = true;
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            isForwad = true;
            // The speed ramps up while a key is held. With moveSpeed 4 and a step of 0.02, x gains
            // 2.5*4*0.02 = 0.2 per step.
            rigidSpeed.x += 2.5f * moveSpeed * Time.deltaTime;
        }
        else if (Input.GetKey(KeyCode.LeftArrow))
        {
            isForwad = false;
            rigidSpeed.x -= 2.5f * moveSpeed * Time.deltaTime;
        }
        else if (rigidSpeed.x > 0)
        {
            if (rigidSpeed.x < 0.1f)
            {
                rigidSpeed.x = 0;
            }
            else
            {
                // With no key held, the speed brakes at a gentler 2*moveSpeed per second. From
                // 0.25 it goes to 0.09, and the next step snaps it to 0 below 0.1.
                rigidSpeed.x -= 2f * moveSpeed * Time.deltaTime;
            }
        }
        else if (rigidSpeed.x > -0.1f)
        {
            // This branch is reached only for speeds from -0.1 up to 0, which snap to rest. Faster
            // leftward motion brakes in the else below.
            rigidSpeed.x = 0;
        }
        else
        {
            rigidSpeed.x += 2f * moveSpeed * Time.deltaTime;
        }
        // The limit is symmetric, so moveSpeedLimit must be non-negative or Clamp gets an inverted
        // range.
        rigidSpeed.x = Mathf.Clamp(rigidSpeed.x, -moveSpeedLimit, moveSpeedLimit);
        rigidSpeed.y = rigid.velocity.y;
        rigid.velocity = rigidSpeed;
    }
    private void GroundMove3()
    {
        if (isForwad)
        {
            bigCatRenderer.flipX = false;
        }
        else
        {
            bigCatRenderer.flipX = true;
        }
        if (Player.isRightBtn)
        {
            isForwad = true;
            // This is the touch-button version of GroundMove2. Acceleration is 2 rather than 2.5
            // times moveSpeed.
            rigidSpeed.x += 2f * moveSpeed * Time.deltaTime;
        }
        else if (Player.isLeftBtn)
        {
            isForwad = false;
            rigidSpeed.x -= 2f * moveSpeed * Time.deltaTime;
        }
        else if (rigidSpeed.x > 0)
        {
            if (rigidSpeed.x < 0.1f)
            {
                rigidSpeed.x = 0;
            }
            else
            {
                rigidSpeed.x -= 2f * moveSpeed * Time.deltaTime;
            }
        }
        else if (rigidSpeed.x > -0.1f)
        {
            rigidSpeed.x = 0;
        }
        else
        {
            rigidSpeed.x += 2f * moveSpeed * Time.deltaTime;
        }
        rigidSpeed.x = Mathf.Clamp(rigidSpeed.x, -moveSpeedLimit, moveSpeedLimit);
        rigidSpeed.y = rigid.velocity.y;
        rigid.velocity = rigidSpeed;
    }
}
