/*
 * Adds a one-argument lookup that returns the value for a key, or the type's default (null for
 * references, 0 for numbers) when the key is absent.
 */
using System.Collections.Generic;

/// <summary>
/// 字典扩展
/// </summary>
public static class DictionaryExtension
{
    //取值，没有则返回默认值（null）
    public static TValue TryGetValue<TKey, TValue>(this Dictionary<TKey, TValue> dic, TKey key)
    {
        TValue value;
        dic.TryGetValue(key, out value);
        return value;
    }
}
