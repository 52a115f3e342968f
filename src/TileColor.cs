/// <summary>
/// Tile color choices: DARK, GREEN and WHITE.
/// </summary>
public enum TileColor
{
    DARK,
    GREEN,
    WHITE
}
