/*
 * Each subclass's Awake stores that object in Instance, so the most recent Awake wins.
 */
using UnityEngine;

namespace VELMENEX.DevKit
{
    public class Singleton<T> : MonoBehaviour where T : Singleton<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = (T)this;
        }
    }
}
