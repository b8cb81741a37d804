/// <summary>
/// Lists the two audio channels, Music and SFX, as enum values.
/// </summary>
public enum AudioChannel
{
    Music,
    SFX
}
