/*
 * Loads view prefabs from a Resources subfolder and caches each loaded prefab by its full path.
 * Every GetView call returns a new instance, so callers never modify the cached prefab itself.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Altevel.MetropolisConnect.Toolbox.View;
using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.Utils
{
    public abstract class ViewProvider : IResourceViewProvider
    {
        private readonly string directory;
        
        private readonly Dictionary<string, BaseView> _cachedBaseViews = new Dictionary<string, BaseView>();

        protected ViewProvider(string directory)
        {
            this.directory = directory;
        }

        public T GetView<T>(string resourceName) where T : BaseView
        {
            string path = Path.Combine(directory, resourceName);
            T cachedBaseView = default;
            // The cache is keyed by path only, so asking for the same path with a different T
            // makes the cast in TryGetCache throw.
            if(TryGetCache(path, out cachedBaseView))
                return UnityEngine.Object.Instantiate(cachedBaseView);
            
            try
            {
                T baseView = Resources.Load<T>(path);
                _cachedBaseViews.Add(path, baseView);
                return UnityEngine.Object.Instantiate(baseView);
            }
            catch (Exception)
            {
                // If loading or instantiation throws, the path is logged and the exception is
                // rethrown to the caller.
                Debug.LogError($"{path} is not found in Resources directory.");
                throw;
            }
            
        }

        private bool TryGetCache<T>(string fullPath, out T cachedBaseView) where T : BaseView
        {
            if (_cachedBaseViews.ContainsKey(fullPath))
            {
                cachedBaseView = (T) _cachedBaseViews[fullPath];
                return true;
            }

            cachedBaseView = default;
            return false;
        }
    }
}
