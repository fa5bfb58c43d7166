/*
 * Slide-out promo drawer for style "P105". Once PromoList.Get answers, it builds up to twelve
 * tiles under layout with cycling bgs backgrounds, or destroys itself on an empty list. Show and
 * Hide only set targetX and notify every tile with OnShow or OnHide; Update then slides move
 * toward targetX. The show and hide buttons swap when Show is called and swap back when move
 * arrives at 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class P105 : MonoBehaviour
{
    static string style = "P105";
    PromoList promoList;
    public GameObject prefab;
    public RectTransform layout;
    public Transform move;
    public GameObject show;
    public GameObject hide;
    /// <summary>
    /// Open position in local units: 640, or -640 once Start finds a negative x scale on show's
    /// parent.
    /// </summary>
    float maxX = 640;
    List<PromoItem> itemList = new List<PromoItem>();
    float targetX;
    public Sprite[] bgs;

    // Use this for initialization
    void Awake()
    {
        PromoData.ReportAwake(style);
    }
    void Start()
    {
        // A mirrored parent (negative x scale) makes the drawer open toward the other side.
        if (show.transform.parent.localScale.x < 0)
        {
            maxX = -maxX;
        }
        gameObject.SetActive(false);
        PromoList.Get(style, delegate (PromoList list)
        {
            if (promoList == null)
            {
                promoList = list;
            }
            if (promoList.count > 0)
            {
                PromoData.ReportStart(style);
                gameObject.SetActive(true);
                for (int i = 0; i < Mathf.Min(promoList.count, 12); i++)
                {
                    var go = GameObject.Instantiate(prefab);
                    go.transform.SetParent(layout, false);
                    go.SetActive(true);
                    PromoItem item = go.GetComponent<PromoItem>();
                    if (item != null)
                    {
                        itemList.Add(item);
                        item.style = style;
                    }
                }
                int index = 0;
                foreach (var item in itemList)
                {

                    ShowIcon(item);
                    // With 2 sprites, tiles alternate backgrounds 0, 1, 0, 1 in creation order.
                    item.bgImage.sprite = bgs[index++ % bgs.Length];
                }

            }
            else
            {			
                Destroy(gameObject);
            }
        });


    }

    void ShowIcon(PromoItem promoItem)
    {
        var next = promoList.Load(false);
        if (next != null)
        {
            promoList.Unload(promoItem.data);
            promoItem.data = next;
            promoItem.onClick = delegate (PromoItem item)
            {
                ShowIcon(item);
            };
            // No OnShow is called here; tile visibility is reported only through Show and Hide.
            promoItem.Load();
        }
    }

    public void Show()
    {
        targetX = maxX;
        show.SetActive(false);
        hide.SetActive(true);
        foreach (var item in itemList)
        {
            item.OnShow();
        }
    }

    public void Hide()
    {
        targetX = 0;
        foreach (var item in itemList)
        {
            item.OnHide();
        }
    }

    void Update()
    {
        if (move.localPosition.x != targetX)
        {
            // fromPos first holds the signed remaining distance, which picks the direction, and is
            // then reused as the new x. Each frame moves at most 3000·deltaTime and is clamped to
            // targetX. At 60 fps that is 50 units, so 640 takes 13 frames.
            float fromPos = targetX - move.localPosition.x;
            var s = 3000 * Time.deltaTime;
            if (fromPos > 0)
            {
                fromPos = Mathf.Min(move.localPosition.x + s, targetX);
            }
            else
            {
                fromPos = Mathf.Max(move.localPosition.x - s, targetX);
            }

            // Assigning a Vector2 also sets y and z to 0.
            move.localPosition = new Vector2(fromPos, 0);

            // Exact equality works because the clamp writes targetX itself. Arriving at 0 means
            // the drawer is closed, so the show button comes back.
            if (move.localPosition.x == 0)
            {
                show.SetActive(true);
                hide.SetActive(false);

            }
        }
    }
}
