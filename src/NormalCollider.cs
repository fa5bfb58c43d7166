/*
 * Gives a child collider one of two behaviours, chosen by colliderType. EnemyB检测 colliders whose
 * name contains BA react to the player by messaging their parent: SwitchBB on the first touch,
 * then SwitchBA with a signed strength. When this object is on layer 12, they also kill layer-11
 * objects or break brown ones by message. EnemyD跳跃检测 colliders act as triggers that make the
 * parent EnemyD jump when the player enters while it is grounded.
 */
using System;
using UnityEngine;

public class NormalCollider : MonoBehaviour
{
    public ColliderType colliderType;
    private bool isGet;
    private EnemyD enemyD;

    public enum ColliderType
    {
        EnemyB检测,
        EnemyD跳跃检测
    }

    // Start is called before the first frame update
    private void Start()
    {
        switch (colliderType)
        {
            case ColliderType.EnemyB检测:
                break;
            case ColliderType.EnemyD跳跃检测:
                // Only this type needs the parent EnemyD; for the other type, enemyD stays null.
                enemyD = GetComponentInParent<EnemyD>();
                break;
        }
    }

    // Update is called once per frame
    private void Update()
    {
    }

    ContactPoint2D[] contacts;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        switch (colliderType)
        {
            case ColliderType.EnemyB检测:
                if (transform.name.Contains("BA"))
                {
                    if (collision.gameObject.CompareTag("Player"))
                    {
                        GameController.Instance.player.isCollision = true;
                        // isGet is never reset, so the upward force and SwitchBB happen only on
                        // the first player contact.
                        if (!isGet)
                        {
                            isGet = true;
                            GameController.Instance.player.AddUpForce(10);
                            transform.parent.gameObject.SendMessage("SwitchBB");
                        }
                        else
                        {
                            // Every branch below breaks, so only the first contact point decides
                            // the message.
                            contacts = collision.contacts;
                            for (int i = 0; i < contacts.Length; i++)
                            {
                                Debug.DrawRay(contacts[i].point, contacts[i].normal, Color.yellow, 10);
                                Debug.Log(contacts[i].normal);
                                // A contact right of this collider's x sends a negative value, and
                                // one left of or equal to it sends a positive value. A normal y
                                // below -0.6 raises the size from 1 to 12; for example, point x
                                // 3.2 against x 3.0 with normal (0, -0.9) sends -12.
                                if (contacts[i].point.x > transform.position.x)
                                {
                                    Debug.Log("往左");
                                    if (contacts[i].normal.y < -.6f)
                                    {
                                        transform.parent.gameObject.SendMessage("SwitchBA", -12);
                                    }
                                    else
                                    {
                                        transform.parent.gameObject.SendMessage("SwitchBA", -1);
                                    }

                                    break;
                                }

                                Debug.Log("往右");
                                if (contacts[i].normal.y < -.6f)
                                {
                                    transform.parent.gameObject.SendMessage("SwitchBA", 12);
                                }
                                else
                                {
                                    transform.parent.gameObject.SendMessage("SwitchBA", 1);
                                }

                                break;
                            }
                        }
                    }

                    // This check runs for any colliding object, player or not.
                    if (collision.gameObject.layer == 11)
                    {
                        if (this.gameObject.layer == 12)
                            //如果是紫色块
                        {
                            RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.enemyBkillEnemy);
                            collision.gameObject.SendMessage("EnemyDead");
                        }
                    }
                    else if (collision.gameObject.name.Contains("brown") && this.gameObject.layer == 12)
                    {
                        // Any exception from the DestroyBrock message is swallowed.
                        try
                        {
                            collision.gameObject.SendMessage("DestroyBrock");
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                break;
            case ColliderType.EnemyD跳跃检测:
                break;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        switch (colliderType)
        {
            case ColliderType.EnemyB检测:
                break;
            case ColliderType.EnemyD跳跃检测:
                if (collision.gameObject.CompareTag("Player") && enemyD.isGround)
                {
                    // Only the vertical speed is set, to 14, so the EnemyD keeps its horizontal
                    // motion.
                    enemyD.rigid.velocity = new Vector2(enemyD.rigid.velocity.x, 14);
                }

                break;
        }
    }
}
