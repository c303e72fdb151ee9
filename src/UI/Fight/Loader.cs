/*
 * Bridges the map plugin and the fight scene. Awake registers a handler for each plugin action
 * type and sends the current map snapshot, and OnDestroy unregisters the same eight types.
 * Handlers unpack the plugin's request, check stamina or gold where a cost applies and forward the
 * request to the player's map; the fight handler also shows the canvas and starts the fight. The
 * dragon and target lists sent to the plugin are cached between snapshots. OpenAr and CloseAr
 * toggle the AR canvas and pause or resume the camera.
 */
using Auxiliary.Attribute;
using Config.Script;
using Config.Untils;
using Extensions;
using Logics;
using Logics.Players;
using NatCamU.Core;
using NetMsg;
using System.Collections.Generic;
using System.Linq;
using StrMsg;
using StringMsg;
using UnityEngine;
using static Logics.Players.Player;

namespace UI.Fight {
    public class Loader : MonoBehaviour {
        /// <summary>
        /// Uninitialized means this class has neither played nor paused the camera, so the first
        /// OpenAr does not call Play.
        /// </summary>
        private enum NatCamStateType {
            Uninitialized, Play, Pause
        }
        public const string PlayerActorName = "P";
        public const string MonsterActorName = "M";
        public const string PlayerAttackActorName = "PA";
        public const string MonsterAttackActorName = "MA";

        [SerializeField]
        [FieldName("AR Canvas")]
        private GameObject _arCanvas;
        /// <summary>
        /// Set in Awake and cleared in OnDestroy.
        /// </summary>
        public static Loader Instance { get; private set; }
        /// <summary>
        /// 屏幕中心点坐标
        /// </summary>
        public static Vector2 CrosshairPos { get; private set; }
        private LazyScriptCfg<DragonCfgs> _dragonCfg;
        private LazyScriptCfg<MapCfg> _mapCfg;

        /// <summary>
        /// Built from all dragons on the first snapshot; later snapshots refresh only the centre
        /// fighter's entry.
        /// </summary>
        private List<StrMsg.DragonInfo> _cacheDragonInfo;
        /// <summary>
        /// Built lazily from the map's targets. Entries are pruned after a fight, and the whole
        /// list is dropped on each search so the next snapshot rebuilds it.
        /// </summary>
        private List<StrMsg.TargetInfo> _cacheTargetInfo;

        public RectTransform Canvas;
        public FightManager Manager;
        private NatCamStateType _natCamState;
        private float _scaleFactor;

        void Awake() {
            Instance = this;
            _natCamState = NatCamStateType.Uninitialized;
            _dragonCfg = new LazyScriptCfg<DragonCfgs>();
            _mapCfg = new LazyScriptCfg<MapCfg>();
            var plugin = Logic.Instance.Plugin;
            var player = Player.Instance;
            var map = player.Map;

            plugin.Register((int)ActionType.Search, Search);
            plugin.Register((int)ActionType.Roam2Target, RoamToTarget);
            // Cancel, GPS and fighter selection go straight to the map with no cost check.
            plugin.Register((int)ActionType.CancelRoamToTarget, map.CancelRoamReq);
            plugin.Register((int)ActionType.Fly2Target, FlyToTarget);
            plugin.Register((int)ActionType.FightWithTarget, FightWithTarget);
            plugin.Register((int)ActionType.SetGps, map.UpdateLocationReq);
            plugin.Register((int)ActionType.SetFightDragon, map.SelectFighterReq);
            plugin.Register((int)ActionType.BackToMainScene, stream => {
                LoadScene.Load(LoadScene.MainScene);
            });

            OpenMapPlugin();
        }
        void Start() {
            _scaleFactor = Canvas.GetComponent<Canvas>().scaleFactor;
            // Screen centre in canvas units: a 1080x1920 screen with scale factor 2 gives (270,
            // 480).
            CrosshairPos = new Vector2(Screen.width, Screen.height) / 2 / _scaleFactor;
            this.Manager.Initialize();
        }
        void OnDestroy() {
            Instance = null;
            var plugin = Logic.Instance.Plugin;
            plugin.UnRegister((int)ActionType.Search);
            plugin.UnRegister((int)ActionType.Roam2Target);
            plugin.UnRegister((int)ActionType.CancelRoamToTarget);
            plugin.UnRegister((int)ActionType.Fly2Target);
            plugin.UnRegister((int)ActionType.FightWithTarget);
            plugin.UnRegister((int)ActionType.SetGps);
            plugin.UnRegister((int)ActionType.BackToMainScene);
            plugin.UnRegister((int)ActionType.SetFightDragon);

            this._dragonCfg.Dispose();
            this._mapCfg.Dispose();
        }

        #region 1.0请求
        public void OpenMapPlugin() {
            var player = Player.Instance;
            // The map values are cast to int for the plugin message.
            var map = player.Map.Info;
            var _1mapinfo = new ShowMapQ {
                Info = new StrMsg.MapInfo {
                    RootPath = Config.Json.Helper.GetPluginRoot(),
                    IsGuideFight = player.GuideProcess == PlayerGuideFlag.FirstFight,
                    RecoveryStartTime = player.RecoveryStaminaStartTime,
                    CurrentTarget = (int)map.CurrentTarget,
                    RoamTimeStamp = (int)map.RoamTimeStamp,
                    Stamina = player.Stamina,
                    Gold = player.Gold,
                    Longitude = map.Longitude,
                    Latitude = map.Latitude,
                    Fighters = map.Fighters.Select(e => (int)e).ToList(),
                    Dragons = GetDragonsInfo(player.Map),
                    Targets = GetTargetInfo(map)
                }
            };
            Logic.Instance.Plugin.Send(_1mapinfo);
        }
        /// <summary>
        /// The map argument is used only to find the centre fighter when the cache is refreshed.
        /// </summary>
        List<StrMsg.DragonInfo> GetDragonsInfo(Map map) {
            var container = Player.Instance.Dragons;
            if(_cacheDragonInfo == null) {
                _cacheDragonInfo = container.DragonDict.Values.Select(ToDragonInfo).ToList();
            } else {
                var fighterInfo = ToDragonInfo(map.GetFighter(NetMsg.FighterPos.Centre));
                // Replaces the cached entry whose Id matches the centre fighter, so only that
                // dragon's stats are updated.
                _cacheDragonInfo.Replace(e => {
                    return e.Id == fighterInfo.Id;
                }, fighterInfo);
            }
            return _cacheDragonInfo;
        }
        List<StrMsg.TargetInfo> GetTargetInfo(NetMsg.MapInfo map) {
            // Returns the cache if it exists; otherwise converts the map targets once and stores
            // the list.
            return _cacheTargetInfo ??
            (_cacheTargetInfo = map.Targets.Select(x => {
                return new StrMsg.TargetInfo {
                    Id = (int)x.Id, Level = (int)x.Level, Longitude = x.Longitude,
                    Latitude = x.Latitude, Reward = (StrMsg.TargetReward)x.Reward
                };
            }).ToList());
        }
        StrMsg.DragonInfo ToDragonInfo(Dragon dragon) {
            // A missing dragon yields an empty DragonInfo instead of null.
            if(dragon == null) return new StrMsg.DragonInfo();
            return new StrMsg.DragonInfo {
                Id = dragon.Id,
                CfgId = dragon.CfgId,
                CharacterId = dragon.CharacterId,
                Level = dragon.Level,
                Hp = dragon.NowHp,
                HpMax = dragon.HpMax,
                Attack = dragon.Attack
            };
        }
        #endregion

        #region 3.0出击
        void FightWithTarget(StringIntputStream stream) {
            var map = Player.Instance.Map;
            map.FightWithTargetReq(stream);
            Canvas.gameObject.SetActive(true);
            Manager.StartFight();
            // AttackedId is read after the fight request. The attacked target is removed so later
            // snapshots no longer send it.
            _cacheTargetInfo?.RemoveAll(e => e.Id == map.AttackedId);
        }
        #endregion

        #region 5.0搜素探索一个点
        void Search(StringIntputStream stream) {
            var player = Player.Instance;
            // During the first-fight guide the stamina check is skipped.
            if(player.GuideProcess != PlayerGuideFlag.FirstFight) {
                if(!player.CheckStamina(_mapCfg.Cont.SearchPrice))
                    return;
            }
            var p = new SearchP();
            p.UnPack(stream);
            var targets = p.Targets.Select(x => new NetMsg.TargetInfo {
                    Id = (uint)x.Id,
                    Level = (uint)x.Level,
                    Longitude = x.Longitude,
                    Latitude = x.Latitude,
                    Reward = (NetMsg.TargetReward)x.Reward
                }).ToList();
            player.Map.SearchReq(targets);
            // Clears the target cache so the next snapshot rebuilds it from the map's targets.
            _cacheTargetInfo = null;
        }
        #endregion

        #region 6.0漫游到一个点
        void RoamToTarget(StringIntputStream stream) {
            var p = new RoamToTargetP();
            p.UnPack(stream);
            var player = Player.Instance;
            // Distance is cast to float so the ratio keeps its fraction: distance 2500, UnitRange
            // 1000 and RoamPrice 3 give floor(7.5) = 7 gold.
            var needGold = Mathf.FloorToInt((float)p.Distance / _mapCfg.Cont.UnitRange * _mapCfg.Cont.RoamPrice);
            if(!player.CheckDeductGold(needGold)) return;
            // Roam time passed to the map: with RoamSpeed 4 and NetDelay 2, the same trip gives
            // 2.5 * 4 + 2 = 12, truncated to int.
            var delta = (int)((float)p.Distance / _mapCfg.Cont.UnitRange * _mapCfg.Cont.RoamSpeed + _mapCfg.Cont.NetDelay);
            player.Map.RoamToTargetReq(p, delta);
        }
        #endregion

        #region 7.0飞行到一个点
        void FlyToTarget(StringIntputStream stream) {
            var p = new FlyToTargetP();
            p.UnPack(stream);
            // Uses the same cost formula as roaming, with FlyPrice instead; flying passes no time
            // delta.
            var needGold = Mathf.FloorToInt((float)p.Distance / _mapCfg.Cont.UnitRange * _mapCfg.Cont.FlyPrice);
            var player = Player.Instance;
            if(!player.CheckDeductGold(needGold)) return;
            player.Map.FlyToTargetReq(p);
        }
        #endregion

        public void OpenAr() {
            _arCanvas.gameObject.SetActive(true);
            // Play is called only after a pause, and Pause only while playing, so repeated calls
            // do not toggle the camera twice.
            if(_natCamState == NatCamStateType.Pause) {
                NatCam.Play();
            }
            _natCamState = NatCamStateType.Play;
        }
        public void CloseAr() {
            _arCanvas.gameObject.SetActive(false);
            if(_natCamState == NatCamStateType.Play) {
                NatCam.Pause();
            }
            _natCamState = NatCamStateType.Pause;
        }

    }
}
