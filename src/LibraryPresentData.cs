using System;
using DataServer;

/// <summary>
/// One presentation of the online library, as the library window lists it.
/// </summary>
[Serializable]
public class LibraryPresentData
{
    public int Id;
    public string Name;
    public string OwnerName;
    public DateTime Date;

    public LibraryPresentData(PresentInfoWeb info)
    {
        Id = info.Id;
        Name = info.Name;
        OwnerName = info.UserInfo != null ? info.UserInfo.Name : string.Empty;
        // A negative file time would throw, so it reads as the earliest date.
        Date = DateTime.FromFileTimeUtc(Math.Max(0, info.Date));
    }
}
