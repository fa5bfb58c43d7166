using System;
using System.Collections.Generic;
using UnityEngine;

public class PromoList
{
    private List<PromoData> datas = new List<PromoData>();

    private List<PromoData> loaded = new List<PromoData>();

    public void Add(PromoData data)
    {
        if (data == null)
        {
            return;
        }
        int num = datas.IndexOf(data);
        if (num < 0)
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
        int num = datas.IndexOf(data);
        if (num >= 0)
        {
            datas.RemoveAt(num);
        }
    }

    public int count => datas.Count;

    public PromoData Load(bool reuse = false)
    {
        PromoData promoData = null;
        List<PromoData> list = new List<PromoData>();
        foreach (PromoData data in datas)
        {
            if (loaded.IndexOf(data) < 0)
            {
                list.Add(data);
            }
        }
        if (list.Count > 0)
        {
            List<float> list2 = new List<float>();
            foreach (PromoData item in list)
            {
                list2.Add(item.weight);
            }
            int index = Random(list2.ToArray());
            promoData = list[index];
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
        int num = loaded.IndexOf(data);
        if (num >= 0)
        {
            loaded.RemoveAt(num);
        }
    }

    private static int Random(float[] ratios)
    {
        if (ratios != null)
        {
            float num = 0f;
            float num2 = 0f;
            foreach (float num3 in ratios)
            {
                num += num3;
            }
            float num4 = UnityEngine.Random.value * num;
            for (int j = 0; j < ratios.Length; j++)
            {
                num2 += ratios[j];
                if (num2 > num4)
                {
                    return j;
                }
            }
        }
        return 0;
    }

    public static void Get(string style = null, Action<PromoList> callback = null)
    {
        PromoData.LoadList(style, delegate(List<PromoData> list_)
        {
            PromoList promoList = new PromoList();
            foreach (PromoData item in list_)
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
