/*
 * Gives each block one behaviour chosen by brockType. Depending on the type, it breaks, spills
 * coins or releases a star when hit from below; drops or breaks when stood on; breaks under a
 * heavy object; or kills the player with a spike. Start caches components and the tagged Player
 * script, then InitBrock loads only the prefabs the chosen type needs, which the trigger and
 * collision handlers later use. isGet makes each one-off effect happen once per block and
 * isCollision does the same for stand-on effects.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum BrockType
{
    普通, 掉落, 若干金币, 星星, 重压销毁, 尖刀, 踩上销毁
}
public class Brock : MonoBehaviour
{
    public BrockType brockType;
    public GameObject soil;
    public GameObject coin;
    public GameObject starA;
    private GameObject knife;
    private Collider2D collider2d;
    private SpriteRenderer spriteRenderer;
    public Sprite finishSprite;
    private Player playerScript;
    /// <summary>
    /// A cast records at most three hits; any further contacts in the same cast are dropped.
    /// </summary>
    protected RaycastHit2D[] hitBuffer = new RaycastHit2D[3];
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(3);
    /// <summary>
    /// The player must be on top: the hit normal's y must be below minus this. With 0.6, a flat
    /// contact with y of -1 passes and a steep side with y of -0.5 fails.
    /// </summary>
    public float minGroundNormalY = 0.6f;
    protected ContactFilter2D contactFilter;
    private bool isGet;
    //碰撞中
    private bool isCollision;
    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        collider2d = GetComponent<Collider2D>();
        playerScript = GameObject.FindGameObjectWithTag("Player").GetComponent<Player>();
        InitBrock();
    }
    private void Update()
    {
    }
    /// <summary>
    /// The effect prefab depends on the level: level 3 uses SiolEffect2, level 6 uses SiolEffect3,
    /// and any other level uses SiolEffect.
    /// </summary>
    private void InitBrock()
    {
        switch (brockType)
        {
            case BrockType.普通:
                if (GameController.currentLevelId == 3)
                {
                    soil = Resources.Load<GameObject>("Effect/SiolEffect2");
                }
                else if (GameController.currentLevelId == 1)
                {
                    soil = Resources.Load<GameObject>("Effect/SiolEffect");
                }
                else if (GameController.currentLevelId == 6)
                {
                    soil = Resources.Load<GameObject>("Effect/SiolEffect3");
                }
                else
                {
                    soil = Resources.Load<GameObject>("Effect/SiolEffect");
                }
                break;
            case BrockType.星星:
                starA = Resources.Load<GameObject>("Enemys/StarA");

                break;
            case BrockType.掉落:
                break;
            case BrockType.若干金币:
                break;
            case BrockType.重压销毁:
                if (GameController.currentLevelId == 3)
                {
                    soil = Resources.Load<GameObject>("Effect/SiolEffect2");
                }
                else if (GameController.currentLevelId == 1)
                {
                    soil = Resources.Load<GameObject>("Effect/SiolEffect");
                }
                else if (GameController.currentLevelId == 6)
                {
                    soil = Resources.Load<GameObject>("Effect/SiolEffect3");
                }
                else
                {
                    soil = Resources.Load<GameObject>("Effect/SiolEffect");
                }
                break;
            case BrockType.尖刀:
                // The spike is created as a hidden child, one unit forward in z, and is shown only
                // when the player touches the block.
                knife = Instantiate(Resources.Load<GameObject>("Enemys/Ci"), transform);
                knife.SetActive(false);
                knife.transform.localPosition = Vector3.zero + Vector3.forward;
                break;
            case BrockType.踩上销毁:
                // This type has no level-6 branch, so level 6 falls through to the default
                // SiolEffect.
                if (GameController.currentLevelId == 3)
                {
                    soil = Resources.Load<GameObject>("Effect/SiolEffect2");
                }
                else if (GameController.currentLevelId == 1)
                {
                    soil = Resources.Load<GameObject>("Effect/SiolEffect");
                }
                
                else
                {
                    soil = Resources.Load<GameObject>("Effect/SiolEffect");
                }
                break;
            default:
                break;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        //头部碰撞
        if (collision.name.Contains("Head") && !playerScript.isTrigger)
        {
            switch (brockType)
            {
                case BrockType.普通:
                    if (!isGet)
                    {
                        //砖块破碎声音
                        RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockBreak);
                        playerScript.isTrigger = true;
                        isGet = true;
                        Destroy(Instantiate(soil, transform.position, Quaternion.identity), 1.5f);
                        spriteRenderer.enabled = false;
                        // The sprite is hidden at once, and the object lives another 0.1 s before
                        // removal.
                        Destroy(gameObject, 0.1f);

                    }
                    break;
                case BrockType.掉落:
                    break;
                case BrockType.若干金币:
                    if (!isGet)
                    {
                        playerScript.isTrigger = true;
                        isGet = true;
                        StartCoroutine(SomeCoin());
                        // The block stays in place with its finished sprite, so the coin coroutine
                        // keeps running on it.
                        spriteRenderer.sprite = finishSprite;
                    }
                    break;
                case BrockType.星星:
                    if (isGet)
                    {
                        return;
                    }
                    //蘑菇音效
                    RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockMush);
                    playerScript.isTrigger = true;
                    isGet = true;
                    // The star starts 0.1 behind the block in z and is parented to the current
                    // level object. Its collider and script stay off while it rises 1 unit in 0.5
                    // s. After that it is moved in front to z -0.1 and becomes active.
                    Transform staraCopy = Instantiate(starA, transform.position + Vector3.forward * 0.1f, Quaternion.identity).transform;
                    staraCopy.SetParent(GameController.Instance.currentLevelObj.transform);
                    YellowStar stara = staraCopy.GetComponent<YellowStar>();
                    stara.collider2d.enabled = false;
                    stara.enabled = false;
                    staraCopy.DOMoveY(transform.position.y + 1f, 0.5f).OnComplete(()=> {
                        staraCopy.position = new Vector3(staraCopy.position.x, staraCopy.position.y, -0.1f);
                        stara.collider2d.enabled = true;
                        stara.enabled = true;
                    });
                    spriteRenderer.sprite = finishSprite;
                    break;
                case BrockType.重压销毁:
                    break;
                case BrockType.尖刀:
                    break;
                case BrockType.踩上销毁:
                    break;
                default:
                    break;
            }
        }
        //重物伤害到砖块
        if (collision.gameObject.name.Contains("Big") && brockType == BrockType.重压销毁 && !isGet)
        {
            //砖块破碎声音
            RioAudioManager.Instance.PlayBrockEffectAudio();
            isGet = true;
            Destroy(Instantiate(soil, transform.position, Quaternion.identity), 1.5f);
            spriteRenderer.enabled = false;
            Destroy(gameObject);
        }
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            switch (brockType)
            {
                case BrockType.普通:
                    break;
                case BrockType.掉落:
                    if (isCollision) return;
                        //只查询prefab的父级带有碰撞体的
                        int count = collider2d.Cast(transform.up, contactFilter, hitBuffer, 0.02f);
                        hitBufferList.Clear();
                        //把射线碰撞到的刚体组件加入到hitBufferList
                        for (int i = 0; i < count; i++)
                        {
                            hitBufferList.Add(hitBuffer[i]);
                        }

                        for (int i = 0; i < hitBufferList.Count; i++)
                        {
                            //在这里对所有碰撞的垂直方向的单位向量进行处理
                            if (hitBufferList[i].collider.gameObject.CompareTag("Player"))
                            {
                                Vector2 currentNormal = hitBufferList[i].normal;
                                Debug.Log("法线X:" + currentNormal);
                                Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.green, 10);
                                if (currentNormal.y < -minGroundNormalY)
                                {
                                    if (hitBufferList[i].point.y < playerScript.transform.position.y)
                                    {
                                        //落下
                                        isCollision = true;
                                        // Switching to Dynamic lets gravity drop the block, and
                                        // the block is removed 5 s later. isCollision stops the
                                        // cast from running again.
                                        GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
                                        Destroy(gameObject, 5f);
                                        return;
                                    }
                                }
                            }
                        }
                    break;
                case BrockType.若干金币:
                    break;
                case BrockType.星星:
                    break;
                case BrockType.重压销毁:
                    break;
                case BrockType.尖刀:
                    if (!collision.gameObject.CompareTag("Player"))
                        return;
                        // The shared dead flag keeps the spike from killing the player twice.
                        if(!Player.isDead)
                        {
                            
                            playerScript.isCollision = true;
                            knife.SetActive(true);
                            playerScript.PlayerDead();
                        }
                    break;
                case BrockType.踩上销毁:
                    if (isCollision) return;
                    //只查询prefab的父级带有碰撞体的
                    count = collider2d.Cast(transform.up, contactFilter, hitBuffer, 0.02f);
                    hitBufferList.Clear();
                    //把射线碰撞到的刚体组件加入到hitBufferList
                    for (int i = 0; i < count; i++)
                    {
                        hitBufferList.Add(hitBuffer[i]);
                    }

                    for (int i = 0; i < hitBufferList.Count; i++)
                    {
                        //在这里对所有碰撞的垂直方向的单位向量进行处理
                        if (hitBufferList[i].collider.gameObject.CompareTag("Player"))
                        {
                            Vector2 currentNormal = hitBufferList[i].normal;
                            Debug.Log("法线X:" + currentNormal);
                            Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.green, 10);
                            if (currentNormal.y < -minGroundNormalY)
                            {
                                if (hitBufferList[i].point.y < playerScript.transform.position.y)
                                {
                                    RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockBreak);
                                    Debug.Log("碰撞名称" + hitBufferList[i].collider.name + "法线X:" + currentNormal+"碰撞点："+ hitBufferList[i].point);
                                    Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.red, 10);
                                    isCollision = true;
                                    // This uses the same on-top test as 掉落, but the block breaks
                                    // with the soil effect instead of falling.
                                    Destroy(Instantiate(soil, transform.position, Quaternion.identity), 1.5f);
                                    Destroy(gameObject);
                                    return;
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            }

        }
    }
    /// <summary>
    /// Spawns 35 red coins, one every 0.1 s, over about 3.5 s. Each coin rises 2.7 units in 0.5 s
    /// and is then destroyed, so about five are visible at once.
    /// </summary>
    IEnumerator SomeCoin()
    {
        int count = 35;
        while (count > 0)
        {
            Transform coinCopy = Instantiate(coin, transform.position + Vector3.forward * 0.1f, Quaternion.identity).transform;
            coinCopy.GetComponent<SpriteRenderer>().color = Color.red;
            coinCopy.DOMoveY(coinCopy.position.y + 2.7f, 0.5f).OnComplete(()=> {
                Destroy(coinCopy.gameObject);
            });
            yield return new WaitForSeconds(0.1f);
            count--;
        }
    }
    /// <summary>
    /// Plays the same break sequence as a head hit on a 普通 block. It depends on soil, which
    /// InitBrock loads only for the 普通, 重压销毁 and 踩上销毁 types.
    /// </summary>
    private void DestroyBrock()
    {
        Debug.Log(GameController.currentLevelId);
        //砖块破碎声音
        RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockBreak);
        Destroy(Instantiate(soil, transform.position, Quaternion.identity), 1.5f);
        spriteRenderer.enabled = false;
        Destroy(gameObject, 0.1f);
    }
}
