/*
 * Wallpaper change outcomes, with Success pinned to 0.
 */
namespace NetMsg
{
    public enum ChangeWallpaperResult
    {
        Success = 0,
        NoChange,
        Locked,
    }
}
