/*
 * Talks to the mod store web service. The two load methods build a REST client for the configured
 * store URL and send a GET to the projects endpoint, under the API path that the beta channel
 * setting selects. They then deserialize the JSON body. The download method starts an asynchronous
 * file download and reports through the handlers passed in.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Collections.ObjectModel;
using ZalraVan.Core.Converters.Json;
using ZalraVan.Core.Data.Cache;
using ZalraVan.Core.Data.NetworkRequest;
using ZalraVan.Core.Logic.Settings;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RestSharp;

namespace ZalraVan.Core.Networking
{
    public class ModStoreConnector
    {
        private static string ModStoreUrl => Settings.AppSettings.ModStoreUrl;
        internal static ObservableCollection<ProjectListItem> LoadProjects()
        {
            using var client = RestConnectionProvider.GetRestClient(ModStoreUrl);
            var request = new RestRequest("/"+ApiVersion+"/projects");
            request.Method = Method.Get;

            // Only 200 and 500 get past the next check; any other status throws with the code in
            // the message.
            var response = client.Execute(request);
            // Treating 500 as "no projects" makes the list cache invalid, so the next read fetches
            // again.
            if (response.StatusCode != HttpStatusCode.OK && response.StatusCode != HttpStatusCode.InternalServerError)
            {
                throw new Exception($"Http status code {response.StatusCode}");
            }

            // If InternalServerError
            if (response.StatusCode != HttpStatusCode.OK &&
                response.StatusCode == HttpStatusCode.InternalServerError)
            {
                return new ObservableCollection<ProjectListItem>();
            }

            return JsonConvert.DeserializeObject<ObservableCollection<ProjectListItem>>(response.Content);
        }

        internal static Project LoadProjectById(string projectId)
        {
            using var client  = RestConnectionProvider.GetRestClient(ModStoreUrl);
            var request = new RestRequest("/"+ApiVersion+"/projects/{project}");
            request.Method = Method.Get;
            // Fills the {project} placeholder; for example, an id of 42 gives /api/projects/42.
            request.AddUrlSegment("project", projectId);
            
            var response = client.Execute(request);
            // Unlike the list request, this one throws on any status other than 200, including
            // 500.
            if (response.StatusCode != HttpStatusCode.OK)
            {
                throw new Exception($"Http status code {response.StatusCode}");
            }

            JsonSerializerSettings? s = new JsonSerializerSettings()
            {
                ContractResolver = new NotRequiredIfNotPresentContractResolver()
            };

            return JsonConvert.DeserializeObject<Project>(response.Content, s);
        }

        /// <summary>
        /// Any non-empty beta channel value selects the staging path, such as
        /// /api-staging/projects; a null or empty value selects /api.
        /// </summary>
        private static string ApiVersion => string.IsNullOrEmpty(Settings.AppSettings.BetaChannel) ? "api" : "api-staging";

        /// <summary>
        /// Returns as soon as the download starts. Progress and completion arrive only through the
        /// given handlers, which are attached before DownloadFileAsync so that no event is missed.
        /// </summary>
        public static void DownloadReleaseForProjectAsync(Artifact download, string target, DownloadProgressChangedEventHandler clientOnDownloadProgressChanged, AsyncCompletedEventHandler clientOnDownloadComplete)
        {
            WebClient client = new WebClient
            {
                Headers =
                {
                    { "user-agent", Settings.AppSettings.UserAgent }
                }
            };

            var fileUri = new Uri(download.Href);

            client.DownloadProgressChanged += clientOnDownloadProgressChanged;
            client.DownloadFileCompleted += clientOnDownloadComplete;
            client.DownloadFileAsync(fileUri, target);
        }
    }
}
