using System;
using System.Collections.ObjectModel;

namespace ZalraVan.Core.Data.Cache;

/// <summary>
/// What a web service cache file holds: when it was written and the cached items.
/// </summary>
public class CacheContent<T>
{
    public CacheContent(DateTime lastWrite, ObservableCollection<T> items)
    {
        LastWrite = lastWrite;
        Items     = items;
    }

    public DateTime LastWrite { get; }

    public ObservableCollection<T> Items { get; }
}
