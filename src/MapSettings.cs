/*
 * Keeps map camera preferences in PlayerPrefs and edits them on a page of two sliders and a toggle
 * built in OnStart. The camera-duration and rotation properties read and write PlayerPrefs
 * directly, while the single-pin altitude is cached in a static field after its first read. OnExit
 * relies on OnStart having created inspectContainer, which it converts, clears and destroys.
 */
using UnityEngine;

using UnityEngine.Events;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "NewMapSettings", menuName = "Settings/Create/MapSettings")]
public class MapSettings : SettingsBehaviour
{
    public static float MaxCameraDuration
    {
        get
        {
            // Defaults to 5 seconds, which is inside the 3 to 20 range the slider offers.
            return PlayerPrefs.GetFloat("MaxCameraDuration", 5);
        }
        set
        {
            PlayerPrefs.SetFloat("MaxCameraDuration", value);
        }
    }
    public static bool CameraRotate
     {
         get
         {
            // Stored as 1 or 0 with a default of 1, so rotation is on until the player turns it
            // off.
            return PlayerPrefs.GetInt("CameraRotate", 1) == 1;
         }
         set
         {
            PlayerPrefs.SetInt("CameraRotate", value ? 1 : 0);
         }
     }
     
    [System.NonSerialized] public InspectContainer inspectContainer;
    public override void OnExit()
    {
        // The container is converted before base.OnExit, and it is cleared and destroyed only
        // after base.OnExit returns.
        inspectContainer.ToMobileContainer();
        base.OnExit();
        
        inspectContainer.Clear();
        Destroy(inspectContainer.gameObject);
    }

    public const float SinglePinCameraViewAltitudeDefault = 2f;
    public const float SinglePinCameraViewAltitudeMax = 15;
    public const float SinglePinCameraViewAltitudeMin = 1.5f;
    /// <summary>
    /// -1 marks the cache as not yet read. It lies below the 1.5 minimum, so no value set through
    /// the slider can be mistaken for it.
    /// </summary>
    private static float singlePinCameraViewAltitude = -1;

    public static float SinglePinCameraViewAltitude
    {
        get
        {
            if (singlePinCameraViewAltitude == -1)
            {
                singlePinCameraViewAltitude = PlayerPrefs.GetFloat("SinglePinCameraViewAltitude", MapSettings.SinglePinCameraViewAltitudeDefault);
            }

            return singlePinCameraViewAltitude;
        }
        // Only this setter updates the cache, so a value written to the same preference elsewhere
        // is not seen while the cache holds a value.
        private set
        {
            PlayerPrefs.SetFloat("SinglePinCameraViewAltitude", value);
            singlePinCameraViewAltitude = value;
        }
    }
    public override void OnStart()
    {
         inspectContainer= GetTransform().ToInspectContainer();
         inspectContainer.LayoutGroup.padding = new RectOffset(10,10,10,10);
         inspectContainer.LayoutGroup.spacing = 5;
         inspectContainer.Add<InspectSlider>().ApplyData(new SliderData
         {
             Min = 3,
             Max = 20,
             Title = STR.MaxCameraDuration+" ("+STR.Seconds.ToLower()+")",
             Value = MaxCameraDuration,
             OnValueChanged = f =>
             {
                MaxCameraDuration = f;
             }
         });
         inspectContainer.Add<InspectSlider>().ApplyData(
             new SliderData()
             {
                 Min = SinglePinCameraViewAltitudeMin,
                 Max = SinglePinCameraViewAltitudeMax,
                 Title = STR.SinglePinCameraViewAltitudeString?? "",
                 Value = MapSettings.SinglePinCameraViewAltitude,
                 OnValueChanged = value => MapSettings.SinglePinCameraViewAltitude = value
             }
             );

         var inspectToggle = inspectContainer.Add<InspectToggle>();
         inspectToggle.Set(STR.CameraRotatable, CameraRotate);
         inspectToggle.SetFontSize(80);
         inspectToggle.OnToggleChanged.AddListener(b =>
         {
             CameraRotate = b;
         });
         inspectToggle.Height = 70;
    }

    private void UpdateKMLMapData_Click()
    {
        MapCacheData.Get().UpdateMapIconsData();
    }

    public override string GetTitle()
    {
        return STR.MapSettings;
    }

    public override string GetButtonTitle()
    {
        return STR.Map;
    }
}
