/*
 * Bobs an enemy up and down forever between its start height and endPos.y with a yo-yo tween.
 * StepEnemy stops the tween, swaps in endSprite and makes the body dynamic so it falls, and
 * FixedUpdate then destroys it 10 units below the screen bottom.
 */
using DG.Tweening;
using UnityEngine;

public class EnemyF : MonoBehaviour
{
    private SpriteRenderer spriteRenderer;
    public Sprite endSprite;
    Rigidbody2D rigid;

    public Vector3 endPos;
    public float time;
    Tweener tweener;

    private void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        rigid = GetComponent<Rigidbody2D>();
    }

    private void Start()
    {
        tweener=transform.DOMoveY(endPos.y, time).SetEase(Ease.InOutQuad)
           .SetLoops(-1, LoopType.Yoyo);
        // With auto-kill off, the tweener stays valid so StepEnemy can pause and kill it.
        tweener.SetAutoKill(false);
        tweener.Play();
    }

    private void FixedUpdate()
    {
        if (transform.position.y < GameController.screenDownY - 10)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
    }

    private void StepEnemy()
    {
        Debug.Log("执行踩到EnemyF方法");
        tweener.Pause();
        tweener.Kill(false);
        spriteRenderer.sprite = endSprite;
        rigid.bodyType = RigidbodyType2D.Dynamic;
    }

    private void DisplayTxt()
    {
    }
}
