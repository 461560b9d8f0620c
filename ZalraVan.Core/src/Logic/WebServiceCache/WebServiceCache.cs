/*
 * Base for caches of web service data that are kept in a file. Subclasses set the file path and
 * type, then call ReadCache. ReadCache deserializes the JSON file and keeps it only if
 * IsCacheValid accepts it. Otherwise the subclass's UpdateCache fetches new data, and its
 * WriteCacheContent stores that data in Content and on disk. The property setters raise
 * OnPropertyChanged.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using ZalraVan.Core.Data.Cache;
using ZalraVan.Core.Data.NetworkRequest;
using ZalraVan.Core.Enum;
using Newtonsoft.Json;

namespace ZalraVan.Core.Logic.WebServiceCache;

public abstract class WebServiceCache<T> : BaseObject
{
    private CacheContent<T> _content;
    private WebServiceCacheType _cacheType;
    private string _cacheFilePath;
    private WebServiceCacheFileType _cacheFileType;

    protected CacheContent<T> Content
    {
        get => _content;
        set
        {
            _content = value;
            OnPropertyChanged("Content");
        }
    }

    public WebServiceCacheType CacheType
    {
        get => _cacheType;
        set
        {
            _cacheType = value;
            OnPropertyChanged("CacheType");
        }
    }

    public string CacheFilePath
    {
        get => _cacheFilePath;
        set
        {
            _cacheFilePath = value;
            OnPropertyChanged("CacheFilePath");
        }
    }

    public WebServiceCacheFileType CacheFileType
    {
        get => _cacheFileType;
        set
        {
            _cacheFileType = value;
            OnPropertyChanged("CacheFileType");
        }
    }

    /// <summary>
    /// Returns the file's cache while it is valid; otherwise UpdateCache fetches and stores fresh
    /// data, which is returned as it is, even when empty. Fetch errors propagate out of it.
    /// </summary>
    protected CacheContent<T> ReadCache()
    {
        if (File.Exists(CacheFilePath))
        {
            CacheContent<T> c = JsonConvert.DeserializeObject<CacheContent<T>>(File.ReadAllText(CacheFilePath));
            if (IsCacheValid(ref c))
            {
                return c;
            }
        }

        UpdateCache();
        // UpdateCache is expected to set Content through WriteCacheContent, and that value is what
        // is returned here.
        return Content;
    }

    protected abstract void WriteCacheContent(ObservableCollection<T> data);

    public abstract void UpdateCache();

    public abstract (DateTime, ObservableCollection<T>) GetCacheContent();

    protected static bool IsCacheValid(ref CacheContent<T> data)
    {
        // A cache expires 90 seconds after its write time, or at once when it holds no items. For
        // example, data written 91 seconds ago exceeds the limit and is refetched.
        if ((DateTime.Now - data.LastWrite).TotalSeconds > 90 || data.Items.Count == 0)
        {
            return false;
        }

        return true;
    }
}
