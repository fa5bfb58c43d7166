/*
 * Single promo icon for style "P101". It stays hidden until PromoList.Get delivers the list, then
 * either shows and fills its one PromoItem or destroys itself when the list is empty. ShowIcon
 * swaps in the next entry and passes the previous one to Unload; it runs at start, every 30
 * seconds from Update, and after each click. The list is held in a static field, so every P101
 * shares the first list it received, and OnDestroy hands the current entry back to that list.
 */
using UnityEngine;

public class P101 : MonoBehaviour
{
    static string style = "P101";
    public PromoItem promoItem;
    public bool shake;
    static PromoList promoList = null;
    float animTime = 0, refrTime = 0;
    // Use this for initialization
    void Awake()
    {
        PromoData.ReportAwake(style);
        promoItem.style = style;
    }

    void OnDestroy()
    {
        if (promoList != null)
        {
            promoList.Unload(promoItem.data);
        }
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
                ShowIcon();
            }
            else
            {			
                Destroy(gameObject);
            }
        });

    }

    void Update()
    {
       
        refrTime += Time.deltaTime;
        // Subtracting 30 instead of zeroing keeps the leftover time, so refreshes stay on a steady
        // 30-second rhythm.
        if (refrTime > 30)
        {
            refrTime -= 30;
            ShowIcon();
        }

        if (!shake)
        {
            return;
        }
        animTime += Time.deltaTime;
        // The shake repeats every 2.5 s. For the first 0.75 s the angle follows sin(6π·t), which
        // is 2.25 periods, with an amplitude that fades from 25° to 0 (12.5° at t = 0.375). For
        // the rest of the cycle the icon stays level.
        animTime %= 2.5f;
        if (animTime <= 0.75)
        {
            promoItem.iconImage.transform.localRotation = Quaternion.Euler(0, 0,
                Mathf.Sin(animTime * 6 * Mathf.PI) * 25 * (1 - animTime / 0.75f));
        }
        else
        {
            promoItem.iconImage.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
    }

    void ShowIcon()
    {
        var next = promoList.Load(false);
        if (next != null)
        {
            promoList.Unload(promoItem.data);
            promoItem.data = next;
            promoItem.onClick = delegate (PromoItem item)
            {
                ShowIcon();
            };
            promoItem.Load();
            promoItem.OnShow();
        }
        else if (promoItem.data == null)
        {
            Destroy(gameObject);
        }
    }
}
