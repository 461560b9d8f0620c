/*
 * Caches full project records in a JSON file. On construction, and whenever Content is null, it
 * reads the file through the base class, which refetches when the file is missing, stale or empty.
 * A refetch requests each project named in the list cache one at a time and writes the results
 * stamped with the current time.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using ZalraVan.Core.Data.Cache;
using ZalraVan.Core.Data.NetworkRequest;
using ZalraVan.Core.Enum;
using ZalraVan.Core.Networking;
using Newtonsoft.Json;

namespace ZalraVan.Core.Logic.WebServiceCache
{
    public class ModStoreProjectCache : WebServiceCache<Project>
    {
        /// <summary>
        /// The path and type are set before ReadCache, which reads CacheFilePath and may call
        /// UpdateCache.
        /// </summary>
        public ModStoreProjectCache(string file)
        {
            CacheFileType = WebServiceCacheFileType.JSON;
            CacheFilePath = file;
            CacheType     = WebServiceCacheType.Project;
            Content       = ReadCache();
        }

        public override (DateTime, ObservableCollection<Project>) GetCacheContent()
        {
            if (Content == null)
            {
                Content = ReadCache();
            }

            return (Content.LastWrite, Content.Items);
        }

        protected override void WriteCacheContent(ObservableCollection<Project> data)
        {
            if (data == null)
                data = new ObservableCollection<Project>();

            var c = new CacheContent<Project>(DateTime.Now, data);
            Content = c;

            var json = JsonConvert.SerializeObject(c);
            System.IO.File.WriteAllText(CacheFilePath, json);
        }

        public override void UpdateCache()
        {
            var emxDt = new ObservableCollection<Project>();

            // Needs ModStoreLoader's list cache to exist already; any failing request throws, and
            // then nothing is written.
            foreach (var projectListItem in ModStoreLoader.ModStoreContent.ProjectItemsCache.GetCacheContent().Item2)
            {
                var project = ModStoreConnector.LoadProjectById(projectListItem.Id);
                emxDt.Add(project);
            }

            WriteCacheContent(emxDt);
        }
    }
}
