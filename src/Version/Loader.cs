/*
 * Loads presentation JSON and reads its Version first. Files at the current data-model version
 * load directly, and version 1 files go through the Version1 model's upgrade. Newer or unsupported
 * versions show a red popup and yield null.
 */
using System;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

namespace Version
{
    public class Loader
    {
        /// <summary>
        /// Read once from the init config when the class is first used; every version comparison
        /// and every upgraded Version uses this value.
        /// </summary>
        public static int currentVersion = Tools.GetInitConfig().DataModelVersion; 

        public static PresentData LoadFromPath(string path)
        {
            if (FileManager.IsFileExist(path))
            {
                return LoadFromJson(FileManager.ReadAllText(path));
            }
            // A missing file yields an empty PresentData rather than null, unlike the version
            // failures below.
            return new PresentData();
        }

        public static PresentData LoadFromJson(string presentationJson)
        {
            var presentationData = new PresentData();

            // Overwrites a fresh instance, so fields absent from the JSON keep their defaults.
            UnityEngine.JsonUtility.FromJsonOverwrite(presentationJson, presentationData);

            var version = presentationData.Version;

            if (version < currentVersion)
            {
                // The raw JSON is upgraded rather than the parsed object, because the old shape
                // must be read by the old model.
                return Upgrade(version, presentationJson);
            }

            if (version > currentVersion)
            {
                Altevel.MetropolisConnect.Popup.PopupManager.Pop(new Altevel.MetropolisConnect.Popup.PopupData
                   (STR.ToOpenThisPresentationPleaseUpdateYourApplication,
                   Single.SingletonBase<RuntimeAssets>.Instance.ErrorIcon), 
                   new Altevel.MetropolisConnect.Popup.PopupProperties { 
                       BackgroundColor = UnityEngine.Color.red, Time = 5f });
                return null;
            }
            return presentationData;
        }

        private static PresentData Direct(string presentationJson)
        {
            var presentationData = new PresentData();

            UnityEngine.JsonUtility.FromJsonOverwrite(presentationJson, presentationData);

            return presentationData;
        }

        private static PresentData Upgrade(int version, string presentationJson)
        {
            if (version == 1)
            {
                var presentationData = new Version1.PresentationData();

                UnityEngine.JsonUtility.FromJsonOverwrite(presentationJson, presentationData);

                return presentationData.Upgrade();
            }

            // Any older version other than 1 lands here, e.g. 0 with currentVersion 2, and the
            // popup reports both numbers.
            Altevel.MetropolisConnect.Popup.Popup.New().Text(string.Format(STR.UpgradingFromVersionToVersion, version.ToString(), currentVersion))
                .Background(UnityEngine.Color.red).Time(5).Icon(Single.SingletonBase<RuntimeAssets>.Instance.ErrorIcon).Pop();

            return null;
        }
    }
}
