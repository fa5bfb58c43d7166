/*
 * Press effect driven by pointer events: on press the object tweens to ratio times its Awake-time
 * scale over time seconds, and on release it tweens back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class ButtonScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public float time = 0.1f;
    public float ratio = 1.1f;
    Vector3 startScale = Vector3.zero;

    void Awake()
    {
        startScale = transform.localScale;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // DOKill stops any running tween first, so a quick press and release do not fight over the
        // scale.
        transform.DOKill();
        transform.DOScale(startScale * ratio, time);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.DOKill();
        transform.DOScale(startScale, time);
    }
}
