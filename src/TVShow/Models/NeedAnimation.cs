/*
 * Defines four animation states; NONE comes first, so it is the default value.
 */
namespace TVShow
{
    public enum NeedAnimation
    {
        NONE,
        FROMMOVE,
        TVSHOW,
        PREVIOUS
    }
}
