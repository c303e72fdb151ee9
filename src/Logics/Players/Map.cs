/*
 * Keeps the player's map state in one MapInfo, fetched lazily from the server and then edited
 * locally in step with each outgoing request. The local edits cover targets found by search, the
 * current roam or fly target and its end time, the fighter lineup and the player's position.
 * Several request methods take a string-message stream and unpack it themselves before sending the
 * matching network message. Every method that touches Info needs CheckSynchronized or
 * GetInfoFightersAsync to have loaded it first. After a fight, IsRoamed decides how much of the
 * reward GetReward applies locally.
 */
using System.Collections.Generic;
using StringMsg;

using Logics.Gates;
using NetWorkMsg;
using NetMsg;
using System.Threading.Tasks;

namespace Logics.Players
{
    public class Map : IServerModule
    {
        #region Properties
        public MapInfo Info { get; private set; }
        /// <summary>
        /// True when the last fought target was the current roam or fly target; GetReward then
        /// skips the extra reward.
        /// </summary>
        public bool IsRoamed { get; private set; }
        public uint AttackedId { get; private set; }
        #endregion

        #region Constructors
        public Map()
        {
        }
        #endregion

        #region Methods
        public void DayRefresh()
        {
        }

        public async Task CheckSynchronized()
        {
            if (Info == null)
            {
                // The reply is discarded. Info is set only by Dispatch when it handles
                // GetMapInfoP.
                var rsp = await Gate.SendAsync(new GetMapInfoQ(), true);
            }
        }

        public void SearchReq(List<TargetInfo> info)
        {
            Info.Targets = info;
            Gate.Send(new SearchQ { Targets = info });
        }

        public void RoamToTargetReq(StrMsg.RoamToTargetP msg, int time)
        {
            // Example: server time 5000 and a roam time of 300 give a roam end of 5300.
            Info.RoamTimeStamp = (uint)(Gate.ServerTime + time);
            Info.CurrentTarget = (uint)msg.TargetId;
            Gate.Send(new RoamToTargetQ { TargetId = (uint)msg.TargetId, Distance = (uint)msg.Distance });
        }

        /// <summary>
        /// The stream argument is not read.
        /// </summary>
        public void CancelRoamReq(StringIntputStream stream)
        {
            Info.RoamTimeStamp = 0;
            Info.CurrentTarget = 0;
            Gate.Send(new CancelRoamQ());
        }

        public void FlyToTargetReq(StrMsg.FlyToTargetP msg)
        {
            Info.CurrentTarget = (uint)msg.TargetId;
            Gate.Send(new FlyToTargetQ { TargetId = (uint)msg.TargetId, Distance = (uint)msg.Distance });
        }

        public void FightWithTargetReq(StringIntputStream stream)
        {
            StrMsg.FightWithTargetP msg = new StrMsg.FightWithTargetP();
            msg.UnPack(stream);
            // Compares against CurrentTarget, so any call that has reset it to 0 makes this false
            // for a real target.
            IsRoamed = msg.TargetId == Info.CurrentTarget;
            AttackedId = (uint)msg.TargetId;
            Gate.Send(new FightWithTargetQ { TargetId = (uint)msg.TargetId });
        }

        public void SelectFighterReq(StringIntputStream stream)
        {
            StrMsg.SelectFighterP msg = new StrMsg.SelectFighterP();
            msg.UnPack(stream);
            int index = msg.Pos;
            // dest is the dragon now at the chosen position. The selected dragon's old position
            // receives dest, so the two swap places.
            uint dest = Info.Fighters[index];
            uint src = (uint)msg.DragonId;
            int idx = Info.Fighters.FindIndex(e => e == src);
            if (idx != -1)
            {
                // Example: with fighters [5, 7, 0], putting dragon 7 at position 0 yields [7, 5,
                // 0]. If the dragon sits at index 1 and the chosen position holds 0, the method
                // returns without changing anything or sending.
                if ((idx == 1) && (dest == 0))
                    return;
                else
                    Info.Fighters[idx] = dest;
            }
            Info.Fighters[index] = src;

            // Reached only after the lineup has been changed locally.
            Gate.Send(new SelectFighterQ { Pos = (uint)msg.Pos, DragonId = (uint)msg.DragonId });
        }

        public void UpdateLocationReq(StringIntputStream stream)
        {
            StrMsg.UpdateLocationP msg = new StrMsg.UpdateLocationP();
            msg.UnPack(stream);
            Info.Latitude = msg.Latitude;
            Info.Longitude = msg.Longitude;

            Gate.Send(new UpdateLocationQ { Longitude = msg.Longitude, Latitude = msg.Latitude });
        }

        public void ClearFightCache()
        {
            Info.CurrentTarget = 0;
            Info.RoamTimeStamp = 0;
        }

        public async Task<List<uint>> GetInfoFightersAsync()
        {
            if (Info == null)
            {
                var rsp = await Gate.SendAsync(new GetMapInfoQ(), true);
            }
            // Info.Fighters is read directly, so Dispatch must have set Info by this point.
            return Info.Fighters;
        }

        public Dragon GetFighter(FighterPos pos)
        {
            int index = (int)pos;
            // Returns null for a position past the end of the lineup. GetDragon also gives null
            // for an id not in the dragon cache.
            if (index >= Info.Fighters.Count)
                return null;
            var dragonId = Info.Fighters[index];
            return Player.Instance.Dragons.GetDragon(dragonId);
        }

        public void GetReward(UI.Fight.FightReward reward)
        {
            var p = Player.Instance;

            Gate.Send(new GetMonsterRewardQ
            {
                Gold = (uint)reward.Gold,
                Exp = (uint)reward.Exp,
                Type = reward.Extra.Type,
                Param = (uint)reward.Extra.Param,
                Number = (uint)reward.Extra.Number,
            });

            // Gold and experience are applied locally right after sending. The experience goes to
            // the dragon at the Centre position.
            p.ModifyGold(reward.Gold);
            p.Dragons.AddExperience(Info.Fighters[(int) FighterPos.Centre], reward.Exp);
            // For a roamed fight, only gold and experience are applied locally.
            if(IsRoamed)
                return;

            // Of the extra reward types, only Diamond changes local state here.
            switch(reward.Extra.Type)
            {
            case MonsterExtraRawardType.None:
                break;
            case MonsterExtraRawardType.Food:
                break;
            case MonsterExtraRawardType.Diamond:
                p.ModifyDiamond(reward.Extra.Number);
                break;
            case MonsterExtraRawardType.Egg:
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Removing a target also clears the current target and the roam end time, the same two
        /// fields ClearFightCache resets.
        /// </summary>
        public void RemoveTarget(TargetInfo target)
        {
            Info.Targets.Remove(target);
            Info.CurrentTarget = 0;
            Info.RoamTimeStamp = 0;
        }

        public void Dispatch(MapEnum tag, NetWorkMsg.IUnPackable msg)
        {
            switch (tag)
            {
                case MapEnum.GetMapInfoP:
                    {
                        var p = (GetMapInfoP)msg;
                        Info = p.Info;
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
