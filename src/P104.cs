/*
 * Horizontal scrolling promo strip for style "P104". Once PromoList.Get answers, it creates one
 * tile per list entry under layout, or destroys itself on an empty list. With more than four
 * tiles, Update pans layout back and forth at 50 units per second between maxLeft and maxRight;
 * otherwise it holds layout at maxLeft. Each frame CheckShow measures every tile against the
 * parent's width and keeps showing in step, calling OnShow when a tile enters and OnHide when it
 * leaves.
 */
using System.Collections.Generic;
using UnityEngine;

public class P104 : MonoBehaviour
{
    static string style = "P104";
    PromoList promoList;

    List<PromoItem> itemList = new List<PromoItem>();
    /// <summary>
    /// Holds the tiles currently counted as visible. CheckShow adds a tile only when it is absent,
    /// so OnShow and OnHide fire once per entry and exit.
    /// </summary>
    List<PromoItem> showing = new List<PromoItem>();
    public GameObject prefab;
    public RectTransform layout;
    /// <summary>
    /// scroll turns on only when there are more than four tiles. initPos asks Update to place
    /// layout at maxLeft before it starts moving.
    /// </summary>
    bool scroll;
    bool initPos;
    bool showLeft;
    // Use this for initialization
    void Awake()
    {
        PromoData.ReportAwake(style);
    }
    void Start()
    {
       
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
                
                for (int i = 0; i < promoList.count; i++)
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

                foreach (var item in itemList)
                {

                    ShowIcon(item);
                }

                if (itemList.Count > 4)
                {
                    initPos = true;
                    scroll = true;
                }
            }
            else
            {			
                Destroy(gameObject);
            }
        });


    }

    /// <summary>
    /// This is half the width by which layout exceeds its parent: layout 1200 wide in a parent 800
    /// wide gives 200. maxRight is its negative, -200, and the two bound the pan range.
    /// </summary>
    private float maxLeft
    {
        get { return (layout.sizeDelta.x - (layout.parent as RectTransform).sizeDelta.x) / 2; }
    }

    private float maxRight
    {
        get { return ((layout.parent as RectTransform).sizeDelta.x - layout.sizeDelta.x) / 2; }
    }

    void Update()
    {
        var pos = layout.localPosition;

        if (scroll)
        {
            if (initPos)
            {
                // Right after the tiles are added, layout may still report zero width, so Update
                // skips frames until the width is nonzero.
                if (layout.sizeDelta.x > 0)
                {
                    pos.x = maxLeft;
                    initPos = false;
                }
                else
                {
                    return;
                }
            }

            // The direction flips at the ends: reaching maxRight sets showLeft and the strip moves
            // in +x; reaching maxLeft sends it back in -x. Between the bounds, the previous
            // direction holds.
            if (pos.x <= maxRight)
            {
                showLeft = true;
            }
            else if (pos.x >= maxLeft)
            {
                showLeft = false;
            }

            if (showLeft)
            {
                pos.x += 50 * Time.deltaTime;
            }
            else
            {
                pos.x -= 50 * Time.deltaTime;
            }
        }
        else
        {
            // A strip that does not scroll is pinned at maxLeft every frame.
            pos.x = maxLeft;
        }

        layout.localPosition = pos;

        CheckShow();
    }

    void ShowIcon(PromoItem promoItem)
    {
        var next = promoList.Load(false);
        if (next != null)
        {
            promoList.Unload(promoItem.data);
            // Dropping the tile from showing means that, if it is still in view, the next
            // CheckShow calls OnShow for the new entry.
            showing.Remove(promoItem);
            promoItem.data = next;
            promoItem.onClick = delegate (PromoItem item)
            {
                ShowIcon(item);
            };
            promoItem.Load();
        }
    }

    void CheckShow()
    {
        foreach (var item in itemList)
        {
            // This is the tile's horizontal offset from the parent's origin, after adding layout's
            // own position.
            float dist = Mathf.Abs(item.transform.localPosition.x + layout.localPosition.x);
            var idx = showing.IndexOf(item);
            // A tile counts as visible while that offset is under half of (parent width + tile
            // width). A parent 800 wide and a tile 200 wide give a threshold of 500.
            if (dist <
                ((layout.parent as RectTransform).sizeDelta.x + (prefab.transform as RectTransform).sizeDelta.x) / 2)
            {
                if (idx < 0)
                {
                    showing.Add(item);
                    item.OnShow();
                }
            }
            else
            {
                if (idx >= 0)
                {
                    showing.RemoveAt(idx);
                    item.OnHide();
                }
            }
        }
    }
}
