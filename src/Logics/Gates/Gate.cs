/*
 * Owns the single TCP connection to the game server and moves messages in both directions between
 * it and the game logic. Send queues outgoing messages, which are handed one at a time to the
 * Sender. The Recver decodes incoming frames on socket callback threads and queues them through
 * OnRecvedMsg. Update keeps a local copy of server time ticking and, while connected, sends at
 * most one message and dispatches at most one per call. Heartbeat replies set the server clock,
 * and Close drops both queues and the heartbeat timer.
 */
using System;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Auxiliary.Awaiters;
using Config.Json;
using Config.Script;
using Config.Untils;
using Logics.Auxiliary;
using TimeUtils = Logics.Auxiliary.TimeUtils;
using Logics.Players;
using NetMsg;
using NetWorkMsg;
using UI;
using UI.Common;

using UnityEngine;

using Debug = UnityEngine.Debug;

using Timer = System.Timers.Timer;

namespace Logics.Gates
{
    public static class Gate
    {
        #region 静态域
        
        /// <summary>
        /// Id of the last server passed to Connect; nonzero means a socket was already used and
        /// must be replaced before connecting again.
        /// </summary>
        static int _serverId = 0;
        static readonly Recver _recver;
        static readonly Sender _sender;
        /// <summary>
        /// Concurrent queues, because the heartbeat timer and the socket callbacks touch them off
        /// the caller's thread. Close swaps in new empty queues instead of clearing these.
        /// </summary>
        static ConcurrentQueue<IIdPackable> _toSend;
        static ConcurrentQueue<ServerMsgInfo> _serverMsg;

        static Timer _heartTimer;
        /// <summary>
        /// Real time, in seconds since startup, when PrecisionServerTime was last advanced.
        /// </summary>
        static float _lastLocalServerTimeUpdate;

        #endregion

        #region 静态属性

        public static Socket Socket { get; private set; }
        public static LazyScriptCfg<GateCfg> GateCfg { get; private set; }
        /// <summary>
        /// Whole seconds, truncated from the precise value.
        /// </summary>
        public static int ServerTime => (int)PrecisionServerTime;
        public static double PrecisionServerTime { get; private set; }
        public static GateState State { get; private set; } = GateState.WaitConnect;

        #endregion
        
        #region 构造函数
        
        static Gate()
        {
            // IPv4 TCP socket; Connect may replace it.
            Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            GateCfg = new LazyScriptCfg<GateCfg>();
            _toSend = new ConcurrentQueue<IIdPackable>();
            _serverMsg = new ConcurrentQueue<ServerMsgInfo>();
            _recver = new Recver();
            _sender = new Sender();
        }
        
        #endregion
        
        #region 主体

        public static void Update()
        {
            UpdateLocalServerTime();
            // Server time keeps advancing even while not connected.
            if (State != GateState.Connected) return;
            DoSender();
            // Each call sends at most one queued message and handles at most one received one.
            Dispatch();
        }
        
        // 发送消息，异步消息发送后不需要等待回调，用于任何一方的消息传送
        public static void Send(IIdPackable msg)
        {
            // Only enqueues, so it can be called from any thread; the message goes out on a later
            // Update once the Sender is idle.
            _toSend.Enqueue(msg);
        }
        
        // 发送消息，但产生等待句柄，这里需要等待回调，只能由客户端主动发起
        public static async Task<IUnPackable> SendAsync(IServerCallbackable msg, bool block = true)
        {
            Send(msg);
            // Blocking mode shows the wait overlay for the whole round trip.
            if (block) WaitSync.Show();
            // The message object itself is awaited, so its completion supplies the reply.
            var result = await msg;
            if (block) WaitSync.Hide();
            return result;
        }
        
        #endregion
        
        #region 消息下发和处理
        
        public static void OnRecvedMsg(ServerMsgInfo msg)
        {
            // Called from the receive callback thread; Update handles the message later.
            _serverMsg.Enqueue(msg);
        }

        static void StartTimer()
        {
            if (_heartTimer == null)
            {
                // Created once with a period of HeartTime seconds, converted to milliseconds. It
                // repeats until Close stops and discards it.
                _heartTimer = new Timer(TimeSpan.FromSeconds(GateCfg.Cont.HeartTime).TotalMilliseconds)
                    { AutoReset = true };
                // Elapsed fires on a thread-pool thread, which is why this path only enqueues
                // through Send.
                _heartTimer.Elapsed += (sender, args) => Send(new HeartQ());
            }

            _heartTimer.Start();
        }

        public static void BeginHeartbeat()
        {
            // Sends one heartbeat right away so server time is known before the first timer period
            // ends.
            Send(new HeartQ());
            StartTimer();
        }

        private static void UpdateLocalServerTime()
        {
            // Zero until the first heartbeat reply arrives, so nothing is extrapolated before
            // then.
            if (PrecisionServerTime <= 1) return;
            float now = Time.realtimeSinceStartup;
            // Example: a reply with timestamp 1000 arriving at real time 50, then an update at
            // 50.5, gives 1000.5, and ServerTime reads 1000.
            PrecisionServerTime += now - _lastLocalServerTimeUpdate;
            _lastLocalServerTimeUpdate = now;
        }

        #endregion

        #region 合法操作

        public static void DoCreate(string account, string name, Sex sex)
        {
            Send(new CreateQ {Account = account, Name = name, Sex = sex});
        }

        public static async Task<LoginP> DoLoginAsync(string account, int time, string token)
        {
            // The login timestamp is sent as an unsigned value and the reply is cast to LoginP.
            var result = await SendAsync(new LoginQ {Account = account, TimeStamp = (uint)time, Token = token});
            return (LoginP)result;
        }

        public static void DoUnLogin()
        {
            // The logout message goes out before Close replaces the queue.
            Send(new UnLoginQ());
            DoSender();
            Close();
        }

        public static async void OnLost()
        {
            // Only the first loss notice while connected acts. Close then leaves the state at
            // Closeing, so later notices return here.
            if (State != GateState.Connected) return;
            State = GateState.Lost;
            Close();
            // The login scene is loaded only after the message box completes.
            await MessageBox.ShowCommon(GateCfg.Cont.ConnectLost, 0f);
            LoadScene.Load(LoadScene.Login, false);
        }
        
        internal static async void OnKickByRelogin()
        {
            // Unlike OnLost, this runs regardless of the current state.
            Close();
            await MessageBox.ShowCommon(GateCfg.Cont.KickByRelogin, 0f);
            LoadScene.Load(LoadScene.Login, false);
        }

        public static void Close()
        {
            // Closing the socket aborts any pending receive or send, and their callbacks detect
            // this as OperationAborted.
            Socket.Close();
            State       = GateState.Closeing;
            _toSend      = new ConcurrentQueue<IIdPackable>(); // 需要清空未处理消息
            _serverMsg    = new ConcurrentQueue<ServerMsgInfo>();
            // The timer is stopped, disposed and nulled, so the next BeginHeartbeat builds a fresh
            // one.
            _heartTimer?.Stop();
            _heartTimer?.Close();
            _heartTimer = null;
            // 对到时被遗忘的事件清除，否则可能造成逻辑需要在本次运行周期生存，不进入还原阶段的泄漏
            TimeUtils.TimerWheel.Clear();
        }
        
        public static IAsyncResult Connect(ServerInfo info)
        {
            // A closed socket cannot be reused, so every connection after the first gets a new
            // socket.
            if (_serverId != 0)
            {
                Socket.Close();
                Socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            }
            _serverId = info.Id;
            State = GateState.Connecting;
            Notifier.Dispatch(Notice.Connecting);
            // Returns immediately; ConnectCallback later reports the outcome through notices.
            return Socket.BeginConnect(info.Ip, (int)info.Port, ConnectCallback, null);
        }
        
        static void ConnectCallback(IAsyncResult ar) 
        {
            try
            {
                Socket.EndConnect(ar);
                // On success the receive loop starts, and it keeps itself going until the socket
                // fails or closes.
                State = GateState.Connected;
                Notifier.Dispatch(Notice.ConnectSuccess);
                _recver.BeginRecv();
            }
            catch (SocketException e)
            {
                Logic.Instance.Logger.LogException(e);
                // A failed connect returns to WaitConnect, so Connect can be called again.
                State = GateState.WaitConnect;
                Notifier.Dispatch(Notice.ConnectFailed);
            }
        }
        
        static void Dispatch()
        {
            if (_serverMsg.IsEmpty) return;
            // 本地先执行消息
            if (!_serverMsg.TryDequeue(out var info)) return;
            // Logic handlers run before the UI router sees the same message.
            Dispatch(info);
            UIRouter.Dispatch(info);
        }
        
        static void Dispatch(ServerMsgInfo info)
        {
            // The route's set picks the owning subsystem, and the raw tag is cast to that set's
            // own enum.
            uint tag = info.Route.MsgEnum;
            switch (info.Route.Set)
            {
                case MsgSetEnum.Gate:
                    Dispatch((GateEnum)tag, info.Msg);
                    break;
                case MsgSetEnum.Player:
                    Player.Instance.Dispatch((PlayerEnum)tag, info.Msg);
                    break;
                case MsgSetEnum.App:
                    Player.Instance.AppSets.Dispatch((AppEnum)tag, info.Msg);
                    break;
                case MsgSetEnum.Chat:
                    Player.Instance.Chat.Dispatch((ChatEnum)tag, info.Msg);
                    break;
                case MsgSetEnum.Dragon:
                    Player.Instance.Dragons.Dispatch((DragonEnum)tag, info.Msg);
                    break;
                case MsgSetEnum.Phone:
                    Player.Instance.Phone.Dispatch((PhoneEnum)tag, info.Msg);
                    break;
                case MsgSetEnum.Card:
                    Player.Instance.Card.Dispatch((CardEnum)tag, info.Msg);
                    break;
                case MsgSetEnum.ParallelWorld:
                    Player.Instance.ParallelWorld.Dispatch((ParallelWorldEnum)tag, info.Msg);
                    break;
                case MsgSetEnum.Wallpaper:
                    Player.Instance.Wallpaper.Dispatch((WallpaperEnum)tag, info.Msg);
                    break;
                case MsgSetEnum.Music:
                    Player.Instance.Music.Dispatch((MusicEnum) tag, info.Msg);
                    break;
                case MsgSetEnum.Hatch:
                    Player.Instance.Hatch.Dispatch((HatchEnum)tag, info.Msg);
                    break;
                case MsgSetEnum.Task:
                    Player.Instance.Mission.Dispatch((TaskEnum)tag, info.Msg);
                    break;
                case MsgSetEnum.Equip:
                    Player.Instance.Equip.Dispatch((EquipEnum)tag, info.Msg);
                    break;
                case MsgSetEnum.Map:
                    Player.Instance.Map.Dispatch((MapEnum)tag, info.Msg);
                    break;
                case MsgSetEnum.Food:
                    Player.Instance.Food.Dispatch((FoodEnum)tag, info.Msg);
                    break;
                default:
                    Logic.Instance.Logger.LogWarning("", $"未处理的消息类型:{info.Route.Set}");
                    break;
            }
        }
        
        static void Dispatch(GateEnum tag, IUnPackable msg)
        {
            switch (tag)
            {
                case GateEnum.HeartP:
                    // Stores the server timestamp and the real time it arrived, the base that
                    // UpdateLocalServerTime extrapolates from.
                    PrecisionServerTime = ((HeartP) msg).TimeStamp;
                    _lastLocalServerTimeUpdate = Time.realtimeSinceStartup;
                    break;
                case GateEnum.CreateP:
                    // The player starts only on a successful create or login result.
                    if (((CreateP) msg).Result == CreateResult.Succ)
                        Player.StartPlayer();
                    break;
                case GateEnum.LoginP:
                    if (((LoginP) msg).Result == NetMsg.LoginResult.Success)
                        Player.StartPlayer();
                    break;
                case GateEnum.KickByReloginP:
                    OnKickByRelogin();
                    break;
                default:
                    Logic.Instance.Logger.LogWarning("", $"未处理的消息类型:{tag}");
                    break;
            }
        }

        #endregion
        
        #region 发送队列
        
        static void DoSender()
        {
            // Only one message is in flight at a time, because the Sender packs into a single
            // shared buffer.
            if (!_sender.IsIdle) return;
            if (_toSend.IsEmpty) return;
            if (_toSend.TryDequeue(out var msg)) _sender.Send(msg);
        }
        
        #endregion
    }
}
