/*
 * Moves a platform vertically at a constant speed through Rigidbody2D.MovePosition on each physics
 * step. When it passes targetPosY in its direction of travel, it is placed at -targetPosY, so it
 * loops.
 */
using UnityEngine;

public class PhysicsWood : MonoBehaviour
{
    private Rigidbody2D rigid;
    public Direction direction;
    public float targetPosY;
    public float speed;
    public enum Direction
    {
        上,
        下
    }

    private void Awake()
    {
        rigid=GetComponent<Rigidbody2D>();
        // The sign of speed is forced by direction, so the sign entered in the inspector does not
        // matter.
        if(direction==Direction.上)
            speed= Mathf.Abs(speed);
        else
            speed=-Mathf.Abs(speed);
    }

    private void FixedUpdate()
    {
        rigid.MovePosition(transform.position + Vector3.up * Time.fixedDeltaTime * speed);

        switch (direction)
        {
            case Direction.上:
                if (transform.position.y > targetPosY)
                {
                    // With targetPosY 5 and direction 上, the platform rising past y 5 is placed
                    // back at y -5.
                    transform.position = new Vector3(transform.position.x, -targetPosY, transform.position.z);
                }

                break;
            case Direction.下:
                if (transform.position.y < targetPosY)
                {
                    transform.position = new Vector3(transform.position.x, -targetPosY, transform.position.z);
                }
                break;
            default:
                break;
        }
    }
}
