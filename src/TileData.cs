/// <summary>
/// A saved board cell: the dot of the tile on it.
/// </summary>
public class TileData
{
    public int dot;
}
