/*
 * A store project: its id and its releases, with an empty list by default.
 */
using System.Collections.Generic;

namespace ZalraVan.Core.Data.NetworkRequest;

public class Project
{
    public string Id { get; set; }

    public List<Release> Releases { get; set; } = new List<Release>();
}
