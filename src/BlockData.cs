/// <summary>
/// A saved waiting piece: its angle index and its tiles' dots in tile order.
/// </summary>
public class BlockData
{
    public int randAngle;
    public int[] tileDots;
}
