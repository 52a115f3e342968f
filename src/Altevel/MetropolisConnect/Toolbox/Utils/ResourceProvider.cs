/*
 * Single facade that tools and categories receive instead of three separate services. Every icon
 * getter forwards to the icon provider, GetView to the view provider and InputMessageBox to the
 * message controller. It adds no caching or logic of its own, so what happens on a missing
 * resource depends on the wrapped provider.
 */
using System;
using Altevel.MetropolisConnect.Toolbox.View;
using Altevel.MetropolisConnect.Toolbox.WrapperInterface;
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.Utils;

namespace Altevel.MetropolisConnect.Toolbox.Utils
{
    public class ResourceProvider  : IResourceIconProvider, IResourceViewProvider, IMessageController
    {
        private readonly IResourceIconProvider IconProvider;
        private readonly IResourceViewProvider ViewProvider;
        private readonly IMessageController MessageController;

        /// <summary>
        /// Parameter order is message controller, view provider, icon provider. None of them is
        /// null-checked, so a missing service fails only when its method is first used.
        /// </summary>
        public ResourceProvider(
            IMessageController messageController,
            IResourceViewProvider viewProvider,
            IResourceIconProvider iconProvider)
        {
            MessageController = messageController;
            ViewProvider = viewProvider;
            IconProvider = iconProvider;
        }

        public Sprite GetPointerIcon()
        {
            return IconProvider.GetPointerIcon();
        }

        public Sprite GetAreaSelectionIcon()
        {
            return IconProvider.GetAreaSelectionIcon();
        }

        public Sprite GetPinIcon()
        {
            return IconProvider.GetPinIcon();
        }

        public Sprite GetMagicPointerIcon()
        {
            return IconProvider.GetMagicPointerIcon();
        }

        public Sprite GetColorBucketIcon()
        {
            return IconProvider.GetColorBucketIcon();
        }

        public Sprite GetLineIcon()
        {
            return IconProvider.GetLineIcon();
        }
        
        /// <summary>
        /// Names resolve against the wrapped provider's folder, so categories and tools that share
        /// one ResourceProvider look up their prefabs in the same place.
        /// </summary>
        public T GetView<T>(string resourceName) where T : BaseView
        {
            return ViewProvider.GetView<T>(resourceName);
        }

        public Sprite GetShapeIcon()
        {
            return IconProvider.GetShapeIcon();
        }

        public Sprite GetTextIcon()
        {
            return IconProvider.GetTextIcon();
        }

        public void InputMessageBox(string title, string defaultText, Action<string> output)
        {
            MessageController.InputMessageBox(title, defaultText, output);
        }

        public Sprite GetKMLIcon()
        {
            return IconProvider.GetKMLIcon();
        }
        
        public Sprite GetPOIIcon()
        {
            return IconProvider.GetPOIIcon();
        }

        public Sprite GetPathPointIcon()
        {
            return IconProvider.GetPathPointIcon();
        }
    }
}
