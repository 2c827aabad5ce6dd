namespace Games.MindStream
{
    [System.Serializable]
    public class ColorShapePair
    {
        public ColorShapePair(PositionColor c, PositionShape s)
        {
            color = c;
            shape = s;
        }

        public PositionColor color;
        public PositionShape shape;

        public override string ToString()
        {
            // The lower-case form is used as a texture file name, e.g. "blue_circle".
            return color.ToString().ToLower() + "_" + shape.ToString().ToLower();
        }
    }
}
