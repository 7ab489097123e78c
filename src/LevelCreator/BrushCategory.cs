/*
 * Groups of level brushes; BrushData.Index chooses a variant within one group.
 */
namespace QuavaRa.LevelCreator
{
    public enum BrushCategory
    {
        Characters,
        Misc,
        Platforms,
        Obstacles,
        Collectables
    }
}
