/*
 * Tracks two egg collections. Ordinary eggs are loaded lazily from GetHatchInfoP into _eggs, and
 * eggs being hatched are fetched one at a time into _hatchEggs. Most request methods send a
 * message and at once apply the expected outcome locally: moving an egg into the hatching set,
 * removing sold or sacrificed eggs, and adjusting gold. Identify and analyze replies are returned
 * to the caller, which then applies them through IdentifyEgg and Analyzed. Notices of new eggs are
 * dropped until the egg list has been loaded.
 */
using Logics.Gates;
using NetMsg;
using NetWorkMsg;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Logics.Players
{
    public class Hatch : IServerModule
    {
        /// <summary>
        /// Null until the first GetHatchInfoP arrives. Several methods index it directly and so
        /// need that load first.
        /// </summary>
        private Dictionary<uint, EggInfo> _eggs;
        private Dictionary<uint, HatchEggInfo> _hatchEggs { get; set; }

        public Hatch()
        {
            _hatchEggs = new Dictionary<uint, HatchEggInfo>();
        }

        public void DayRefresh()
        {
        }

        public async Task<IdentifyP> IdentifyEggAsync(uint eggId)
        {
            return (IdentifyP)await Gate.SendAsync(new IdentifyQ { EggId = eggId }, true);
        }

        public void HatchEggReq(uint eggId, int slotOpenTime)
        {
            Gate.Send(new HatchQ { EggId = eggId });

            // Throws KeyNotFoundException if the egg is not in the loaded egg list.
            var hatchingEgg = _eggs[eggId];
            _eggs.Remove(eggId);

            // Sacrifices gets one zero per slot. Example for HatchTime: server time 1000,
            // slotOpenTime 60 and 3 slots give 1180.
            HatchEggInfo info = new HatchEggInfo
            {
                CfgId = hatchingEgg.CfgId,
                EggId = eggId,
                Analyzed = hatchingEgg.Analyzed,
                Slot = hatchingEgg.Slot,
                Sacrifices = hatchingEgg.Slot.Select(_ => (uint)0).ToList(),
                HatchTime = (uint)(Gate.ServerTime + slotOpenTime * hatchingEgg.Slot.Count),
                GrowthExp = 0,
            };
            // Add throws if this egg id is already in the hatching set.
            _hatchEggs.Add(eggId, info);
        }

        public async Task<AnalyzeP> AnalyzeEggAsync(uint eggId)
        {
            return (AnalyzeP)await Gate.SendAsync(new AnalyzeQ { EggId = eggId }, true);
        }

        public void SellEggReq(uint eggId, int gold)
        {
            Gate.Send(new SellQ { EggId = eggId });

            _eggs.Remove(eggId);
            // Gold is credited locally without waiting for the server.
            Player.Instance.ModifyGold(gold);
        }

        public void SacrificeEggReq(int slotIdx, uint eggId, uint victimId, int cfgId, uint growInc)
        {
            Gate.Send(new SacrificeQ { EggId = eggId, Slot = (uint)slotIdx, Victim = victimId });

            // The victim egg leaves the ordinary egg list, while the target egg stays in the
            // hatching set.
            _eggs.Remove(victimId);
            var info = _hatchEggs[eggId];
            // Throws if slotIdx is outside Sacrifices, whose length equals the egg's slot count.
            info.Sacrifices[slotIdx] = (uint)cfgId;
            info.GrowthExp += growInc;
        }

        public void SmashEggReq(uint eggId)
        {
            Gate.Send(new SmashEggQ { EggId = eggId });

            // Smashing clears the id from both collections. The null check lets it run before the
            // egg list is loaded.
            if (_eggs != null)
                _eggs.Remove(eggId);
            _hatchEggs.Remove(eggId);
        }

        public async Task<Dictionary<uint, EggInfo>> GetEggsAsync()
        {
            if (_eggs == null)
            {
                var rsp = await Gate.SendAsync(new GetHatchInfoQ(), true);
            }
            return _eggs;
        }

        public async Task<HatchEggInfo> GetHatchingEggAsync(uint eggId)
        {
            HatchEggInfo info;
            if (_hatchEggs.TryGetValue(eggId, out info))
            {
                return info;
            }

            // The reply is discarded. The indexer throws if Dispatch did not store an egg under
            // this id.
            var rsp = await Gate.SendAsync(new GetHatchEggInfoQ { EggId = eggId }, true);
            return _hatchEggs[eggId];
        }

        public void IdentifyEgg(uint eggId, IdentifyP result, int needGold)
        {
            var egg = _eggs[eggId];
            egg.CfgId = result.CfgId;
            egg.Slot = result.Slot;

            // The gold cost comes from the caller, not from the reply.
            Player.Instance.ModifyGold(-needGold);
        }

        public void Analyzed(uint eggId, int needDiamond)
        {
            _eggs[eggId].Analyzed = true;

            Player.Instance.ModifyDiamond(-needDiamond);
        }

        public void Dispatch(HatchEnum tag, IUnPackable unPackable)
        {
            switch (tag)
            {
                case HatchEnum.GetHatchEggInfoP:
                    {
                        var msg = (GetHatchEggInfoP)unPackable;
                        _hatchEggs[msg.HatchEgg.EggId] = msg.HatchEgg;
                    }
                    break;
                case HatchEnum.GetHatchInfoP:
                    // A full list that arrives after the first load is ignored.
                    if (_eggs != null)
                        break;
                    {
                        var msg = (GetHatchInfoP)unPackable;
                        _eggs = new Dictionary<uint, EggInfo>();
                        var eggs = msg.Eggs;
                        for (var i = 0; i < eggs.Count; ++i)
                        {
                            _eggs[eggs[i].EggId] = eggs[i];
                        }
                    }
                    break;
                case HatchEnum.NoticeNewEggsP:
                    if (_eggs == null)
                        break;
                    {
                        var msg = (NoticeNewEggsP)unPackable;
                        // Add throws on an egg id that is already present.
                        msg.News.ForEach(e => { _eggs.Add(e.EggId, e); });
                    }
                    break;
                default:
                    break;
            }
        }
    }
}
