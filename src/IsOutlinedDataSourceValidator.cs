/// <summary>
/// Valid exactly when the assigned data source has polygon fill disabled.
/// </summary>
public class IsOutlinedDataSourceValidator : ContextItemValidator
{
    public DataSource DataSource;
    public override bool IsValid()
    {
        return this.DataSource.DisablePolygonFill;
    }
}
