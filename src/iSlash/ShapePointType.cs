/*
 * Kinds of shape point; LevelBuildSystem builds every table point as Normal.
 */
namespace iSlash
{
    public enum ShapePointType
    {
        Normal
    }
}
