/// <summary>
/// Banner position enum starting at 1, so the default value 0 names no member.
/// </summary>
public enum IronSourceBannerPosition
{
    TOP = 1,
    BOTTOM = 2
}
