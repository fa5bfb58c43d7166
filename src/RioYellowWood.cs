/*
 * Keeps the body moving horizontally at XSpeed on each physics step, while leaving the vertical
 * velocity to physics.
 */
using UnityEngine;

public class RioYellowWood : MonoBehaviour
{
    public float XSpeed;
    private Rigidbody2D rigid;
    private Vector2 speed;

    private void Awake()
    {
        rigid = GetComponent<Rigidbody2D>();
    }

    private void FixedUpdate()
    {
        speed.x = XSpeed;
        speed.y = rigid.velocity.y;
        rigid.velocity = speed;
    }
}
