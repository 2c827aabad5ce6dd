namespace HexConnect
{
    /// <summary>
    /// The tile codes of the level files, as ProcessHex reads them. Codes above Light (3 to 32) are the
    /// connectors; 0 is an empty cell, for which no tile is built.
    /// </summary>
    public enum HexType
    {
        Empty = 0,
        PowerSource = 1,
        Light = 2
    }
}
