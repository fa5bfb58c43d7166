/*
 * Opens the user agreement or privacy page in the browser by filling pageUrl with appGuid and a
 * page name. appGuid must be set first; a null value formats as an empty path segment.
 */
using UnityEngine;

namespace VELMENEX.APP
{
    public static class Api
    {
        public static string appGuid;

        // {0} = appGuid, {1} = page name.
        public static string pageUrl = "https://h5.promo-assets.example/res/{0}/{1}.html";

        public static void UserAgreement()
        {
            Application.OpenURL(string.Format(pageUrl, appGuid, "agreement"));
        }

        public static void PrivacyPolicy()
        {
            Application.OpenURL(string.Format(pageUrl, appGuid, "privacy"));
        }
    }
}
