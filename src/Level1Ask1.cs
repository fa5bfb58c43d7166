/*
 * Moves a block up with the player while the player keeps rising after a head hit, the same
 * behaviour as the 上移 type of Level1Ask. It is checked every frame and ignores the player's shared
 * isTrigger flag.
 */
using UnityEngine;

public class Level1Ask1 : MonoBehaviour
{
    bool IsTranslate = false;

    Transform player;
    Player playerScript;

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player").transform;
        playerScript = player.GetComponent<Player>();
    }

    // Update is called once per frame
    void Update()
    {
        if (IsTranslate)
        {
            // Height is set 1.06665 units above the player's pivot each frame; tracking stops on
            // the first frame the player's vertical speed is not positive.
            transform.position = new Vector3(transform.position.x, player.position.y + 1.066650F, transform.position.z);

            if (playerScript.rigid.velocity.y <= 0)
            {
                IsTranslate = false;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {

    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name.Contains("Head"))
        {
            IsTranslate = true;
        }
    }
    private void OnTriggerExit2D(Collider2D collision)
    {

    }
    private void OnTriggerStay2D(Collider2D collision)
    {

    }
}
