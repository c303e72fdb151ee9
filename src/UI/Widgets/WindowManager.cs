/*
 * Creates windows lazily, caches one per App config id and periodically destroys hidden ones. Show
 * looks up the App's CfgId in the creator table and builds and stores the window on first use. It
 * then calls Window.Show, which reports back through the Window overload to mark the current
 * window.
 */
using Config.Script;
using Config.Untils;
using Logics.Auxiliary.TimeUtils;
using NetMsg;
using UI.AppStore;
using UI.Chats;
using UI.Duel;
using UI.Egg;
using UI.Hatch;
using UI.HomePages;
using UI.Music;
using UI.ParallelWorld;
using UI.Phones;
using UI.Set;
using UI.Upgrade;
using UI.Wallpaper;
using UnityEngine;
using Time = UnityEngine.Time;

namespace UI.Widgets
{
    public class WindowManager : MonoBehaviour
    {
        private delegate Window WindowCreator();

        private Window[] _windows;
        private static WindowManager _ins;
        private WindowCreator[] _creators;

        private Window _currentShow;

        public static HomePage HomePage => _ins?.GetComponent<HomePage>(); 

        void Awake()
        {
            _ins = this;
            Register();
            // Sized to match the fifteen creator slots; both arrays are indexed by CfgId.
            _windows = new Window[15];
            using (LazyScriptCfg<HomePageCfg> cfg = new LazyScriptCfg<HomePageCfg>())
            {
                // The live time is read while the config is loaded, and the using block then
                // disposes it.
                TimerWheel.AddUiTimer(cfg.Cont.WindowLiveTime, CheckDestory, true);
            }
        }

        void OnDestroy() => _ins = null;

        void Register()
        {
            // Array position is the CfgId that each creator serves; slots 0 and 10 hold no
            // creator.
            _creators = new WindowCreator[]
            {
                null,
                MapWindow.Creator,//地图
                EggManager.Creator,//蛋
                ChatManager.Creator,//聊天界面
                AppStoreManager.Creator,//终端商店
                UpgradeManager.Creator,//升级界面
                PhoneManager.Creator,//终端管理器
                BreedWindow.Creator,//培育界面
                DuelManager.Creator,//战斗界面
                SetManager.Creator,//设置界面
                null,
                MusicManager.Creator,    //歌曲界面
                WallpaperManager.Creator,//壁纸界面
                ParallelWorldMessageListener.Creator, //空间界面
                HatchManager.Creator     //卵界面
            };
        }

        void CheckDestory()
        {
            for (int i = 0, n = _windows.Length; i < n; i++)
            {
                Window window = _windows[i];
                // The current window, empty slots and frames still on the frame stack are kept;
                // any other window goes only once Window.CheckDestory reports it has been hidden
                // long enough.
                if (window == _currentShow || window == null || window.IsInFrameStack) continue;

                if (!window.CheckDestory()) continue;
                Destroy(window.gameObject);
                // Clearing the slot makes the next Show for this id create a new window.
                _windows[i] = null;
            }
        }


        public static Window Show(Logics.Players.App app)
        {
            Window window = _ins._windows[app.CfgId];
            if (window == null)
            {
                window = _ins._creators[app.CfgId]();
                _ins._windows[app.CfgId] = window;
            }

            window.Show(app);
            return window;
        }

        public static Window Show(AppType type)
        {
            return Show(new Logics.Players.App(0, (int) type, null));
        }

        public static void Show(Window window)
        {
            _ins._currentShow = window;
        }
    }
}
