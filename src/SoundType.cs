/// <summary>
/// Sound categories MUSIC, SFX and VO, numbered 0 to 2, with MUSIC as the default value.
/// </summary>
public enum SoundType
{
    MUSIC = 0,
    SFX = 1,
    VO = 2
}
