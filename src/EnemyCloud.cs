/*
 * Runs a cloud that kills the player on the first touch. Entering its trigger swaps in the
 * laughing sprite, calls PlayerDead and shows a taunt for five seconds. The hidden type starts
 * with its renderer off and reveals itself at that moment, and isGet makes the effect fire only
 * once per cloud.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EnemyCloud : MonoBehaviour
{
    public enum CloudType
    {
        普通 = 0,
        隐藏的云
    }

    public CloudType cloudType = CloudType.普通;
    private SpriteRenderer spriteRenderer;
    private TextMesh textMesh;
    private bool isGet;

    public Sprite laughSprite;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Takes the first TextMesh on this object or its children and clears it, so nothing shows
        // before a touch.
        textMesh = transform.GetComponentInChildren<TextMesh>();
        textMesh.text = "";
        // Must run after spriteRenderer is fetched, because the hidden type disables that
        // renderer.
        CloudInit();
    }

    void Update()
    {
        
    }

    private void CloudInit()
    {
        switch (cloudType)
        {
            case CloudType.普通:
                break;
            case CloudType.隐藏的云:
                spriteRenderer.enabled = false;
                break;
            default:
                break;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Player.isDead stops the cloud from firing on a player who has already been killed
        // elsewhere.
        if (collision.gameObject.CompareTag("Player") && !isGet&&!Player.isDead)
        {
            switch (cloudType)
            {
                case CloudType.普通:
                    isGet = true;
                    spriteRenderer.sprite = laughSprite;
                    GameController.Instance.player.PlayerDead();
                    StartCoroutine(DisplayText(GameController.Instance.GetTauntWords()));
                    break;
                case CloudType.隐藏的云:
                    isGet = true;
                    spriteRenderer.sprite = laughSprite;
                    spriteRenderer.enabled = true;
                    GameController.Instance.player.PlayerDead();
                    StartCoroutine(DisplayText(GameController.Instance.GetTauntWords()));
                    break;
                default:
                    break;
            }
        }
    }

    IEnumerator DisplayText(string content)
    {
        textMesh.text = content;
        yield return new WaitForSeconds(5f);
        // Only the text is cleared after five seconds; the cloud keeps the laughing sprite.
        textMesh.text = "";
    }
}
