/*
 * Routes purchases to one store component. The most recent Api to wake becomes the store, and if
 * it also implements TJApp.IQuit it becomes TJApp's quit handler too. Purchase with no store
 * answers at once with 不发奖励 on the request's callbacks.
 */
using UnityEngine;

namespace VELMENEX.DevKit
{
    public static class TJIap
    {
        public class Param : VELMENEX.IAP.Param
        {
        }

        public abstract class Api : MonoBehaviour
        {
            internal static Api store;

            bool inited;

            protected virtual void Awake()
            {
                // A store that wakes later replaces an earlier one.
                store = this;
                if (this is TJApp.IQuit quit)
                    TJApp.quit = quit;
            }

            public virtual void OnInit()
            {
            }

            protected void DoInit()
            {
                if (inited) return;
                // Only the first call runs OnInit.
                inited = true;
                OnInit();
            }

            public abstract void Purchase(Param param);
        }

        public static void Purchase(Param param)
        {
            if (Api.store != null)
                Api.store.Purchase(param);
            else
                param.cbi.Run(EventType.不发奖励);
        }

        // 结束 runs with the store's paid, unconsumed orders (List<VELMENEX.IAP.Param>, possibly empty).
        public static void QueryAll(Param param)
        {
            param.cbi.Run(EventType.结束, VELMENEX.IAP.Api.QueryAll());
        }
    }
}
