/// <summary>
/// The icon a picker starts on, and its title.
/// </summary>
public class IconPickerData
{
    public IconData SelectedIcon;
    public string Title;
}
