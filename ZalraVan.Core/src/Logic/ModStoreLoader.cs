/*
 * Holds the process-wide mod store data behind one lazily created instance. Load makes sure the
 * cache folders exist, then builds the project-list cache and the per-project cache from the paths
 * in the app settings. Each cache reads its file, or fetches from the web service, while it is
 * being constructed. The lookup methods read these in-memory caches and need Load to have run
 * first, because the cache properties start out null.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using ZalraVan.Core.Data.NetworkRequest;
using ZalraVan.Core.Logic.Settings;
using ZalraVan.Core.Logic.WebServiceCache;
using ZalraVan.Core.Util;

namespace ZalraVan.Core.Logic
{
    public class ModStoreLoader : BaseObject
    {
        private static object      _lock = new object();
        private static ModStoreLoader _modStoreContent;

        /// <summary>
        /// Double-checked locking: the outer null test skips the lock once the instance exists, and
        /// the inner test stops two threads that both saw null from creating two instances.
        /// </summary>
        public static ModStoreLoader ModStoreContent
        {
            get
            {
                if (_modStoreContent == null)
                {
                    lock (_lock)
                    {
                        if (_modStoreContent == null)
                        {
                            _modStoreContent = new ModStoreLoader();
                        }
                    }
                }

                return _modStoreContent;
            }
            private set => _modStoreContent = value;
        }

        private ModStoreLoader() { }

        internal ModStoreProjectCache ProjectCache
        {
            get => _projectCache;
            set
            {
                _projectCache = value; OnPropertyChanged("ProjectCache");
            }
        }

        internal ModStoreProjectItemsCache ProjectItemsCache
        {
            get => _projectItemsCache;
            set
            {
                _projectItemsCache = value;
                OnPropertyChanged("ProjectItemsCache");
            }
        }

        ModStoreProjectCache         _projectCache;
        ModStoreProjectItemsCache    _projectItemsCache;


        public void Load()
        {
            // Load cache
            if (!Directory.Exists(Path.GetDirectoryName(Settings.Settings.AppSettings.ProjectItemCache)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Settings.Settings.AppSettings.ProjectItemCache) ??
                                          throw new InvalidOperationException());
            }

            if (!Directory.Exists(Path.GetDirectoryName(Settings.Settings.AppSettings.ProjectsCache)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Settings.Settings.AppSettings.ProjectsCache) ??
                                          throw new InvalidOperationException());
            }

            // The list cache must be built first, because the project cache's constructor can call
            // UpdateCache, which reads ProjectItemsCache through this same instance to learn which
            // projects to fetch.
            ProjectItemsCache = new ModStoreProjectItemsCache(Settings.Settings.AppSettings.ProjectItemCache);
            ProjectCache      = new ModStoreProjectCache(Settings.Settings.AppSettings.ProjectsCache);
        }

        public ObservableCollection<ProjectListItem> GetProjectOverview()
        {
            return ProjectItemsCache.GetCacheContent().Item2;
        }

        public ObservableCollection<Project> GetProjectsList()
        {
            return ProjectCache.GetCacheContent().Item2;
        }

        public Project GetProjectById(string id)
        {
            return GetProjectsList().FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Compares the hash case-insensitively, under the current culture, with every release of
        /// every project. The first project that has a matching release wins, together with its
        /// first matching release. For example, a hash "AB12" finds a release stored as "ab12".
        /// Returns false, with both parts left default, when nothing matches.
        /// </summary>
        public bool GetReleaseAndProjectByProjectFileHash(string hash, out (Release release, Project project) result)
        {
            result = (default, default);

            Project project = null;
            Release release = null;

            if (GetProjectsList().Any(x => x.Releases.Any(y => string.Equals(y.Hash, hash,StringComparison.CurrentCultureIgnoreCase))))
            {
                project = GetProjectsList()
                    .FirstOrDefault(x => x.Releases.Any(y => string.Equals(y.Hash, hash,
                                                                           StringComparison.CurrentCultureIgnoreCase)));
                release = project
                         ?.Releases.FirstOrDefault(x =>
                                                       string.Equals(x.Hash, hash,
                                                                     StringComparison.CurrentCultureIgnoreCase));

                result.project = GetProjectsList()
                    .FirstOrDefault(x => x.Releases.Any(y => string.Equals(y.Hash, hash,
                                                                           StringComparison.CurrentCultureIgnoreCase)));
                result.release = release;
            }

            return project != null && release != null;
        }
    }
}
