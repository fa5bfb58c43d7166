/*
 * Shows one promo tile: Load fetches the icon sprite through FileCache and then sets the title and
 * tag flag, while OnShow, OnHide and OnClick forward to the assigned PromoData's reporting and
 * click handling.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PromoItem : MonoBehaviour
{
    public Image bgImage;

    public Image iconImage;

    public Text nameText;

    public Text infoText;

    public GameObject flag1;

    public GameObject flag2;

    public GameObject flag3;

    public Action<PromoItem> onClick;

    [HideInInspector]
    public string style;

    public PromoData data;

    public void Load()
    {
        // A tile with no promo assigned is left unchanged.
        if (data == null)
        {
            return;
        }
        FileCache.Get(data.icon, delegate(Sprite sprite)
        {
            iconImage.sprite = sprite;
            if (nameText != null)
            {
                nameText.text = data.title;
            }
            SetFlag();
        });
    }

    /// <summary>
    /// All flags are cleared first so a reused tile never keeps an earlier promo's flag; tags 1 to
    /// 3 turn on the matching flag and any other tag shows none.
    /// </summary>
    private void SetFlag()
    {
        if (flag1 != null)
        {
            flag1.SetActive(false);
        }
        if (flag2 != null)
        {
            flag2.SetActive(false);
        }
        if (flag3 != null)
        {
            flag3.SetActive(false);
        }
        switch (data.tag)
        {
        case 1:
            if (flag1 != null)
            {
                flag1.SetActive(true);
            }
            break;
        case 2:
            if (flag2 != null)
            {
                flag2.SetActive(true);
            }
            break;
        case 3:
            if (flag3 != null)
            {
                flag3.SetActive(true);
            }
            break;
        }
    }

    public void OnShow()
    {
        data.ReportShow();
    }

    public void OnHide()
    {
        data.ReportHide();
    }

    /// <summary>
    /// The promo's own click runs first, then the owner's callback, which P106 uses to swap the
    /// tile's promo.
    /// </summary>
    public void OnClick()
    {
        data.Click();
        if (onClick != null)
        {
            onClick(this);
        }
    }
}
