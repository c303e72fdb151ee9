/*
 * Numbers two wallpaper message kinds, the get as 0 and the change as 1.
 */
namespace NetMsg
{
    public enum WallpaperEnum
    {
        GetWallpaperInfoP = 0,
        ChangeWallpaperP = 1,
    }
}
