/*
 * Looks up a platform type in a colour palette and returns the first matching entry's RGB with the
 * requested alpha.
 */
using System.Collections.Generic;
using UnityEngine;

public class DoodleJumpColourUnit
{
    [System.Serializable]
    public class PlatformColourData
    {
        public DoodleJumpPlatformSegmentSystem.PlatformType type;
        public Color colour;
    }

    public static Color GetColor(DoodleJumpPlatformSegmentSystem.PlatformType type, List<PlatformColourData> colourPalette, float alpha = 1.0f)
    {
        // If the palette is empty or has no match, the result is opaque white, whatever alpha was
        // passed.
        Color returnColor = Color.white;
        foreach(PlatformColourData colour in colourPalette)
        {
            if(colour.type == type)
            {
                returnColor = new Color(colour.colour.r, colour.colour.g, colour.colour.b, alpha);
                break;
            }
        }

        return returnColor;
    }
}
