/// <summary>
/// View depths; the camera looks along +z, so smaller values are drawn in front.
/// </summary>
public static class ZCollection
{
    public const float ObstcaleZ = -1f;
    public const float EffectZ = -2f;
}
