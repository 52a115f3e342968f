/// <summary>
/// Read outcomes: Success, Failed and Completed.
/// </summary>
public enum ReadState
{
    Success,
    Failed,
    Completed
}
