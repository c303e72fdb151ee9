/*
 * Client-side wallpaper state kept in step with the server. Until the module is initialized,
 * CheckSynchronized sends an info query. Dispatch handles the GetWallpaperInfoP reply: it fills
 * RefreshTime, WallpaperId and Unlocks, then marks the module initialized. ChangeWallpaperAsync
 * sends a change request and returns the reply cast to ChangeWallpaperP.
 */
using System.Threading.Tasks;
using Logics;
using Logics.Gates;
using NetMsg;
using NetWorkMsg;

public class Wallpaper : IServerModule
{
    public int RefreshTime { get; private set; }
    public int WallpaperId { get; private set; }
    public int Unlocks { get; private set; }
    public bool _isInited { get; private set; }

    public Wallpaper()
    {
        _isInited = false;
    }

    public async Task CheckSynchronized()
    {
        if (!_isInited)
            await Gate.SendAsync(new GetWallpaperInfoQ(), true);
    }

    public async Task<ChangeWallpaperP> ChangeWallpaperAsync(int wallpaperId)
    {
        ChangeWallpaperQ q = new ChangeWallpaperQ();
        q.WallpaperId = (uint)wallpaperId;
        // An invalid cast is thrown if the reply is not a ChangeWallpaperP. WallpaperId is not
        // updated by this method.
        return (ChangeWallpaperP)await Gate.SendAsync(q, true);
    }

    /// <summary>
    /// NetMsg层调用 指派解释服务器返回的消息
    /// </summary>
    public void Dispatch(WallpaperEnum tag, IUnPackable msg)
    {
        // Before initialization, every tag except the info reply is ignored, so later messages
        // cannot act on unset state.
        if (tag != WallpaperEnum.GetWallpaperInfoP && !_isInited)
                return;

        switch (tag)
        {
            case WallpaperEnum.GetWallpaperInfoP:
                {
                    GetWallpaperInfoP p = (GetWallpaperInfoP)msg;
                    RefreshTime = (int)p.RefreshTime;
                    WallpaperId = (int)p.WallpaperId;
                    Unlocks = (int)p.Unlocks;
                    // Set last, after all three values are stored, so the guard above opens only
                    // once state is complete.
                    _isInited = true;
                }
                break;
        }
    }

    public void DayRefresh()
    {
    }
}
