/*
 * Holds a style's promos without duplicates and hands them out by weighted random choice, tracking
 * which are in use. Load draws only from promos not in the loaded list and marks its pick; Unload
 * frees one for later draws. Get builds a list from PromoData.LoadList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PromoList
{
    private List<PromoData> datas = new List<PromoData>();

    /// <summary>
    /// Promos handed out by Load and not yet passed to Unload.
    /// </summary>
    private List<PromoData> loaded = new List<PromoData>();

    public void Add(PromoData data)
    {
        if (data == null)
        {
            return;
        }
        if (datas.IndexOf(data) < 0)
        {
            datas.Add(data);
        }
    }

    public void Remove(PromoData data)
    {
        if (data == null)
        {
            return;
        }
        int index = datas.IndexOf(data);
        if (index >= 0)
        {
            datas.RemoveAt(index);
        }
    }

    public int count => datas.Count;

    /// <summary>
    /// Returns null once every promo is loaded; with reuse true the pick is not marked and stays
    /// available.
    /// </summary>
    public PromoData Load(bool reuse = false)
    {
        PromoData promoData = null;
        List<PromoData> unloaded = new List<PromoData>();
        foreach (PromoData data in datas)
        {
            if (loaded.IndexOf(data) < 0)
            {
                unloaded.Add(data);
            }
        }
        if (unloaded.Count > 0)
        {
            List<float> weights = new List<float>();
            foreach (PromoData item in unloaded)
            {
                weights.Add(item.weight);
            }
            int index = Random(weights.ToArray());
            promoData = unloaded[index];
        }
        if (promoData != null)
        {
            promoData.Load();
            if (!reuse && loaded.IndexOf(promoData) < 0)
            {
                loaded.Add(promoData);
            }
        }
        return promoData;
    }

    public void Unload(PromoData data)
    {
        if (data == null)
        {
            return;
        }
        int index = loaded.IndexOf(data);
        if (index >= 0)
        {
            loaded.RemoveAt(index);
        }
    }

    /// <summary>
    /// Cumulative pick: weights [1, 3] give total 4, and a pick of 2.5 passes 1, then 4 &gt; 2.5
    /// selects index 1. When no running sum exceeds the pick, as with all-zero weights, index 0 is
    /// returned.
    /// </summary>
    private static int Random(float[] ratios)
    {
        if (ratios != null)
        {
            float total = 0f;
            float sum = 0f;
            foreach (float ratio in ratios)
            {
                total += ratio;
            }
            float pick = UnityEngine.Random.value * total;
            for (int i = 0; i < ratios.Length; i++)
            {
                sum += ratios[i];
                if (sum > pick)
                {
                    return i;
                }
            }
        }
        return 0;
    }

    public static void Get(string style = null, Action<PromoList> callback = null)
    {
        PromoData.LoadList(style, delegate(List<PromoData> list)
        {
            PromoList promoList = new PromoList();
            foreach (PromoData item in list)
            {
                promoList.Add(item);
            }
            if (callback != null)
            {
                callback(promoList);
            }
        });
    }
}
