/*
 * Fills a layout with promo tiles for the "P106" style once the promo list arrives, and destroys
 * itself if that list is empty. Start hides the object, requests the list and, in the callback,
 * builds one prefab copy per promo before giving each tile a weighted random promo through
 * ShowIcon. A tile click runs ShowIcon again to try another free promo.
 */
using System.Collections.Generic;
using UnityEngine;

public class P106 : MonoBehaviour
{
    private static string style = "P106";

    private PromoList promoList;

    public GameObject prefab;

    public RectTransform layout;

    private List<PromoItem> itemList = new List<PromoItem>();

    private void Awake()
    {
        PromoData.ReportAwake(style);
    }

    private void Start()
    {
        // Hidden until the list is known, so nothing flashes on screen when it turns out empty.
        gameObject.SetActive(false);
        PromoList.Get(style, delegate(PromoList list)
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
                    GameObject go = Object.Instantiate(prefab);
                    // worldPositionStays false keeps the prefab's local layout values under the
                    // new parent.
                    go.transform.SetParent(layout, false);
                    go.SetActive(true);
                    PromoItem item = go.GetComponent<PromoItem>();
                    if (item != null)
                    {
                        itemList.Add(item);
                        item.style = style;
                    }
                }
                foreach (PromoItem item in itemList)
                {
                    ShowIcon(item);
                }
            }
            else
            {
                Object.Destroy(gameObject);
            }
        });
    }

    private void ShowIcon(PromoItem promoItem)
    {
        // Drawing before unloading keeps the tile's current promo marked as loaded, so it cannot
        // be drawn again; if no promo is free, the tile keeps what it has.
        PromoData promoData = promoList.Load();
        if (promoData != null)
        {
            promoList.Unload(promoItem.data);
            promoItem.data = promoData;
            promoItem.onClick = delegate(PromoItem item)
            {
                ShowIcon(item);
            };
            promoItem.Load();
            promoItem.OnShow();
        }
    }

    public void OnClose()
    {
        gameObject.SetActive(false);
    }
}
