/*
 * Implements a single configurable question-style block whose AskType, set in the inspector, picks
 * both its start-up setup and how it reacts to the player. Start finds the player and calls
 * InitAsk, which makes the block solid or a hidden, invisible trigger and loads the prefab it will
 * release. OnTriggerEnter2D handles a hit from the player's head: it pays out a coin, spawns an
 * item or enemy that rises out of the block, or starts the block following the player upward.
 * Hidden variants also cast their own collider downward to confirm a real strike from below before
 * revealing themselves. FixedUpdate waits until the player comes within 5 units on x, then drives
 * the rising block and the repeating mushroom trap. isGet and the player's shared isTrigger flag
 * stop a block from being triggered twice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Level1Ask : MonoBehaviour
{
    /// <summary>
    /// Read once in InitAsk to set up collider, visibility and prefab, then again in every callback
    /// to choose a branch; changing it after Start skips that setup.
    /// </summary>
    public AskType Type;
    /// <summary>
    /// Coin prefab spawned by every coin payout; each copy only plays a short upward tween and is
    /// then destroyed.
    /// </summary>
    public GameObject coin;
    public GameObject enemy;
    public GameObject mushroom;

    /// <summary>
    /// Loaded in InitAsk only for 星星; stays null for every other type.
    /// </summary>
    GameObject starA;
    /// <summary>
    /// For 花, InitAsk replaces this with a loaded prefab. For P图标 and 隐藏金币与触发器 it is the
    /// inspector-assigned scene object, which is activated on reveal.
    /// </summary>
    public GameObject target;
    /// <summary>
    /// Loaded in InitAsk for 隐藏金币踩上销毁 and spawned as a short-lived effect when that block is
    /// destroyed.
    /// </summary>
    public GameObject soil;
    /// <summary>
    /// Sprite swapped in once the block has been used, and the sprite hidden blocks show when they
    /// are revealed.
    /// </summary>
    public Sprite finishSprite;

    /// <summary>
    /// True while a 上移 block tracks the player's height; set by a head hit and cleared in
    /// FixedUpdate.
    /// </summary>
    bool IsTranslate = false;

    Transform player;
    Player playerScript;

    SpriteRenderer spriteRenderer;
    Collider2D collider2d;
    /// <summary>
    /// Fixed five-slot buffer reused by every Cast, so each probe reports at most five hits; any
    /// further contacts are dropped.
    /// </summary>
    protected RaycastHit2D[] hitBuffer = new RaycastHit2D[5];
    /// <summary>
    /// Copy of the valid entries of hitBuffer, rebuilt before each scan so stale hits from an
    /// earlier cast are never read.
    /// </summary>
    protected List<RaycastHit2D> hitBufferList = new List<RaycastHit2D>(5);

    protected ContactFilter2D contactFilter;

    /// <summary>
    /// Threshold on a hit normal's y part. With 0.6, a normal of (0, 1) passes, while (0.8, 0.6)
    /// fails because the test is strict.
    /// </summary>
    public float minGroundNormalY = 0.6f;

    /// <summary>
    /// Latched true by the first successful reveal or payout; every branch that checks it returns
    /// early afterwards, so each block pays out once.
    /// </summary>
    bool isGet;
    /// <summary>
    /// Latched true once the player comes close on x. It is never cleared, so FixedUpdate logic
    /// stays active from then on.
    /// </summary>
    bool isCheck;

    /// <summary>
    /// Stops the stand-and-break branch in OnCollisionEnter2D from running twice before Destroy
    /// takes effect.
    /// </summary>
    bool isCollision;



    // Start is called before the first frame update
    void Start()
    {
        // Needs exactly one object tagged Player with a Player component; if none exists, Start
        // throws and the block never initialises.
        player = GameObject.FindGameObjectWithTag("Player").transform;
        playerScript = player.GetComponent<Player>();
        spriteRenderer = GetComponent<SpriteRenderer>();
        collider2d = GetComponent<Collider2D>();
        // Must run after the renderer and collider are fetched, because InitAsk writes to both of
        // them.
        InitAsk();
    }

    // Update is called once per frame
    void Update()
    {
    }
    private void FixedUpdate()
    {

        if (!isCheck)
        {
            // Activation distance: a block at x = 20 switches on once the player's x goes above
            // 15. Moving back to the left does not switch it off.
            if (player.position.x > transform.position.x - 5)
            {
                isCheck = true;
            }
        }

        if (!isCheck)
        {
            return;
        }

        // Only a 上移 block that has been hit moves here; IsTranslate is set in OnTriggerEnter2D.
        if (Type == AskType.上移)
        {
            if (IsTranslate)
            {
                // Keeps the block 1.06665 units above the player's pivot, so it rides up with the
                // jump instead of stopping the head.
                transform.position = new Vector3(transform.position.x, player.position.y + 1.066650F, transform.position.z);

                // Tracking ends on the first step where the player stops rising. The block stays
                // where it was last placed, and x and z are never changed.
                if (playerScript.rigid.velocity.y <= 0)
                {
                    IsTranslate = false;
                }
            }
        }

        // A hidden poison-mushroom block probes for a strike from below on every physics step
        // instead of waiting for a trigger callback.
        if (Type == AskType.隐藏毒蘑菇)
        {
            CheckSideCollide(-transform.up);
            return;
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("Player"))
        {
            switch (Type)
            {
                // These types get no reaction to solid contact; they react only in
                // OnTriggerEnter2D.
                case AskType.金币:
                case AskType.隐藏金币:
                case AskType.隐藏毒蘑菇:
                case AskType.毒蘑菇:
                case AskType.红蘑菇:
                case AskType.敌人:
                case AskType.上移:
                case AskType.隐藏一个毒蘑菇:
                    break;
                // A 隐藏金币踩上销毁 block is solid only after its hidden coin has been revealed, so this
                // branch covers standing on it afterwards.
                case AskType.隐藏金币踩上销毁:
                    {
                        if (isCollision)
                        {
                            return;
                        }
                        // Casts a short 0.02 distance upward to find what is resting on top of the
                        // block.
                        int count = collider2d.Cast(transform.up, contactFilter, hitBuffer, 0.02f);
                        hitBufferList.Clear();
                        for (int i = 0; i < count; i++)
                        {
                            hitBufferList.Add(hitBuffer[i]);
                        }

                        for (int i = 0; i < hitBufferList.Count; i++)
                        {
                            if (hitBufferList[i].collider.gameObject.CompareTag("Player"))
                            {
                                var nd = hitBufferList[i].normal;
                                Debug.Log("法线X:" + nd);
                                Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.green, 10f);
                                // A normal with y below -0.6 means the player surface touched
                                // faces downward, that is the player's underside sitting on top of
                                // the block.
                                if (nd.y < -minGroundNormalY)
                                {
                                    // The contact must also lie below the player's pivot, which
                                    // rules out touches from the side near the top edge.
                                    if (hitBufferList[i].point.y < player.position.y)
                                    {
                                        RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockBreak);
                                        Debug.Log("碰撞名称" + hitBufferList[i].collider.name + "法线X:" + nd + "碰撞点：" + hitBufferList[i].point);
                                        Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.red, 10f);

                                        isCollision = true;
                                        // The effect copy is removed after 1.5 seconds on its own,
                                        // because this block is destroyed on the next line and
                                        // cannot clean it up.
                                        Destroy(Instantiate(soil, transform.position, Quaternion.identity), 1.5F);
                                        Destroy(gameObject);
                                        return;
                                    }
                                }
                            }
                        }

                        break;
                    }
            }
        }


    }

    /// <summary>
    /// Sets up the block by type. Hidden kinds become invisible triggers so the player passes
    /// through them until a strike from below.
    /// </summary>
    void InitAsk()
    {
        switch (Type)
        {
            // Every path here sets isTrigger explicitly, so the inspector setting does not matter
            // for this type.
            case AskType.金币:
                collider2d.isTrigger = false;
                break;
            case AskType.隐藏金币:
            case AskType.隐藏金币与触发器:
                collider2d.isTrigger = true;
                spriteRenderer.enabled = false;
                break;
            case AskType.隐藏毒蘑菇:
                collider2d.isTrigger = true;
                spriteRenderer.enabled = false;
                // Overwrites any inspector-assigned mushroom with the loaded prefab;
                // CreateOnePurpleMush relies on this load.
                mushroom = Resources.Load<GameObject>("Enemys/PurpleMush");
                break;
            case AskType.红蘑菇:
                collider2d.isTrigger = false;
                mushroom = Resources.Load<GameObject>("Enemys/RedMush");
                break;
            case AskType.敌人:
                collider2d.isTrigger = false;
                enemy = Resources.Load<GameObject>("Enemys/EnemyA");
                break;
            // 毒蘑菇 and 上移 keep the collider and renderer exactly as the scene sets them.
            case AskType.毒蘑菇:
                break;
            case AskType.上移:
                break;
            case AskType.隐藏一个毒蘑菇:
                collider2d.isTrigger = true;
                spriteRenderer.enabled = false;
                mushroom = Resources.Load<GameObject>("Enemys/PurpleMush");
                break;
            case AskType.隐藏金币踩上销毁:
                // Still a trigger at this point; the coin reveal in OnTriggerEnter2D makes it
                // solid so that the player can later stand on it.
                soil = Resources.Load<GameObject>("Effect/SiolEffect2");
                collider2d.isTrigger = true;
                spriteRenderer.enabled = false;
                break;
            case AskType.星星:
                collider2d.isTrigger = false;
                starA = Resources.Load<GameObject>("Enemys/StarA");
                break;
            case AskType.花:
                collider2d.isTrigger = false;
                target = Resources.Load<GameObject>("Enemys/flower");
                break;
            // No load here: P图标 uses the scene object already assigned to target.
            case AskType.P图标:
                collider2d.isTrigger = false;
                break;
            case AskType.敌人D:
                collider2d.isTrigger = false;
                enemy = Resources.Load<GameObject>("Enemys/EnemyD");
                break;
            default:
                break;
        }
    }


    void OnTriggerEnter2D(Collider2D collision)
    {
        // isTrigger on the player is shared by all these blocks and set true by each reveal, so
        // while it stays true every block ignores head triggers.
        if (!playerScript.isTrigger)
        {
            // Only colliders whose object name contains "Head" count as a hit; other parts of the
            // player are ignored here.
            if (collision.name.Contains("Head"))
            {
                switch (Type)
                {
                    // Visible solid coin block: pays out as soon as the head trigger fires, with
                    // no direction check.
                    case AskType.金币:
                        if (isGet)
                        {
                            return;
                        }
                        RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockCoin);
                        playerScript.isTrigger = true;
                        isGet = true;
                        // Spawned 0.1 units further along z so it renders at a different depth
                        // from the block, then rises 2.7 units over 0.5 s and destroys itself.
                        var coinCopy = Instantiate(coin, transform.position + Vector3.forward * .1f, Quaternion.identity).transform;
                        coinCopy.DOMoveY(coinCopy.position.y + 2.7F, .5f).OnComplete(() =>
                        {
                            Destroy(coinCopy.gameObject);
                        });
                        spriteRenderer.sprite = finishSprite;
                        spriteRenderer.enabled = true;
                        // Both counters are raised together; the GuiKe reveal further down raises
                        // neither.
                        GameController.Instance.Coin++;
                        RioGamePanel.getCoinNum++;
                        break;
                    case AskType.隐藏金币:
                    case AskType.隐藏金币踩上销毁:
                        if (isGet)
                        {
                            return;
                        }
                        // For hidden blocks the trigger alone is not trusted. This casts 0.02
                        // units downward and checks that the player is really below and moving up.
                        int count = collider2d.Cast(-transform.up, contactFilter, hitBuffer, 0.02f);
                        hitBufferList.Clear();
                        for (int i = 0; i < count; i++)
                        {
                            hitBufferList.Add(hitBuffer[i]);
                        }
                        for (int i = 0; i < hitBufferList.Count; i++)
                        {
                            if (hitBufferList[i].collider.gameObject.CompareTag("Player"))
                            {
                                var nd = hitBufferList[i].normal;
                                Debug.Log("法线X:" + nd);
                                Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.green, 2f);
                                // A normal y above 0.6 means the block touched the player's
                                // upward-facing top, and velocity y above 0 means the player is
                                // jumping. If either fails, nothing is latched, so a later trigger
                                // can try again.
                                if (nd.y > minGroundNormalY && playerScript.rigid.velocity.y > 0)
                                {
                                    if (hitBufferList[i].point.y > player.position.y)
                                    {
                                        RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockCoin);
                                        Debug.Log("碰撞名称" + hitBufferList[i].collider.name + "法线X:" + nd + "碰撞点：" + hitBufferList[i].point);
                                        Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.red, 10f);

                                        isGet = true;
                                        GameController.Instance.Coin++;
                                        RioGamePanel.getCoinNum++;
                                        // The revealed block becomes solid so it acts as a normal
                                        // platform from now on.
                                        collider2d.isTrigger = false;
                                        playerScript.isTrigger = true;
                                        // Reflects vertical speed to bounce the player off, so 8
                                        // becomes -8. Zeroing jumpTimer is done together with this
                                        // bounce.
                                        playerScript.rigid.velocity = new Vector2(playerScript.rigid.velocity.x, -playerScript.rigid.velocity.y);
                                        playerScript.jumpTimer = 0;
                                        var coinCopy1 = Instantiate(coin, transform.position + Vector3.forward * .1f, Quaternion.identity).transform;
                                        coinCopy1.DOMoveY(coinCopy1.position.y + 2.7F, .5f).OnComplete(() =>
                                        {
                                            Destroy(coinCopy1.gameObject);
                                        });
                                        spriteRenderer.sprite = finishSprite;
                                        spriteRenderer.enabled = true;
                                        return;
                                    }
                                }
                            }
                        }
                        break;
                    // Same strike test as the hidden coin, but it releases one purple mushroom
                    // instead of a coin.
                    case AskType.隐藏一个毒蘑菇:
                        if (isGet)
                        {
                            return;
                        }
                        int count2 = collider2d.Cast(-transform.up, contactFilter, hitBuffer, 0.02f);
                        hitBufferList.Clear();
                        for (int i = 0; i < count2; i++)
                        {
                            hitBufferList.Add(hitBuffer[i]);
                        }
                        for (int i = 0; i < hitBufferList.Count; i++)
                        {
                            if (hitBufferList[i].collider.gameObject.CompareTag("Player"))
                            {
                                var nd = hitBufferList[i].normal;
                                Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.green, 2f);
                                if (nd.y > minGroundNormalY && playerScript.rigid.velocity.y > 0)
                                {
                                    if (hitBufferList[i].point.y > player.position.y)
                                    {
                                        RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockMush);
                                        Debug.Log("碰撞名称" + hitBufferList[i].collider.name + "法线X:" + nd);
                                        Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.red, 10f);

                                        isGet = true;
                                        collider2d.isTrigger = false;
                                        playerScript.isTrigger = true;
                                        playerScript.rigid.velocity = new Vector2(playerScript.rigid.velocity.x, -playerScript.rigid.velocity.y);
                                        playerScript.jumpTimer = 0;
                                        isGet = true;
                                        spriteRenderer.sprite = finishSprite;
                                        spriteRenderer.enabled = true;
                                        CreateOnePurpleMush();

                                        return;
                                    }
                                }
                            }
                        }
                        break;
                    case AskType.红蘑菇:
                        if (isGet)
                        {
                            return;
                        }
                        RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockMush);
                        playerScript.isTrigger = true;
                        isGet = true;
                        Debug.Log("生成红蘑菇");
                        // The mushroom is parented to the current level object so that it belongs
                        // to the level rather than to this block.
                        var mushCopy = Instantiate(mushroom, transform.position + Vector3.forward * .1f, Quaternion.identity).transform;
                        Debug.Log(mushCopy.gameObject + "---" + mushCopy.transform.position);
                        mushCopy.SetParent(GameController.Instance.currentLevelObj.transform);
                        var mush = mushCopy.GetComponent<Mushroom>();
                        // Collider and Mushroom script stay off while it rises, so it cannot move
                        // or be collected while still inside the block.
                        mush.collider2d.enabled = false;
                        mush.enabled = false;
                        // Rises to one unit above the block's centre in 0.5 s. The callback then
                        // sets z to -0.1 and turns the collider and script back on.
                        mushCopy.DOMoveY(transform.position.y + 1, .5f).OnComplete(() =>
                        {
                            mushCopy.position = new Vector3(mushCopy.position.x, mushCopy.position.y, -.1f);
                            mush.collider2d.enabled = true;
                            mush.enabled = true;
                        });
                        spriteRenderer.sprite = finishSprite;
                        break;
                    case AskType.敌人:
                        if (isGet)
                        {
                            return;
                        }
                        RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockMush);
                        playerScript.isTrigger = true;
                        isGet = true;
                        // The enemy starts 0.5 units below the block's centre so it emerges from
                        // inside instead of appearing on top.
                        var enemyCopy = Instantiate(enemy, transform.position - Vector3.up * .5f + Vector3.forward * .1f, Quaternion.identity).transform;
                        enemyCopy.SetParent(GameController.Instance.currentLevelObj.transform);
                        var ea = enemyCopy.GetComponent<EnemyA>();
                        // Flips facing and negates XSpeed together so that sprite and movement
                        // stay in step.
                        ea.SwitchDir();
                        ea.XSpeed *= -1;
                        ea.SwitchCollider(false);
                        ea.enabled = false;
                        // waitTime is zeroed before the rise; the script and collider are turned
                        // back on and z is reset to 0 once the enemy is 0.5 units above the block.
                        ea.waitTime = 0;
                        enemyCopy.DOMoveY(transform.position.y + .5f, .5f).OnComplete(() =>
                        {
                            ea.enabled = true;
                            ea.SwitchCollider(true);
                            enemyCopy.position = new Vector3(enemyCopy.position.x, enemyCopy.position.y, 0);
                        });
                        spriteRenderer.sprite = finishSprite;
                        break;
                    // There is no isGet guard here: every head hit re-arms the rise, and
                    // FixedUpdate does the actual moving.
                    case AskType.上移:
                        Debug.Log("上移");
                        playerScript.isTrigger = true;
                        IsTranslate = true;
                        break;
                    case AskType.星星:
                        if (isGet)
                        {
                            return;
                        }
                        RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockMush);
                        playerScript.isTrigger = true;
                        isGet = true;
                        // Same rise-then-enable pattern as the red mushroom, using the YellowStar
                        // component's collider.
                        var starACopy = Instantiate(starA, transform.position + Vector3.forward * .1f, Quaternion.identity).transform;
                        starACopy.SetParent(GameController.Instance.currentLevelObj.transform);
                        var starA_ = starACopy.GetComponent<YellowStar>();
                        starA_.collider2d.enabled = false;
                        starA_.enabled = false;
                        starACopy.DOMoveY(transform.position.y + 1, .5f).OnComplete(() =>
                        {
                            starACopy.position = new Vector3(starACopy.position.x, starACopy.position.y, -.1f);
                            starA_.collider2d.enabled = true;
                            starA_.enabled = true;
                        });
                        spriteRenderer.sprite = finishSprite;
                        break;
                    case AskType.花:
                        if (isGet)
                        {
                            return;
                        }
                        isGet = true;
                        RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockMush);
                        playerScript.isTrigger = true;
                        // The flower's Collider2D is turned on only when its 0.95-unit rise
                        // finishes, so it cannot be touched while emerging.
                        var flowerCopy = Instantiate(target, transform.position + Vector3.forward * .1f, Quaternion.identity).transform;
                        flowerCopy.SetParent(GameController.Instance.currentLevelObj.transform);
                        flowerCopy.DOMoveY(transform.position.y + .95F, .5f).OnComplete(() =>
                        {
                            flowerCopy.GetComponent<Collider2D>().enabled = true;
                        });
                        spriteRenderer.sprite = finishSprite;
                        break;
                    case AskType.P图标:
                        if (isGet)
                        {
                            return;
                        }
                        isGet = true;
                        RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockMush);
                        playerScript.isTrigger = true;
                        // Activates and moves the existing scene object instead of instantiating a
                        // new one, so this branch can run only once per target.
                        target.SetActive(true);
                        target.transform.DOMoveY(transform.position.y + .95F, .5f).OnComplete(() =>
                        {
                            target.GetComponent<Collider2D>().enabled = true;
                        });
                        spriteRenderer.sprite = finishSprite;
                        break;
                    case AskType.敌人D:
                        if (isGet)
                        {
                            return;
                        }
                        RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockMush);
                        playerScript.isTrigger = true;
                        isGet = true;
                        var enemyCopyD = Instantiate(enemy, transform.position + Vector3.forward * .1f, Quaternion.identity).transform;
                        enemyCopyD.SetParent(GameController.Instance.currentLevelObj.transform);
                        var enemyD = enemyCopyD.GetComponent<EnemyD>();
                        enemyD.collid.enabled = false;
                        // Abs forces XSpeed positive whatever sign the prefab had; InitSwitchDir
                        // is called right after that.
                        enemyD.XSpeed = Mathf.Abs(enemyD.XSpeed);
                        enemyD.InitSwitchDir();
                        enemyD.enabled = false;
                        // This rise is tweened through the Rigidbody2D to 1.15 units above the
                        // block; the callback enables the collider and script and resets z to 0.
                        enemyCopyD.GetComponent<Rigidbody2D>().DOMoveY(transform.position.y + 1.15f, .5f).OnComplete(() =>
                        {
                            enemyD.collid.enabled = true;
                            enemyD.enabled = true;
                            enemyCopyD.position = new Vector3(enemyCopyD.position.x, enemyCopyD.position.y, 0);
                        });

                        spriteRenderer.sprite = finishSprite;
                        break;
                    // Hidden coin plus a side effect: after a confirmed strike from below it also
                    // activates the inspector-assigned target.
                    case AskType.隐藏金币与触发器:
                        if (isGet)
                        {
                            return;
                        }
                        int count3 = collider2d.Cast(-transform.up, contactFilter, hitBuffer, 0.02f);
                        hitBufferList.Clear();
                        for (int i = 0; i < count3; i++)
                        {
                            hitBufferList.Add(hitBuffer[i]);
                        }
                        for (int i = 0; i < hitBufferList.Count; i++)
                        {
                            if (hitBufferList[i].collider.gameObject.CompareTag("Player"))
                            {
                                var nd = hitBufferList[i].normal;
                                Debug.Log("法线X:" + nd);
                                Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.green, 2f);
                                if (nd.y > minGroundNormalY && playerScript.rigid.velocity.y > 0)
                                {
                                    if (hitBufferList[i].point.y > player.position.y)
                                    {
                                        RioAudioManager.Instance.PlayEnemyAudio(RioAudioManager.brockCoin);
                                        Debug.Log("碰撞名称" + hitBufferList[i].collider.name + "法线X:" + nd + "碰撞点：" + hitBufferList[i].point);
                                        Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.red, 10f);

                                        isGet = true;
                                        GameController.Instance.Coin++;
                                        RioGamePanel.getCoinNum++;
                                        collider2d.isTrigger = false;
                                        playerScript.isTrigger = true;
                                        playerScript.rigid.velocity = new Vector2(playerScript.rigid.velocity.x, -playerScript.rigid.velocity.y);
                                        playerScript.jumpTimer = 0;
                                        var coinCopy3 = Instantiate(coin, transform.position + Vector3.forward * .1f, Quaternion.identity).transform;
                                        coinCopy3.DOMoveY(coinCopy3.position.y + 2.7F, .5f).OnComplete(() =>
                                        {
                                            Destroy(coinCopy3.gameObject);
                                        });
                                        spriteRenderer.sprite = finishSprite;
                                        spriteRenderer.enabled = true;
                                        target.SetActive(true);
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
        // Checked apart from the player gate above, so an object tagged GuiKe reveals a hidden
        // coin even while the player's isTrigger is true.
        if (collision.tag == "GuiKe")
        {
            if (Type == AskType.隐藏金币)
            {
                if (!isGet)
                {
                    // Reveals the block and makes it solid with a coin effect, but plays no sound
                    // and adds nothing to either coin counter.
                    isGet = true;
                    collider2d.isTrigger = false;
                    var coinCopy2 = Instantiate(coin, transform.position + Vector3.forward * .1f, Quaternion.identity).transform;
                    coinCopy2.DOMoveY(coinCopy2.position.y + 2.7F, .5f).OnComplete(() =>
                    {
                        Destroy(coinCopy2.gameObject);
                    });

                    spriteRenderer.sprite = finishSprite;
                    spriteRenderer.enabled = true;
                }
            }
        }
    }


    /// <summary>
    /// 检查侧边碰撞，隐藏逻辑
    /// </summary>
    void CheckSideCollide(Vector2 dir)
    {
        // Called from FixedUpdate every physics step once the block is active; isGet makes every
        // later call return at once.
        if (isGet)
        {
            return;
        }
        int count = collider2d.Cast(dir, contactFilter, hitBuffer, 0.02f);
        hitBufferList.Clear();
        for (int i = 0; i < count; i++)
        {
            hitBufferList.Add(hitBuffer[i]);
        }
        for (int i = 0; i < hitBufferList.Count; i++)
        {
            if (hitBufferList[i].collider.gameObject.CompareTag("Player"))
            {
                var nd = hitBufferList[i].normal;
                Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.green, 2f);
                // Same tests as the hidden coin: the player's top touched, the player moving
                // upward, and the contact above the player's pivot.
                if (nd.y > minGroundNormalY && playerScript.rigid.velocity.y > 0)
                {
                    if (hitBufferList[i].point.y > player.position.y)
                    {
                        Debug.Log("碰撞名称" + hitBufferList[i].collider.name + "法线X:" + nd);
                        Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.red, 10f);

                        isGet = true;
                        collider2d.isTrigger = false;
                        playerScript.isTrigger = true;
                        playerScript.rigid.velocity = new Vector2(playerScript.rigid.velocity.x, -playerScript.rigid.velocity.y);
                        playerScript.jumpTimer = 0;
                        isGet = true;
                        spriteRenderer.sprite = finishSprite;
                        spriteRenderer.enabled = true;
                        // Starts an endless stream of mushrooms rather than one; the stream ends
                        // only when the player dies.
                        StartCoroutine(CreateMush());
                        return;
                    }
                }
            }
        }
    }
    /// <summary>
    /// 检查下方碰撞，获取金币
    /// </summary>
    void HideCoin(Vector2 dir)
    {
        // Repeats the hidden-coin reveal for any cast direction, but raises neither coin counter.
        if (isGet)
        {
            return;
        }
        int count = collider2d.Cast(dir, contactFilter, hitBuffer, 0.02f);
        hitBufferList.Clear();
        for (int i = 0; i < count; i++)
        {
            hitBufferList.Add(hitBuffer[i]);
        }
        for (int i = 0; i < hitBufferList.Count; i++)
        {
            if (hitBufferList[i].collider.gameObject.CompareTag("Player"))
            {
                var nd = hitBufferList[i].normal;
                Debug.Log("法线X:" + nd);
                Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.green, 2f);
                if (nd.y > minGroundNormalY && playerScript.rigid.velocity.y > 0)
                {
                    if (hitBufferList[i].point.y > player.position.y)
                    {
                        Debug.Log("碰撞名称" + hitBufferList[i].collider.name + "法线X:" + nd + "碰撞点：" + hitBufferList[i].point);
                        Debug.DrawRay(hitBufferList[i].point, hitBufferList[i].normal, Color.red, 10f);

                        isGet = true;
                        collider2d.isTrigger = false;
                        playerScript.isTrigger = true;
                        // Same bounce as the hidden coin: vertical speed is reflected and
                        // jumpTimer reset.
                        playerScript.rigid.velocity = new Vector2(playerScript.rigid.velocity.x, -playerScript.rigid.velocity.y);
                        playerScript.jumpTimer = 0;
                        isGet = true;
                        var coinCopy1 = Instantiate(coin, transform.position + Vector3.forward * .1f, Quaternion.identity).transform;
                        coinCopy1.DOMoveY(coinCopy1.position.y + 2.7F, .5f).OnComplete(() =>
                        {
                            Destroy(coinCopy1.gameObject);
                        });
                        spriteRenderer.sprite = finishSprite;
                        spriteRenderer.enabled = true;

                        return;
                    }
                }
            }
        }
    }



    /// <summary>
    /// Spawns a mushroom right away, then one every 0.55 s: over 2 s that gives spawns at 0, 0.55,
    /// 1.1 and 1.65.
    /// </summary>
    IEnumerator CreateMush()
    {
        // Player.isDead is checked before each spawn, so the loop stops as soon as the player
        // dies. As a coroutine it also stops if this block is disabled or destroyed.
        while (!Player.isDead)
        {
            CreateOnePurpleMush();
            yield return new WaitForSeconds(.55f);
        }
    }
    void CreateOnePurpleMush()
    {
        // Uses the prefab loaded in InitAsk; for types that load no mushroom prefab, the mushroom
        // field is whatever the inspector set.
        var mushCopy = Instantiate(mushroom, transform.position + Vector3.forward * .1f, Quaternion.identity).transform;
        mushCopy.SetParent(GameController.Instance.currentLevelObj.transform);
        var mush = mushCopy.GetComponent<Mushroom>();
        mush.collider2d.enabled = false;
        mush.enabled = false;
        // The rise ends one unit above the block; only then do z, the collider and the Mushroom
        // script change, so the mushroom stays passive until it clears the block.
        mushCopy.DOMoveY(transform.position.y + 1, .5f).OnComplete(() =>
        {
            mushCopy.position = new Vector3(mushCopy.position.x, mushCopy.position.y, -.1f);
            mush.collider2d.enabled = true;
            mush.enabled = true;
        });

    }
}
