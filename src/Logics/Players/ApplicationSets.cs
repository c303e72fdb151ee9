/*
 * Keeps the client's record of installed apps, keyed by app id and built from the server's
 * AppSetInfo snapshot. Local requests go through Gate. Removal and evaluation update the local
 * copy right after sending, without waiting for a reply. An installed app is added only when an
 * InstallP reply with a Success result reaches Dispatch. Lookups by config id scan the whole
 * dictionary, and every assignment to SystemLevel raises an UpdateSystemLevel notice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Logics.Auxiliary;
using Logics.Auxiliary.TimeUtils;
using Logics.Gates;
using NetMsg;
using NetWorkMsg;

namespace Logics.Players
{
    /// <summary>
    /// A star rating, text and time that the player gave an app.
    /// </summary>
    public class SelfEvaluateInfo
    {
        public uint Star;

        public string Describe;

        public System.DateTime Time;
    }

    public class App
    {
        public int AppId { get; }
        public int CfgId { get; }
        public int Level { get; }
        public List<ulong> Params { get; }

        public SelfEvaluateInfo Evaluate { get; set; }

        /// <summary>
        /// Used for newly installed apps: the level starts at 1 and the evaluation is empty. The
        /// exts list reference is kept as given.
        /// </summary>
        public App(int appId, int cfgId, List<ulong> exts)
        {
            AppId = appId;
            CfgId = cfgId;
            Params = exts;
            Level = 1;
            Evaluate = new SelfEvaluateInfo();
        }

        public App(AppInfo info)
        {
            AppId = (int)info.AppId;
            CfgId = (int)info.CfgId;
            Level = (int)info.Level;
            Params = info.Params;
            // info.Evaluate is read without a null check, and its server time is converted by
            // TimerWheel.GetDateTime.
            Evaluate = new SelfEvaluateInfo
            {
                Star = info.Evaluate.Star,
                Describe = info.Evaluate.Describe,
                Time = TimerWheel.GetDateTime(info.Evaluate.Time)
            };
        }
    }

    public class ApplicationSets : IServerModule
    {
        private readonly Dictionary<int, App> _apps;

        private int _systemLevel;

        public int SystemLevel
        {
            get => _systemLevel;
            private set
            {
                _systemLevel = value;
                Notifier.Dispatch(Notice.UpdateSystemLevel);
            }
        }

        public ApplicationSets(AppSetInfo info)
        {
            _apps = new Dictionary<int, App>();
            // Assigned through the property, so the constructor itself dispatches
            // UpdateSystemLevel.
            SystemLevel = (int)info.SystemLevel;
            for (var i = 0; i < info.Apps.Count; i++)
            {
                var app = info.Apps[i];
                // Indexer assignment means that if AppId repeats, the last entry wins.
                _apps[(int)app.AppId] = new App(app);
            }
        }

        public async Task<InstallP> InstallAsync(uint cfgId, params ulong[] ext)
        {
            // The reply is cast to InstallP. The local dictionary changes only later, when
            // Dispatch handles that reply.
            return (InstallP)await Gate.SendAsync(new InstallQ
            {
                CfgId = cfgId,
                Params = new List<ulong>(ext)
            }, true);
        }

        public SelfEvaluateInfo EvaluateReq(int cfgId, int star, string describe)
        {
            Gate.Send(new EvaluateQ
            {
                CfgId = (uint)cfgId,
                Star = (uint)star,
                Describe = describe
            });
            // The record is built locally with the device clock, not from a server reply.
            var info = new SelfEvaluateInfo
            {
                Describe = describe,
                Star = (uint)star,
                Time = DateTime.Now
            };
            // Only the first app found with this config id receives the evaluation. If there is
            // none, the info is still returned.
            var tmp = GetAppByCfgId(cfgId);
            if (tmp != null)
            {
                tmp.Evaluate = info;
            }
            return info;
        }

        public async Task<AppStoreInfo> GetStoreAppInfoAsync(int cfgId)
        {
            var result = await Gate.SendAsync(new GetStoreAppInfoQ()
            {
                CfgId = (uint)cfgId
            }, true);
            return ((GetStoreAppInfoP)result).Info;
        }

        public void RemoveAppReq(int appId)
        {
            Gate.Send(new RemoveAppQ()
            {
                AppId = (uint)appId
            });
            // The app is removed locally right after sending, whatever the server answers. An
            // unknown id leaves the dictionary unchanged.
            _apps.Remove(appId);
        }

        public void RemoveAppReq(AppType type, ulong extId)
        {
            // Because && short-circuits, Params[0] is read only for apps whose CfgId equals the
            // enum value, and those apps need at least one param. If nothing matches,
            // FirstOrDefault yields a default pair whose Value is null.
            KeyValuePair<int, App> app = _apps.FirstOrDefault(e => e.Value.CfgId == (int)type && e.Value.Params[0] == extId);
            if (app.Value == null)
                return;
            
            RemoveAppReq(app.Key);
        }

        /// <summary>
        /// 查看系统里是否已安装某物品
        /// </summary>
        /// <param name="cfgId"></param>
        /// <returns></returns>
        public bool CheckInstalledByCfgId(int cfgId)
        {
            return _apps.Any(e => e.Value.CfgId == cfgId);
        }

        /// <summary>
        /// 通过配置id来查找
        /// </summary>
        /// <param name="cfgId"></param>
        /// <returns></returns>
        public App GetAppByCfgId(int cfgId)
        {
            // Returns the first match in dictionary enumeration order, or null if none.
            foreach (var pair in _apps)
            {
                if (pair.Value.CfgId == cfgId)
                    return pair.Value;
            }
            return null;
        }

        public int GetAppNumByType(AppType type)
        {
            return _apps.Count(e => e.Value.CfgId == (int)type);
        }

        /// <summary>
        /// 通过Id来查找
        /// </summary>
        public App GetApplication(int id)
        {
            _apps.TryGetValue(id, out var app);
            return app;
        }
        
        public HashSet<int> GetApplicationIds()
        {
            // A copy, so changes to the returned set do not touch the dictionary.
            return new HashSet<int>(_apps.Keys);
        }

        public void Dispatch(AppEnum tag, IUnPackable packable)
        {
            if (tag == AppEnum.InstallP)
            {
                var packet = (InstallP)packable;
                if (packet.Result == InstallResult.Success)
                {
                    // Add throws if the AppId is already in the dictionary.
                    _apps.Add((int)packet.AppId, new App((int)packet.AppId,(int)packet.CfgId, packet.Params));
                }
            }
        }

        public void DayRefresh()
        {
        }

        public void ReqSync()
        {
        }

        public async Task CheckSynchronized(App app)
        {
            await AsyncTools.GetAwaiter(0);
        }
    }
}
