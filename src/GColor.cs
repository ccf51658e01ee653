/*
 * Holds a shared palette of Unity Colors, each written as 0–255 channel values and divided by 255f
 * so it lands in Unity's 0–1 range. FormatHtmlColor wraps text in a bracketed hex color tag built
 * by ColorUtil.ToHex and ends it with a closing marker. The colors are public static fields rather
 * than constants, so assigning to one changes it for every later reader.
 */
using UnityEngine;
public class GColor
{
    /// <summary>
    /// Closing marker placed after the colored text so the tint stops there; it pairs with the
    /// "[rrggbb]" opening tag.
    /// </summary>
    private const string END_COLOR = "[-]";
    /// <summary>
    /// Dividing the whole Color by 255f scales all four components, alpha included; 255/255f gives
    /// 1, so this is opaque black.
    /// </summary>
    public static Color Black = new Color(0, 0, 0, 255) / 255f;
    public static Color White = new Color(255, 255, 255, 255) / 255f;
    /// <summary>
    /// Alpha 200 divides to about 0.78, so this white is partly transparent; StageBackGray uses the
    /// same alpha.
    /// </summary>
    public static Color StageBackWhite = new Color(255, 255, 255, 200) / 255f;
    public static Color DarkRed = new Color(202, 60, 60, 255) / 255f;
    public static Color CarrotRed = new Color(204, 61, 61, 255) / 255f;
    public static Color LightRed =new Color(255, 0, 0, 255) / 255f;
    public static Color FontRed =new Color(225, 75, 75, 255) / 255f;
    public static Color BorderRed =new Color(109, 33, 33, 255) / 255f;
    
    public static Color DarkPink = new Color(221, 107, 124, 255) / 255f;
    public static Color PeachPink = new Color(255, 0, 255, 255) / 255f;
    
    public static Color DarkOrange = new Color(226, 168, 86, 255) / 255f;
    public static Color Orange = new Color(241, 207, 64, 255) / 255f;
    public static Color ParserOrange = new Color(255, 124, 0, 255) / 255f;
    
    public static Color Yellow = new Color(255, 255, 0, 255) / 255f;
    
    public static Color LightGreen = new Color(168, 255, 185, 255) / 255f;
    public static Color NoramlGreen = new Color(87, 255, 86, 255) / 255f;
    public static Color DarkGreen = new Color(13, 99, 34, 255) / 255f;
    public static Color Green = new Color(113, 192, 105, 255) / 255f;
    public static Color PureGreen = new Color(0, 255, 0, 255) / 255f;
    public static Color BrightGreen = new Color(0, 255, 2, 255) / 255f;
    public static Color AptRankGreen = new Color(78, 238, 117, 255) / 255f;
    /// <summary>
    /// Holds the same channel values as DarkGreen, and OutlineBlue, OutlinePurple and OutlineGold
    /// likewise match their Dark entries. Color is a struct, so each field is its own value and
    /// reassigning one leaves the other unchanged.
    /// </summary>
    public static Color OutlineGreen = new Color(13, 99, 34, 255) / 255f;
    public static Color ParserGreen = new Color(10, 90, 10, 255) / 255f;
    public static Color FontGreen = new Color(226, 255, 124, 255) / 255f;
    public static Color BorderGreen = new Color(20, 152, 32, 255) / 255f;

    public static Color LightGray = new Color(139, 139, 139, 255) / 255f;
    public static Color Gray = new Color(150, 150, 150, 255) / 255f;
    public static Color DarkGray = new Color(80, 80, 80, 255) / 255f;
    public static Color ParserGray = new Color(50, 50, 50, 255) / 255f;
    public static Color EquipGrowGray = new Color(159, 159, 159, 255) / 255f;
    public static Color StageMaskGray = new Color(152, 152, 152, 255) / 255f;
    public static Color StageBackGray = new Color(152, 152, 152, 200) / 255f;

    public static Color PureBlue = new Color(0, 0, 255, 255) / 255f;
    public static Color LightBlue = new Color(194, 237, 255, 255) / 255f;
    public static Color DarkBlue = new Color(13, 100, 188, 255) / 255f;
    public static Color AptRankBlue = new Color(25, 207, 255, 255) / 255f;
    public static Color OutlineBlue = new Color(13, 100, 188, 255) / 255f;
    public static Color ParserBlue = new Color(1, 66, 253, 255) / 255f;
    /// <summary>
    /// Alpha 255 gives full opacity after the division.
    /// </summary>
    public static Color EquipGrowBlue = new Color(40, 192, 248, 255) / 255f;

    public static Color LightPurple = new Color(234, 207, 255, 255) / 255f;
    public static Color Purple = new Color(157, 83, 227, 255) / 255f;
    public static Color DarkPurple = new Color(83, 59, 171, 255) / 255f;
    public static Color AptRankPurple = new Color(203, 90, 247, 255) / 255f;
    public static Color OutlinePurple = new Color(83, 59, 171, 255) / 255f;
    public static Color ParserPurple = new Color(183, 120, 242, 255) / 255f;


    public static Color PowerDamgeGold = new Color(240, 234, 180, 255) / 255f;
    public static Color LightGold = new Color(255, 247, 114, 255) / 255f;
    public static Color DarkGold = new Color(154, 119, 22, 255) / 255f;
    public static Color AptRankGold = new Color(204, 168, 44, 255) / 255f;
    public static Color OutlineGold = new Color(154, 119, 22, 255) / 255f;
    public static Color ParserGold = new Color(255, 192, 21, 255) / 255f;
    public static Color EquipGrowGold = new Color(252, 255, 34, 255) / 255f;

    public static Color AptRankBrown = new Color(66, 57, 50, 255) / 255f;

    // Format a htmlcolor string
    public static string FormatHtmlColor(Color clr, string context)
    {
        // The text is inserted unchanged between the opening tag and END_COLOR, and ToHex drops
        // alpha, so transparency never reaches the markup; White with "text" gives
        // "[ffffff]text[-]".
        return string.Format("[{0}]{1}{2}", clr.ToHex(), context, GColor.END_COLOR);
    }
}
