using UnityEngine;

namespace VELMENEX.DevKit
{
    public class KBI<T> : MonoBehaviour where T : KBI<T>
    {
        public static T Instance { get; private set; }

        protected virtual void Awake()
        {
            Instance = (T)this;
        }
    }
}
