/*
 * Turns a statistics event into one string, the id followed by each pair as -key{value}, and
 * passes it to ReYun.Event with null as the first argument. For example, id "login" with the
 * single pair from=menu gives "login-from{menu}".
 */
using System.Collections.Generic;

namespace VELMENEX.DevKit
{
    public static class TJGsa
    {
        public class Param
        {
            public string id;
            public Dictionary<string, string> dic = new Dictionary<string, string>();
        }

        // Reported as "id-key{value}-key{value}...".
        public static void Event(Param param)
        {
            string what = param.id;
            // With an empty dictionary the string is just the id.
            foreach (var pair in param.dic)
                what += "-" + pair.Key + "{" + pair.Value + "}";
            ReYun.Event(null, what);
        }
    }
}
