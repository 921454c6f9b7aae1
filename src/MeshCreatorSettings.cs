/// <summary>
/// Heights raise each layer toward the camera; insets move the bevel and upper layers inward
/// from the outline. CornerBevel chamfers the outline's own corners.
/// </summary>
public class MeshCreatorSettings
{
    public float UpperHeight;
    public float UpperInset;
    public float BevelHeight;
    public float BevelInset;
    public float BaseHeight;
    public float CornerBevel;

    public MeshCreatorSettings(float upperHeight, float upperInset, float bevelHeight, float bevelInset, float baseHeight, float cornerBevel)
    {
        UpperHeight = upperHeight;
        UpperInset = upperInset;
        BevelHeight = bevelHeight;
        BevelInset = bevelInset;
        BaseHeight = baseHeight;
        CornerBevel = cornerBevel;
    }
}
