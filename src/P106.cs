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
        base.gameObject.SetActive(false);
        PromoList.Get(style, delegate(PromoList list)
        {
            if (promoList == null)
            {
                promoList = list;
            }
            if (promoList.count > 0)
            {
                PromoData.ReportStart(style);
                base.gameObject.SetActive(true);
                for (int i = 0; i < promoList.count; i++)
                {
                    GameObject gameObject = Object.Instantiate(prefab);
                    gameObject.transform.SetParent(layout, false);
                    gameObject.SetActive(true);
                    PromoItem component = gameObject.GetComponent<PromoItem>();
                    if (component != null)
                    {
                        itemList.Add(component);
                        component.style = style;
                    }
                }
                foreach (PromoItem item in itemList)
                {
                    ShowIcon(item);
                }
            }
            else
            {
                Object.Destroy(base.gameObject);
            }
        });
    }

    private void ShowIcon(PromoItem promoItem)
    {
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
        base.gameObject.SetActive(false);
    }
}
