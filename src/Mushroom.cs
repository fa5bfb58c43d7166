/*
 * Moves a mushroom sideways at XSpeed, reverses it on steep surfaces, removes it below
 * GameController.screenDownY, and gives each MushroomType its effect on the player. Start runs
 * InitMushroom before enabling movement, so the tag and target prefab are set before any collision
 * is handled. Purple tags the mushroom Death and makes it vanish on player contact. Red outside
 * level 1 replaces the player with a BigCat prefab, while in level 1 it only shows text.
 */
using System.Collections.Generic;
using UnityEngine;

public class Mushroom : MonoBehaviour
{
    public MushroomType mushroomType;
    public float XSpeed;
    private bool isMove;
    public Rigidbody2D rigid;
    public Collider2D collider2d;
    private Vector2 rigidSpeed;
    protected ContactFilter2D contactFilter;
    protected RaycastHit2D[] hitBuffer = new RaycastHit2D[1];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(1);
    public float minGroundNormalY = .6f;
    public GameObject target;

    private void Start()
    {
        // This must come before the collider is enabled, since the collision handler relies on the
        // tag and target it sets.
        InitMushroom();
        isMove = true;
        collider2d.enabled = true;
    }

    private void Update()
    {
        if (transform.position.y < GameController.screenDownY)
        {
            Destroy(gameObject);
        }
    }

    private void FixedUpdate()
    {
        if (!isMove)
        {
            return;
        }

        CheckSideCollide(transform.right * XSpeed);
        rigidSpeed.x = XSpeed;
        rigidSpeed.y = rigid.velocity.y;
        rigid.velocity = rigidSpeed;
    }

    public void InitMushroom()
    {
        switch (mushroomType)
        {
            case MushroomType.棕色:
            case MushroomType.绿色:
                break;
            case MushroomType.紫色:
                gameObject.tag = "Death";
                break;
            case MushroomType.红色:
                if (GameController.currentLevelId == 1)
                {
                    break;
                }

                // target is loaded only outside level 1, and the collision handler leaves level 1
                // early before using it.
                target = Resources.Load<GameObject>("Enemys/BigCat");
                break;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            switch (mushroomType)
            {
                case MushroomType.棕色:
                case MushroomType.绿色:
                    break;
                case MushroomType.紫色:
                    Destroy(gameObject);
                    break;
                case MushroomType.红色:
                    if (GameController.currentLevelId == 1)
                    {
                        // In level 1 the mushroom only shows text on the player and disappears.
                        GameController.Instance.player.palyerMng.DisplayTextMesh("好难吃。。。");
                        Destroy(gameObject);
                        break;
                    }

                    // The player is hidden and its physics stopped, and the loaded prefab spawns
                    // 0.6 units above the player inside the current level object.
                    GameController.Instance.player.HideAndStopPhysics();
                    Instantiate(target, GameController.Instance.player.transform.position + Vector3.up * .6f,
                        Quaternion.identity).transform.SetParent(GameController.Instance.currentLevelObj.transform);
                    Destroy(gameObject);
                    break;
            }
        }
    }

    private void CheckSideCollide(Vector2 dir)
    {
        int hitCount = rigid.Cast(dir, contactFilter, hitBuffer, 0.02f);
        hitBufferList.Clear();
        for (int i = 0; i < hitCount; i++)
        {
            // This uses the same stop list as EnemyRobot: player, layer 9, Ground tag, Mush names
            // and layer 11.
            if (hitBuffer[i].collider.tag.Contains("Player") || hitBuffer[i].collider.gameObject.layer == 9 ||
                hitBuffer[i].collider.tag.Contains("Ground") || hitBuffer[i].collider.name.Contains("Mush") ||
                hitBuffer[i].collider.gameObject.layer == 11)
            {
                break;
            }

            hitBufferList.Add(hitBuffer[i]);
        }

        for (int i = 0; i < hitBufferList.Count; i++)
        {
            Vector2 normal = hitBufferList[i].normal;
            Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.green, 2f);
            if (Mathf.Abs(normal.x) > minGroundNormalY)
            {
                // Turning is done by negating the x scale instead of flipping a sprite.
                transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y);
                XSpeed *= -1;
            }
        }
    }
}
