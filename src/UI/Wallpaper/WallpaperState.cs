/*
 * A two-state slider enum and a three-state wallpaper enum, both defaulting to member 0.
 */
namespace UI.Wallpaper
{
    public enum SliderState
    {
        Off = 0,
        Open = 1,
    }

    public enum WallpaperState
    {
        Normal = 0,
        Use = 1,
        Lock = 2,
    }
}
