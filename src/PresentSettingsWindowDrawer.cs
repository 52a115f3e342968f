/*
 * Fills an inspector window with fields bound to the active presentation's card texts, visibility,
 * logo, intro video and camera speed. Each field's callback writes the new value into the
 * presentation's properties or into the PresentData itself, then saves the whole presentation at
 * once. The presentation is taken when the drawer is built, so Draw and all callbacks keep editing
 * that one even if another becomes active later.
 */
using UnityEngine;

/// <summary>
/// The active presentation's settings: the presenter card (company, presenter, title, logo and
/// whether it is shown), the intro video and the camera speed. Each change is saved at once.
/// </summary>
public class PresentSettingsWindowDrawer : InspectWindowDrawer
{
    private readonly PresentData present;

    public PresentSettingsWindowDrawer(InspectWindow window) : base(window)
    {
        present = Static.ActivePresent;
    }

    public override void Draw()
    {
        PresentProperties properties = present.Properties;

        window.Add<InspectHeader>().Set(STR.CardSettings);

        // Texts are stored when editing ends, not on every keystroke.
        InspectInputText companyName = window.Add<InspectInputText>();
        companyName.Set(STR.CompanyName, properties.CompanyName);
        companyName.AddOnEndEditListener(value =>
        {
            properties.CompanyName = value;
            Save();
        });

        InspectInputText presenterName = window.Add<InspectInputText>();
        presenterName.Set(STR.Presenter, properties.PresenterName);
        presenterName.AddOnEndEditListener(value =>
        {
            properties.PresenterName = value;
            Save();
        });

        InspectInputText presenterIdentity = window.Add<InspectInputText>();
        presenterIdentity.Set(STR.PresenterLabel, properties.PresenterIdentity);
        presenterIdentity.AddOnEndEditListener(value =>
        {
            properties.PresenterIdentity = value;
            Save();
        });

        // Set returns the toggle, so it is kept here to attach the change listener.
        InspectToggle showCard = window.Add<InspectToggle>().Set(STR.ShowPresentationCard, properties.Visibility);
        showCard.OnToggleChanged.AddListener(value =>
        {
            properties.Visibility = value;
            Save();
        });

        // The third argument of Set is the file format: png for the logo, and mp4 for the intro
        // below.
        window.Add<InspectMediaSelector>().Set(STR.Logo, present.Logo, FileFormat.png)
              .OnXFileChanged.AddListener(xFile =>
              {
                  present.Logo = xFile;
                  Save();
              });

        window.Add<InspectHeader>().Set(STR.Presentation);

        window.Add<InspectMediaSelector>().Set(STR.IntroVideo, present.Intro, FileFormat.mp4)
              .OnXFileChanged.AddListener(xFile =>
              {
                  present.Intro = xFile;
                  Save();
              });

        // The slider runs from 1 to 10, and a stored speed outside that range is only shown
        // clamped, so 0 shows as 1 and 15 as 10. The stored value changes only when the slider is
        // moved.
        window.Add<InspectSlider>().ApplyData(new SliderData
        {
            Min = 1,
            Max = 10,
            Title = STR.CameraSpeed,
            Value = Mathf.Clamp(properties.CameraSpeed, 1, 10),
            OnValueChanged = value =>
            {
                properties.CameraSpeed = value;
                Save();
            }
        });
    }

    private void Save()
    {
        // Every callback calls this, so there is no separate apply step; each single edit saves
        // the whole presentation.
        present.Save(true);
    }
}
