/*
 * Loads toolbox icon sprites from Resources under Icons/Toolbox. ToolbarIconFile reads a
 * comma-separated list of names and makes one ToolbarIcon per name; each ToolbarIcon loads its
 * sprite on first request and caches it.
 */
using System.IO;
using UnityEngine;

namespace Altevel.MetropolisConnect.Toolbox.Utils
{

    public class ToolbarIcon
    {
        private const string GeneralPath = "Icons/Toolbox";

        public string Name;

        private Sprite sprite;

        public ToolbarIcon(string path)
        {
            Name = path;
        }

        public Sprite GetSprite()
        {
            // A failed load leaves sprite null, so the next call tries again.
            if (sprite == null)
            {
                sprite = Resources.Load<Sprite>(Path.Combine(GeneralPath, Name));
            }

            return sprite;
        }
    }

    public class ToolbarIconFile
    {
        private const string GeneralPath = "Icons/Toolbox";

        private string _fileName = "toolbox_icons";

        private const char splitChar = ',';

        private System.Collections.Generic.Dictionary<string, ToolbarIcon> _toolbarIcons;

        public void LoadIcons()
        {
            var iconNameData = Resources.Load<TextAsset>(Path.Combine(GeneralPath, _fileName));
            string[] iconNames = iconNameData.text.Split(splitChar);
            _toolbarIcons = new System.Collections.Generic.Dictionary<string, ToolbarIcon>(iconNames.Length);

            for (int i = 0; i < iconNames.Length; i++)
            {
                {
                    // Names must be unique, because Dictionary.Add throws on a repeat.
                    _toolbarIcons.Add(iconNames[i], new ToolbarIcon(iconNames[i]));
                }
            }


        }

        public Sprite GetIcon(string fileName)
        {
            // Throws if LoadIcons has not run or the name is not in the list.
            ToolbarIcon data = _toolbarIcons[fileName];
            return data.GetSprite();
        }

    }
}
