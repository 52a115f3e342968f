/// <summary>
/// Load result, where FAILED is 0 and SUCCEED is 1.
/// </summary>
public enum FileLoadStatus
{
    FAILED,
    SUCCEED
}
