/*
 * Caches the mod store's project list in a JSON file. Reads go through the base class, and a
 * refetch loads the whole list in one request and stores it stamped with the current time.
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
    public class ModStoreProjectItemsCache : WebServiceCache<ProjectListItem>
    {
        public ModStoreProjectItemsCache(string file)
        {
            CacheFileType = WebServiceCacheFileType.JSON;
            CacheFilePath = file;
            CacheType     = WebServiceCacheType.ProjectList;
            Content       = ReadCache();
        }

        public override (DateTime, ObservableCollection<ProjectListItem>) GetCacheContent()
        {
            if (Content == null)
            {
                Content = ReadCache();
            }

            return (Content.LastWrite, Content.Items);
        }

        protected override void WriteCacheContent(ObservableCollection<ProjectListItem> data)
        {
            // A null list is stored as empty, which the base class treats as invalid, so the next
            // read fetches again.
            if (data == null) data = new ObservableCollection<ProjectListItem>();

            // Content is set before the file is written, so ReadCache can return it right after
            // UpdateCache.
            var c = new CacheContent<ProjectListItem>(DateTime.Now, data);
            Content = c;

            var json = JsonConvert.SerializeObject(c);
            System.IO.File.WriteAllText(CacheFilePath, json);
        }

        public override void UpdateCache()
        {
            var content = ModStoreConnector.LoadProjects();
            WriteCacheContent(content);
        }
    }
}
