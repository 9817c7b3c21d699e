/*
 * Keeps an in-memory list of CacheInfo entries for files held under one resource folder, and
 * answers lookups between original file names, cache file names and full paths in that folder.
 * AddResource appends without checking for duplicates, so each lookup returns the first match.
 * Both UpdateCacheAfterLoad overloads replace the list with rebuilt entries instead of editing it
 * in place.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;

namespace Common.Core.Storages
{
    internal class CachedResourcesCollection
    {
        private List<CacheInfo> _cachedResourcesNames;

        public string PathToResources { get; private set; }

        internal CachedResourcesCollection(string pathToResources)
        {
            PathToResources = pathToResources;

            _cachedResourcesNames = new List<CacheInfo>();
        }

        /// <summary>
        /// The wrapper views the current list, so after UpdateCacheAfterLoad replaces that list,
        /// wrappers obtained earlier still show the old entries.
        /// </summary>
        public IReadOnlyCollection<CacheInfo> GetList()
        {
            return _cachedResourcesNames.AsReadOnly();
        }

        public string GetResourceByFileName(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return string.Empty;
            }

            var cacheInfo = _cachedResourcesNames?.FirstOrDefault(x => x.FileName == fileName && !string.IsNullOrEmpty(x.FileName));

            if (cacheInfo == null)
            {
                return string.Empty;
            }

            return cacheInfo.CacheFileName;
        }

        /// <summary>
        /// This is the reverse lookup by cache file name. An entry with no original file name
        /// returns the cache name itself, and an unknown or empty name gives an empty string.
        /// </summary>
        public string GetResourceByCachedFileName(string cachedFileName)
        {
            if (string.IsNullOrEmpty(cachedFileName))
            {
                return string.Empty;
            }

            var cacheInfo = _cachedResourcesNames?.FirstOrDefault(x => x.CacheFileName == cachedFileName);
            if (cacheInfo == null)
            {
                return string.Empty;
            }

            if (string.IsNullOrEmpty(cacheInfo.FileName))
            {
                return cacheInfo.CacheFileName;
            }

            return cacheInfo.FileName;
        }

        public void AddResource(string cachedKey, string cachedName, string fileName)
        {
            _cachedResourcesNames.Add(new CacheInfo(cachedKey, cachedName, fileName));
        }

        /// <summary>
        /// Looks up by cache file name but builds the path from the entry's Name, not from the
        /// argument.
        /// </summary>
        public string GetFullPathFromCache(string cachedResource)
        {
            var cacheInfo = _cachedResourcesNames?.FirstOrDefault(x => x.CacheFileName == cachedResource);
            if (cacheInfo == null)
            {
                return string.Empty;
            }

            return GetFullPathToResource(cacheInfo.Name);
        }

        public string GetFullPathToResource(string cachedResourceName)
        {
            // Only the file-name part is kept, so any directory in the argument is dropped:
            // C:\tmp\a.png becomes PathToResources\a.png.
            return Path.Combine(PathToResources, Path.GetFileName(cachedResourceName));
        }

        public string CreateNewCachePath(string fileExtension)
        {
            // The extension is appended as given, so it must include its dot, e.g. ".png". The
            // path is only generated; no file or entry is created.
            return Path.Combine(PathToResources, System.Guid.NewGuid().ToString() + fileExtension);
        }

        public void UpdateCacheAfterLoad(List<KeyValuePair<string, string>> brackets)
        {
            var newResources = new List<CacheInfo>();
            foreach (var resource in _cachedResourcesNames)
            {
                // The first pair whose Value equals the entry's Name supplies the rebuilt entry.
                // With no match, the entry is rebuilt from the full path of its Name, so the count
                // and order of entries stay unchanged.
                var bracket = brackets.Where(x => x.Value == resource.Name).ToList();
                if (bracket.Count != 0)
                {
                    newResources.Add(new CacheInfo(bracket[0].Key, bracket[0].Value, string.Empty));
                }
                else
                {
                    newResources.Add(new CacheInfo(GetFullPathToResource(resource.Name), resource.Name, string.Empty));
                }
            }
            _cachedResourcesNames = newResources;
        }

        public void UpdateCacheAfterLoad()
        {
            var newcachedResourcesNames = new List<CacheInfo>();
            _cachedResourcesNames.ForEach(x =>
            {
                newcachedResourcesNames.Add(new CacheInfo(GetFullPathToResource(x.Name), x.Name, string.Empty));
            });
            _cachedResourcesNames = newcachedResourcesNames;
        }
    }
}
