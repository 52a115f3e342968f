/// <summary>
/// Operation outcomes: FAILED, COMPLETED or INVALID_SESSION.
/// </summary>
public enum OperationStatus
{
    FAILED,
    COMPLETED,
    INVALID_SESSION
}
