using System;

/// <summary>
/// Points at an icon by its category and its index in that category's sprite list; the name is
/// kept for reading only.
/// </summary>
[Serializable]
public class IconData
{
    public IconCategory Category;
    public int CategoryIndex;
    public string IconName;

    public IconData()
    {
    }

    public IconData(IconData other)
    {
        Category = other.Category;
        CategoryIndex = other.CategoryIndex;
        IconName = other.IconName;
    }
}
