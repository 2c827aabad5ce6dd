namespace JungleFrenzy
{
    /// <summary>
    /// The type codes of the pooled course pieces. Segment files store these as ints and
    /// ObjectPool maps the same ints to its prefabs, so each value must match the pool's code.
    /// </summary>
    public enum ObjectTypes
    {
        //Ground tops
        GrassLeftTop = -1,
        GrassCenterTop = -2,
        GrassRightTop = -3,
        //Ground fills
        GrassLeft = -4,
        GrassCenter = -5,
        GrassRight = -6,
        //Water tops
        WaterLeftTop = -11,
        WaterCenterTop = -12,
        WaterRightTop = -13,
        //Water fills
        WaterLeft = -14,
        WaterCenter = -15,
        WaterRight = -16,

        PlatformWood = 1,
        PlatformWoodShort = 2,
        PlatformWoodMedium = 3,

        Coin = 11,
        GemCollectable = 12,

        //Hazards
        Wasp = 21,
        Bees = 22,
        Fire = 23,
        FlyTrap = 25,
        FloorSpikes = 26,
        Bird = 31,
        Boulder = 32,
        Snake = 33,
        WaterfallSound = 41
    }
}
