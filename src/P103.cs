/*
 * Promo panel for style "P103". Once PromoList.Get answers, it builds up to twelve tiles from
 * prefab under layout, or destroys itself when the list is empty. ShowIcon fills each tile: it
 * takes the next entry with Load(false), passes the tile's previous entry to Unload, and rebinds
 * the tile's click so tapping it fetches a fresh entry. OnClose only deactivates the object, so
 * the tiles and the list remain for a later reactivation.
 */
using System.Collections.Generic;
using UnityEngine;


public class P103 : MonoBehaviour
{
    static string style = "P103";
    PromoList promoList;
    public GameObject prefab;
    public RectTransform layout;
    List<PromoItem> itemList = new List<PromoItem>();
    // Use this for initialization
    void Awake()
    {
        PromoData.ReportAwake(style);
    }
    void Start()
    {
        // The panel stays inactive until the asynchronous callback decides whether there is
        // anything to show.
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
                // A list of 20 entries gives 12 tiles; a list of 5 gives five.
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

                foreach (var item in itemList)
                {

                    ShowIcon(item);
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
        // A null from Load leaves the tile showing its current entry.
        if (next != null)
        {
            promoList.Unload(promoItem.data);
            promoItem.data = next;
            promoItem.onClick = delegate (PromoItem item)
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
