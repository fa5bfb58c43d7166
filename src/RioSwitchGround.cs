/*
 * Switches this ground's layer each physics step based on the player's height: to Default once the
 * player is 1.108 units or more above it, and to layer 14 once the player is at or below it.
 * Between those heights the layer is left as it is.
 */
using UnityEngine;

public class RioSwitchGround : MonoBehaviour
{
    private Player player;

    // Start is called before the first frame update
    void Start()
    {
        player = GameController.Instance.player;
    }

    private void FixedUpdate()
    {
        if (player.transform.position.y >= transform.position.y + 1.108f)
        {
            gameObject.layer = LayerMask.NameToLayer("Default");
        }

        if (player.transform.position.y <= transform.position.y)
        {
            if(gameObject.layer==LayerMask.NameToLayer("Default"))
                gameObject.layer = 14;
        }
    }
}
