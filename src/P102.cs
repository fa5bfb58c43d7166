/*
 * Promo grid for style "P102". Once PromoList.Get answers, it instantiates up to six prefab copies
 * under layout, fills each one through ShowIcon and cycles the bgs sprites over them; an empty
 * list destroys the panel instead. ShowIcon pulls the next entry with Load(false), passes the old
 * entry to Unload, rebinds the click so a tapped tile refills itself, and writes a random
 * player-count label. The list field belongs to each instance, not to the class.
 */
using System.Collections.Generic;
using UnityEngine;

public class P102 : MonoBehaviour
{
    static string style = "P102";
    PromoList promoList;
    public GameObject prefab;
    public RectTransform layout;
    public Sprite[] bgs;
    List<PromoItem> itemList = new List<PromoItem>();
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
                // Mathf.Min caps the count at six tiles; a list of 4 entries gives 4 tiles. A copy
                // without a PromoItem stays in layout but is not tracked.
                for (int i = 0; i < Mathf.Min(promoList.count, 6); i++)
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
                    // index++ % bgs.Length wraps the backgrounds: with 3 sprites, tiles 0 to 5 get
                    // sprites 0, 1, 2, 0, 1, 2.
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
        // When Load yields null, the tile keeps its current entry and click handler.
        if (next != null)
        {
            promoList.Unload(promoItem.data);
            promoItem.data = next;
            promoItem.onClick = delegate (PromoItem item)
            {
                ShowIcon(item);
            };
            promoItem.Load();
            // Random.value times 40, floored and divided by 10, plus 1 gives a label from 1 upward
            // in steps of 0.1. For example, 0.57 gives 22.8, floored to 22, then 2.2, shown as
            // 3.2.
            promoItem.infoText.text = (1 + Mathf.Floor(Random.value * 40) / 10) + "w人在玩";
            promoItem.OnShow();
        }
    }

}
