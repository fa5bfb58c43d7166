// Stand-in for the store's billing service (VELMENEX.IAP): no store here; nothing is ever paid unless a test adds an order to Api.orders.
using System.Collections.Generic;

namespace VELMENEX.IAP
{
    public class Product
    {
        public string id;
        public string name;
        public string description;
        public float price;
    }

    public class Param
    {
        public Product product = new Product();
        public CallbackInfo cbi = new CallbackInfo();
    }

    public static class Api
    {
        // The paid, unconsumed orders.
        public static readonly List<Param> orders = new List<Param>();

        public static List<Param> QueryAll()
        {
            return new List<Param>(orders);
        }

        public static void Consume(Param param)
        {
            orders.Remove(param);
        }
    }
}
