/*
 * Sets up scene objects in a dormant state when loaded and wakes them the first time the object
 * tagged Player enters this trigger, with the behavior chosen by triggerType. Awake runs Init,
 * which hides, disables or freezes the targets for the selected case, or loads the EnemyA prefab.
 * OnTriggerEnter2D then reverses that setup for the same case, or calls MonsterDown, YellowWood or
 * TriggerEnemy. The isGet flag makes most cases fire once, while the 触发敌方猫 case steps through a
 * pool of copies built in Init, with currentTime as the index. Init reads triggerType only in
 * Awake, so changing it later leaves the setup of the old type in place.
 */
using DG.Tweening;
using DG.Tweening.Core;
using UnityEngine;

public class EnemyTrigger : MonoBehaviour
{
    public TriggerType triggerType;
    public Transform target;
    public Transform target2;
    public Transform[] targets;
    /// <summary>
    /// Size of the pool built for the 触发敌方猫 case, counting the original target, so it is the number
    /// of times that case can release a target.
    /// </summary>
    public int triggerTimes;
    /// <summary>
    /// Index of the next entry of targetCopys to activate, which is also the number already
    /// released.
    /// </summary>
    private int currentTime;
    /// <summary>
    /// Slot 0 holds target itself; every other slot holds a clone parented under this trigger.
    /// </summary>
    private GameObject[] targetCopys;
    /// <summary>
    /// Enemies held disabled and kinematic by Init until the player enters.
    /// </summary>
    public EnemyA[] downEnemyAs;
    public int num;
    /// <summary>
    /// Duration in seconds of the tweens in MonsterDown and of the first slide in YellowWood.
    /// </summary>
    public float time;
    public float endPosY;
    public float endPosX;
    public float target2EndPosX;
    public float triggerPosX;
    /// <summary>
    /// Set once a case has fired, and blocks every later entry.
    /// </summary>
    private bool isGet;
    private GameObject enemyAPrefab;
    /// <summary>
    /// World position where TriggerEnemy spawns the EnemyA instance.
    /// </summary>
    public Vector3 enemyAPos;
    private EnemyB enemyB;
    public enum TriggerType
    {
        无,
        怪物掉落,
        机器人,
        乌龟,
        掉落敌人,
        敌人,
        黄色木板,
        触发敌人,
        触发敌方猫,
        触发死亡旗杆,
        触发若干敌人,
        EnemyC反向触发,
    }

    private void Awake()
    {
        // Init runs in Awake, so targets are already hidden or frozen before any trigger callback
        // can reach OnTriggerEnter2D.
        Init();
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    /// <summary>
    /// 初始化
    /// </summary>
    private void Init()
    {
        switch (triggerType) 
        {
            case TriggerType.无:
                break;
            case TriggerType.怪物掉落:
                break;
            case TriggerType.机器人:
                break;
            case TriggerType.乌龟:
                // The EnemyB reference is cached here because OnTriggerEnter2D re-enables the same
                // component.
                enemyB = target.GetComponent<EnemyB>();
                enemyB.enabled = false;                
                break;
            case TriggerType.掉落敌人:
                for (int i = 0; i < downEnemyAs.Length; i++)
                {
                    downEnemyAs[i].enabled = false;
                    // A kinematic body is not moved by gravity, so the enemies stay where they
                    // were placed until the trigger makes them Dynamic.
                    downEnemyAs[i].rigid.bodyType = RigidbodyType2D.Kinematic;
                }
                break;
            case TriggerType.敌人:
                // The prefab is loaded only here, so TriggerEnemy depends on Awake having run with
                // this triggerType.
                enemyAPrefab = Resources.Load<GameObject>("Enemys/EnemyA");
                break;
            case TriggerType.黄色木板:
                // The board object stays active but invisible, and YellowWood turns the renderer
                // back on.
                target.GetComponent<SpriteRenderer>().enabled = false;
                break;
            case TriggerType.触发敌人:
                target.gameObject.SetActive(false);
                break;
            case TriggerType.触发敌方猫:
                target.gameObject.SetActive(false);
                // With triggerTimes 3, slot 0 is the original target, slots 1 and 2 are clones
                // placed at the target's position, and all three start inactive.
                targetCopys = new GameObject[triggerTimes];

                for (int i = 0; i < targetCopys.Length; i++)
                {
                    if (i == 0)
                    {
                        targetCopys[i] = target.gameObject;
                    }
                    else 
                    {
                        targetCopys[i] = Instantiate(target.gameObject);
                        targetCopys[i].transform.position = target.position;
                        // Parenting the clones under this trigger means they move with it and are
                        // destroyed along with it.
                        targetCopys[i].transform.SetParent(transform);
                    }

                    targetCopys[i].SetActive(false);
                }
                currentTime = 0;

                break;
            case TriggerType.触发死亡旗杆:
                // The EnemyPoint stays disabled until the trigger enables it and calls StartMove.
                target.GetComponent<EnemyPoint>().enabled = false;
                break;
            case TriggerType.触发若干敌人:
                for (int i = 0; i < targets.Length; i++)
                {
                    targets[i].gameObject.SetActive(false);
                }
                break;
            case TriggerType.EnemyC反向触发:
                target.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Only a Player-tagged collider counts, and only while isGet is false.
        if (collision.gameObject.CompareTag("Player") && !isGet)
        {
            switch (triggerType) 
            {
                case TriggerType.无:

                    isGet = true;

                    break;
                case TriggerType.怪物掉落:

                    isGet = true;

                    MonsterDown();

                    break;
                case TriggerType.机器人:

                    isGet = true;

                    break;
                case TriggerType.乌龟:
                    isGet = true;
                    enemyB.enabled = true;
                    break;
                case TriggerType.掉落敌人:
                    isGet = true;
                    for (int i = 0; i < downEnemyAs.Length; i++)
                    {
                        downEnemyAs[i].enabled = true;
                        downEnemyAs[i].rigid.bodyType = RigidbodyType2D.Dynamic;
                    }
                    break;
                case TriggerType.敌人:

                    isGet=true;
                    TriggerEnemy();


                    break;
                case TriggerType.黄色木板:
                    isGet = true;
                    YellowWood();
                    break;
                case TriggerType.触发敌人:
                    isGet = true;
                    target.gameObject.SetActive(true);
                    break;
                case TriggerType.触发敌方猫:

                    // The first entry always releases slot 0.
                    if (currentTime == 0)
                    {
                        targetCopys[currentTime].SetActive(true);
                        currentTime++;
                        break;
                    }

                    else if (currentTime < targetCopys.Length && targetCopys[currentTime-1] == null)
                    {
                        targetCopys[currentTime].SetActive(true); 
                        currentTime++;
                        break;
                    }
                    // isGet is set only on an entry made after every copy has been released, so
                    // this case stays armed until then.
                    if (currentTime >= targetCopys.Length)
                    {
                        isGet = true;
                        Debug.Log("触发次数已到");
                    }
                    break;

                case TriggerType.触发死亡旗杆:
                    isGet = true;
                    EnemyPoint enemyPoint = target.GetComponent<EnemyPoint>();
                    enemyPoint.enabled = true;
                    enemyPoint.StartMove();
                    break;

                case TriggerType.触发若干敌人:
                    isGet = true;
                    for (int i = 0; i < targets.Length; i++)
                    {
                        targets[i].gameObject.SetActive(true);
                    }
                    break;
                case TriggerType.EnemyC反向触发:
                    // The method returns without setting isGet when the player is at or left of
                    // the trigger's x, so only an entry made while the player is to the right
                    // fires the case.
                    if (collision.gameObject.transform.position.x <= this.transform.position.x)
                        return;

                    isGet = true;
                    target.gameObject.SetActive(true);
                    break;
                default:
                    break;
            }
        }
    }

    private void MonsterDown()
    {
        // Moves target linearly to world y endPosY over time seconds, and when that finishes it
        // destroys this trigger object, not target.
        target.DOMoveY(endPosY, time).SetEase(Ease.Linear).OnComplete(() => { Destroy(gameObject); });
    }

    private void YellowWood()
    {
        target.gameObject.SetActive(true);
        target.GetComponent<SpriteRenderer>().enabled = true;
        // The second board starts its fixed 5-second slide only after the first board has arrived
        // and been destroyed, so the two move one after the other.
        target.DOMoveX(endPosX, time).SetEase(Ease.Linear).OnComplete(()=> { Destroy(target.gameObject);
            if (target2 != null)
            {
                target2.DOMoveX(target2EndPosX, 5).SetEase(Ease.Linear).OnComplete(() => { Destroy(target2.gameObject); });
            }
        });
    }

    private void TriggerEnemy()
    {
        Debug.Log("+++++");
        // The spawned enemy's XSpeed is set by sign so that it heads toward the player: a spawn to
        // the right of the player gets a negative speed, any other spawn a positive one.
        EnemyA enemyA = Instantiate(enemyAPrefab, enemyAPos, Quaternion.identity).GetComponent<EnemyA>();

        if (enemyA.transform.position.x > GameController.Instance.player.transform.position.x)
            enemyA.XSpeed = Mathf.Abs(enemyA.XSpeed) * -1;
        else
        {
            enemyA.XSpeed = Mathf.Abs(enemyA.XSpeed);
            // This mirrors the x scale of this trigger's own transform, not the spawned enemy's.
            transform.localScale = new Vector3(-transform.localScale.x, transform.localScale.y);
        }
            

        // The enemy is placed under the current level object in the hierarchy, rather than under
        // this trigger.
        enemyA.transform.SetParent(GameController.Instance.currentLevelObj.transform);
   
    }
}
