/*
 * Message types for a map screen, carried in a space-separated text format. Classes with Pack
 * write fields through StringOutputStream, classes with UnPack read them through
 * StringIntputStream, and each matching pair must use the same field order. Outgoing messages
 * write their PackableId first, while incoming ones carry a Sid constant. Lists of records are
 * written element by element and followed by one extra space, which a reader detects with
 * CheckArrayEnd. ShowMapQ nests a MapInfo, which in turn nests DragonInfo and TargetInfo records.
 */
using System.Collections.Generic;
using StringMsg;

namespace StrMsg
{
    /// <summary>
    /// 目标点
    /// </summary>
    public class TargetInfo : IPackable, IUnPackable
    {
        /// <summary>
        /// 目标ID
        /// </summary>
        public int Id;
        /// <summary>
        /// 目标等级
        /// </summary>
        public int Level;
        /// <summary>
        /// 目标经度
        /// </summary>
        public double Longitude;
        /// <summary>
        /// 目标纬度
        /// </summary>
        public double Latitude;
        //目标的奖励类型
        public TargetReward Reward;
        /// <summary>
        /// Writes five values, each followed by a space; UnPack below reads them back in the same
        /// order.
        /// </summary>
        public void Pack(StringOutputStream stream)
        {
            stream.Write(Id);
            stream.Write(Level);
            stream.Write(Longitude);
            stream.Write(Latitude);
            // The enum travels as its int value, and UnPack casts it back without checking that
            // the value is a defined member.
            stream.Write((int)Reward);
        }

        public void UnPack(StringIntputStream stream)
        {
            stream.Read(out Id);
            stream.Read(out Level);
            stream.Read(out Longitude);
            stream.Read(out Latitude);
            int tmp;
            stream.Read(out tmp);
            Reward = (TargetReward)tmp;
        }
    }
    /// <summary>
    /// 地图上对手的龙的信息
    /// </summary>
    public class DragonInfo : IPackable
    {
        public int Id;
        public int CfgId;
        public int CharacterId;
        public int Level;
        public int Hp;
        public int HpMax;
        public int Attack;
        public void Pack(StringOutputStream stream)
        {
            stream.Write(Id);
            stream.Write(CfgId);
            stream.Write(CharacterId);
            stream.Write(Level);
            stream.Write(Hp);
            stream.Write(HpMax);
            stream.Write(Attack);
        }
    }
    /// <summary>
    /// 地图数据
    /// </summary>
    public class MapInfo : IPackable
    {
        /// <summary>
        /// 地图本地路径
        /// </summary>
        public string RootPath;
        /// <summary>
        /// 当前地图是否是战斗引导地图
        /// </summary>
        public bool IsGuideFight;
        /// <summary>
        /// 恢复体力的起始时间
        /// </summary>
        public int RecoveryStartTime;
        /// <summary>
        /// 全局货币 - 金币数
        /// </summary>
        public int Gold;
        /// <summary>
        /// 体力
        /// </summary>
        public int Stamina;
        /// <summary>
        /// 当前目标ID
        /// </summary>
        public int CurrentTarget;
        /// <summary>
        /// 开始漫游的时间戳
        /// </summary>
        public int RoamTimeStamp;
        /// <summary>
        /// 参战的龙的信息
        /// </summary>
        public List<int> Fighters;
        /// <summary>
        /// 当前地图上对手的龙的信息
        /// </summary>
        public List<DragonInfo> Dragons;
        /// <summary>
        /// 地图上的所有目标点
        /// </summary>
        public List<TargetInfo> Targets;
        /// <summary>
        /// 屏幕中心经度坐标
        /// </summary>
        public double Longitude; //左为负右为正
        /// <summary>
        /// 屏幕中心纬度坐标
        /// </summary>
        public double Latitude;//下为负上为正

        /// <summary>
        /// The wire order differs from the declaration order: Longitude and Latitude are written
        /// before the lists. Fighters, Dragons and Targets must be non-null, since each one is
        /// iterated.
        /// </summary>
        public void Pack(StringOutputStream stream)
        {
            stream.Write(RootPath);
            stream.Write(IsGuideFight);
            stream.Write(RecoveryStartTime);
            stream.Write(Gold);
            stream.Write(Stamina);
            stream.Write(CurrentTarget);
            stream.Write(RoamTimeStamp);
            stream.Write(Longitude);
            stream.Write(Latitude);
            // Each int is followed by a space and the list by one extra space, so [3, 5] becomes
            // "3 5  ".
            stream.Write(Fighters);
            // ForEach binds to Write(IPackable), so each DragonInfo writes its seven ints.
            // WriteEnd then adds the space that marks the end of the list, even when the list is
            // empty.
            Dragons.ForEach(stream.Write);
            stream.WriteEnd();
            Targets.ForEach(stream.Write);
            stream.WriteEnd();
        }
    }

    /* 通知 */

    /// <summary>
    /// 通知客户端显示地图
    /// </summary>
    public class ShowMapQ : IPackable
    {

        public MapInfo Info;
        public int PackableId { get { return 0; } }

        /// <summary>
        /// The id 0 comes first, followed by the whole MapInfo inline; Info must be non-null.
        /// </summary>
        public void Pack(StringOutputStream stream)
        {
            stream.Write(PackableId);
            stream.Write(Info);
        }
    }

    /* 请求 */
    /// <summary>
    /// 搜索目标点P
    /// </summary>
    public class SearchP : IUnPackable
    {
        public const int Sid = 0;
        public List<TargetInfo> Targets; //(少量)地图目标点

        /// <summary>
        /// Reads TargetInfo records until CheckArrayEnd finds the terminating space where a record
        /// would start, and consumes it. An empty list is a single space.
        /// </summary>
        public void UnPack(StringIntputStream stream)
        {
            Targets = new List<TargetInfo>();
            while (stream.CheckArrayEnd())
            {
                var target = new TargetInfo();
                target.UnPack(stream);
                Targets.Add(target);
            }
        }
    }
    /// <summary>
    /// 漫游至目标P
    /// </summary>
    public class RoamToTargetP : IUnPackable
    {
        public const int Sid = 1;
        public int TargetId; //请求漫游的目标点ID
        public int Distance; //所在目标移动距离(单位厘米)

        /// <summary>
        /// Reads TargetId then Distance, matching the sender's order.
        /// </summary>
        public void UnPack(StringIntputStream stream)
        {
            stream.Read(out TargetId);
            stream.Read(out Distance);
        }
    }

    /// <summary>
    /// 取消漫游P
    /// </summary>
    public class CancelRoamP : IUnPackable
    {
        public const int Sid = 2;

        /// <summary>
        /// Has no payload; the Sid alone identifies the message.
        /// </summary>
        public void UnPack(StringIntputStream stream)
        {
        }
    }

    /// <summary>
    /// 飞往目标P
    /// </summary>
    public class FlyToTargetP : IUnPackable
    {
        public const int Sid = 3;
        public int TargetId; //请求飞往的目标点ID
        public int Distance; //所在目标移动距离(单位厘米)

        public void UnPack(StringIntputStream stream)
        {
            stream.Read(out TargetId);
            stream.Read(out Distance);
        }
    }

    /// <summary>
    /// 挑战目标P
    /// </summary>
    public class FightWithTargetP : IUnPackable
    {
        public const int Sid = 4;
        public int TargetId;
        public void UnPack(StringIntputStream stream)
        {
            stream.Read(out TargetId);
        }
    }

    /// <summary>
    /// 选择战龙P(应答FightWithTarget)
    /// </summary>
    public class SelectFighterP : IUnPackable
    {
        public const int Sid = 5;
        public int Pos;
        public int DragonId;

        public void UnPack(StringIntputStream stream)
        {
            stream.Read(out Pos);
            stream.Read(out DragonId);
        }
    }

    /// <summary>
    /// 更新位置信息P(发生移动的时候请求)
    /// </summary>
    public class UpdateLocationP : IUnPackable
    {
        public const int Sid = 6;

        public double Longitude;
        public double Latitude;

        /// <summary>
        /// Doubles are parsed with the invariant culture, so the decimal separator is always '.'.
        /// </summary>
        public void UnPack(StringIntputStream stream)
        {
            stream.Read(out Longitude);
            stream.Read(out Latitude);
        }
    }

    /// <summary>
    /// 请求知道回到原点(单向通知)
    /// </summary>
    public class NoticeBackQ : IUnPackable
    {
        public const int Sid = 7;

        public void UnPack(StringIntputStream stream)
        {
        }
    }

    /// <summary>
    /// 更新实时天气(单项通知)
    /// </summary>
    public class RefreshWeatherLiveQ : IPackable
    {
        public int PackableId { get { return 1; } }

        /// <summary>
        /// The message consists of its id alone; no fields follow.
        /// </summary>
        public void Pack(StringOutputStream stream)
        {
            stream.Write(PackableId);
        }
    }

    /// <summary>
    /// 请求实时天气(C-->S 应答S-->C ReqWeatherLiveP)
    /// </summary>
    public class ReqWeatherLiveQ : IPackable
    {
        public int PackableId { get { return 2; } }

        public void Pack(StringOutputStream stream)
        {
            stream.Write(PackableId);
        }
    }
    /// <summary>
    /// 请求实时天气应答P
    /// </summary>
    public class ReqWeatherLiveP : IUnPackable
    {
        public const int Sid = 8;
        public string City;
        public string Temperature;
        public string Weather;


        /// <summary>
        /// Reads three length-prefixed strings, so each one may contain spaces.
        /// </summary>
        public void UnPack(StringIntputStream stream)
        {
            stream.Read(out City);
            stream.Read(out Temperature);
            stream.Read(out Weather);
        }
    }
}
