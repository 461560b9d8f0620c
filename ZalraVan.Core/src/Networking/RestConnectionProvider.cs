/*
 * Builds RestSharp clients for a base URL and gives each one the user agent from the app settings;
 * the caller owns the client and disposes it. A null or empty URL throws before any client is
 * made.
 */
using System;
using ZalraVan.Core.Enum;
using ZalraVan.Core.Logic.Settings;
using RestSharp;

namespace ZalraVan.Core.Networking
{
    public class RestConnectionProvider
    {
        public static RestClient GetRestClient(string baseUrl)
        {
            if (string.IsNullOrEmpty(baseUrl))
            {
                throw new ArgumentNullException("BaseUrl");
            }

            var client = new RestClient(baseUrl,  (options) =>
            {
                options.UserAgent = Settings.AppSettings.UserAgent;
            });

            return client;
        }
    }
}
