namespace HexConnect
{
    /// <summary>
    /// The level editor's side of the game. While a level is edited a solved level does not end and no
    /// hint toast shows; in the game isInEditor stays false.
    /// </summary>
    public static class LE_HexController
    {
        public static bool isInEditor = false;
    }
}
