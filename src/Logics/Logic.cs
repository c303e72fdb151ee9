/*
 * Starts the game by creating one hidden, persistent object before the first scene loads, and uses
 * that object's Unity callbacks as the main loop. Awake builds the shared services: the plugin
 * bridge, audio, the next-frame queue, the logger and the local database. It also hooks log
 * capture and scene unloading. Update then ticks timers, the network gate, deferred actions,
 * registered servers, notifications, back-key handling and the logger, in that order, every frame.
 * A scene unload resets UI-bound state and plugin routes, while quitting and Close shut down the
 * connection, database and logger.
 */
using System.Collections.Generic;
using System.Threading;
using Logics.Auxiliary;
using Logics.Auxiliary.Audios;
using Logics.Auxiliary.TimeUtils;
using Logics.Gates;
using UI;
using UI.Common;
using UI.Widgets;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Logics
{
    /// <summary>
    /// Groups a message id with its route info and unpacked body.
    /// </summary>
    public class ServerMsgInfo
    {
        public uint Id;
        public NetMsg.MessageRouteInfo Route;
        public NetWorkMsg.IUnPackable Msg;
    }

    /// <summary>
    /// 游戏主逻辑
    /// </summary>
    public class Logic : MonoBehaviour
    {
        public const int InvalidId = 0;

        /// <summary>
        /// Runs automatically before the first scene loads, so Instance and its services exist
        /// before scene objects wake.
        /// </summary>
        [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
        static void Initialize()
        {
            Application.targetFrameRate = 30;
            // Fixes number and date formatting on the main thread to the zh-CN culture, whatever
            // the device locale is.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("zh-CN");

            AsyncTools.Initialize();
            // AddComponent runs Awake at once. DontSave in HideAndDontSave keeps the object alive
            // across scene loads.
            Instance = new GameObject("Logic") { hideFlags = HideFlags.HideAndDontSave }.AddComponent<Logic>();
        }

        /// <summary>
        /// 总逻辑实例
        /// </summary>
        public static Logic Instance { get; private set; }

        /// <summary>
        /// 数据库句柄
        /// </summary>
        public iBoxDB.LocalServer.AutoBox Db { get; private set; }

        public AndroidPlugin Plugin { get; private set; }

        /// <summary>
        /// 音频管理器
        /// </summary>
        public AudioManager AudioManager { get; private set; }

        /// <summary>
        /// 下一帧执行的代码集合
        /// </summary>
        public NextFrameHelper NextFrameHelper { get; private set; }

        /// <summary>
        /// 运行日志记录
        /// </summary>
        public DailyLogger Logger { get; private set; }

        private List<IServer> _updates;

        private iBoxDB.LocalServer.DB _db;

        private void Awake()
        {
            _updates = new List<IServer>();
            Plugin = new AndroidPlugin();
            AudioManager = new AudioManager(gameObject);
            NextFrameHelper = new NextFrameHelper();
            Logger = new DailyLogger();
            // The database is opened here so that Db is ready before any other code reads it.
            InitDatabase();
            //注册全局捕获异常
            Application.logMessageReceived += Logger.HandleLog;
            // Every scene unload resets the UI and plugin state through OnSceneUnloaded.
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void Update()
        {
            TimerWheel.Update();

            Gate.Update();

            NextFrameHelper.Update();

            // Count is read again on each pass, so a server added through AddUpdate during this
            // loop is ticked in the same frame.
            for (var i = 0; i < _updates.Count; i++)
                _updates[i].Update();

            Notifier.Update();
            TouchUpdate();
            
            Logger.Update();
        }

        public void Close()
        {
            // The gate is closed first, then the database opened in InitDatabase, then the logger.
            Gate.Close();
            _db.Close();
            
            Logger.Close();
        }

        private void TouchUpdate()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape is how Unity reports the Android back button, which steps back through
                // the frame stack.
                FrameStack.Backtrack();
            }
        }

        private void OnSceneUnloaded(Scene scene)
        {
            TimerWheel.ClearUiTimer();
            UIRouter.Clear();
            Notifier.Clear();
            AudioManager.Clear();
            UICanvasHelper.Clear();
            FrameStack.Clear();
            // Drops every plugin route, so handlers must be registered again after each scene
            // change.
            Plugin.Clear();
        }

        private void InitDatabase()
        {
            _db = new iBoxDB.LocalServer.DB(Application.persistentDataPath);

            // The database config is prepared before Open, and Open(0) produces the AutoBox that
            // the rest of the game uses as Db.
            DataBases.DataBase.Initialize(_db.GetConfig());

            Db = _db.Open(0);
        }

        private void OnApplicationQuit()
        {
            // Only a connected gate is shut down. With a logged-in player it logs out, otherwise
            // it just closes.
            if (Gate.State == GateState.Connected)
            {
                if (Players.Player.Instance != null)
                {
                    Gate.DoUnLogin();
                }
                else
                {
                    Gate.Close();
                }
            }
        }
        public void AddUpdate(IServer server)
        {
            _updates.Add(server);
        }

        public void PluginMessage(string msg)
        {
            Plugin.OnReceive(msg);
        }
    }
}
