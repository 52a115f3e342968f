/*
 * Button tool that, when clicked, asks the FileToolbar singleton to create a map data importer.
 */
using UnityEngine;
using Altevel.MetropolisConnect.Toolbox.Utils;

namespace Altevel.MetropolisConnect.Toolbox.Tools
{
    public class KMLTool : ClickToolBase
    {
        public KMLTool(ResourceProvider resourceProvider) : base(resourceProvider)
        {
        }

        public override void OnStart()
        {
        }

        public override string GetName()
        {
            return STR.LoadKML;
        }

        protected override void OnClick()
        {
            // Nothing happens unless the active scene's TryToEdit is true; ActiveScene must be
            // non-null at this point.
            if (!SceneListView.ActiveScene.TryToEdit)
            {
                return;
            }       
            Single.SingletonBase<FileToolbar>.Instance.CreateMapDataImporter();
        }


        public override Sprite GetIcon()
        {
            return ResourceProvider.GetKMLIcon();
        }
    }
}
