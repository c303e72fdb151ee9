/*
 * Defines the client's wire messages. Request classes write themselves into a MemoryStream, and
 * reply classes fill their fields back out of one. Each request's Pack writes its PackableId first
 * and then its fields through NetWorkMsg.PackAuxiliary. Each reply's UnPack reads fields in a
 * fixed order through NetWorkMsg.UnPackAuxiliary, with no tags or field lengths, so the order of
 * the statements is the format. Requests implementing IServerCallbackable also expose an
 * UnPackableId equal to their reply class's Sid, e.g. GetDragonsQ's 9 and GetDragonsP.Sid.
 * Compound replies call nested classes' UnPack on the same stream, so the stream position carries
 * from one read to the next.
 */
using System.IO;
using System.Collections.Generic;
namespace NetMsg
{
    /// <summary>
    /// Reads one dragon record field by field and ends with a nested equipment record, which has no
    /// count or presence flag before it. GetDragonsP and NewDragonP both decode dragons through
    /// this method, so changing a read's order or a field's type changes the layout of both
    /// replies.
    /// </summary>
    public class DragonInfo : NetWorkMsg.IUnPackable
    {
        public uint DragonId;
        public uint CfgId;
        public uint CharacterId;
        public uint Level;
        public uint Exp;
        public uint Hp;
        public uint HpMax;
        public uint HpBase;
        public uint Sp;
        public uint SpMax;
        public uint Attack;
        public uint AttackBase;
        /// <summary>
        /// The four defence values are int here but uint in EquipInfo. The Read overload is chosen
        /// by the out argument's type, so changing one of these types changes which overload
        /// consumes the bytes.
        /// </summary>
        public int FireDef;
        public int IceDef;
        public int StormDef;
        public int PoisonDef;
        public uint HappyExp;
        public uint GrowthExp;
        public uint FriendExp;
        public EquipInfo Equip;
        public void UnPack(MemoryStream stream)
        {
            NetWorkMsg.UnPackAuxiliary.Read(stream, out DragonId);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out CfgId);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out CharacterId);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Level);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Exp);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Hp);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out HpMax);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out HpBase);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Sp);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out SpMax);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Attack);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out AttackBase);
            // FireDef is read before IceDef here, while EquipInfo and UpgradeIncInfo read IceDef
            // first. Each class must keep its own order, because the two layouts are not
            // interchangeable.
            NetWorkMsg.UnPackAuxiliary.Read(stream, out FireDef);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out IceDef);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out StormDef);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out PoisonDef);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out HappyExp);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out GrowthExp);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out FriendExp);
            // A new EquipInfo is allocated on every UnPack, so Equip is never null afterwards. Its
            // nine fields are consumed directly after FriendExp: a dragon record is 19 reads
            // followed by 9 more.
            Equip = new EquipInfo();
            Equip.UnPack(stream);
        }
    }
    /// <summary>
    /// Request with an empty body: only its PackableId is written. Its UnPackableId, 9, equals
    /// GetDragonsP.Sid.
    /// </summary>
    public class GetDragonsQ : NetWorkMsg.IServerCallbackable
    {
        public uint PackableId
        {
            get { return 21; }
        }
        public uint UnPackableId
        {
            get { return 9; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
        }
    }
    /// <summary>
    /// Decodes a count-prefixed list of DragonInfo records that follow one another in the stream
    /// with no separators.
    /// </summary>
    public class GetDragonsP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 9;
        public List<DragonInfo> Dragons;
        public void UnPack(MemoryStream stream)
        {
            // The uint count comes first. A count of 0 yields an empty list rather than null.
            uint cnt;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out cnt);
            // The count is cast to int only as a capacity hint. In an unchecked context, a value
            // above int.MaxValue turns negative here, and the List constructor throws
            // ArgumentOutOfRangeException before any dragon is read.
            Dragons = new List<DragonInfo>((int)cnt);
            // The int index and the uint count are both promoted to long for the comparison, so
            // the loop runs exactly cnt times. For example, a count of 3 reads three consecutive
            // dragon records.
            for (int i = 0; i < cnt; ++i)
            {
                DragonInfo item = new DragonInfo();
                item.UnPack(stream);
                Dragons.Add(item);
            }
        }
    }
    /// <summary>
    /// Writes the id and then DragonId. Its reply id, 10, equals UnInstallDragonP.Sid.
    /// </summary>
    public class UnInstallDragonQ : NetWorkMsg.IServerCallbackable
    {
        public uint DragonId;
        public uint PackableId
        {
            get { return 22; }
        }
        public uint UnPackableId
        {
            get { return 10; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, DragonId);
        }
    }
    public class UnInstallDragonP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 10;
        public UnInstallDragonResult Result;
        public uint ExpInc;
        public void UnPack(MemoryStream stream)
        {
            // The result code arrives as a uint and is cast to UnInstallDragonResult without a
            // range check, so a code the enum does not define is kept as an undefined enum value.
            // ExpInc must follow it in the stream.
            uint result;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out result);
            Result = (UnInstallDragonResult)result;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out ExpInc);
        }
    }
    /// <summary>
    /// IIdPackable requests expose only a PackableId and declare no reply id. DragonId is written
    /// before EquipId, so swapping these two writes changes the meaning of the bytes.
    /// </summary>
    public class PutEquipOnQ : NetWorkMsg.IIdPackable
    {
        public uint DragonId;
        public uint EquipId;
        public uint PackableId
        {
            get { return 23; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, DragonId);
            NetWorkMsg.PackAuxiliary.Write(stream, EquipId);
        }
    }
    /// <summary>
    /// Body is the id 24 followed by DragonId alone.
    /// </summary>
    public class DragonEquipUpgradeQ : NetWorkMsg.IIdPackable
    {
        public uint DragonId;
        public uint PackableId
        {
            get { return 24; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, DragonId);
        }
    }
    /// <summary>
    /// Same two-value layout as DragonEquipUpgradeQ; only the leading id, 25, differs.
    /// </summary>
    public class DragonEquipResolveQ : NetWorkMsg.IIdPackable
    {
        public uint DragonId;
        public uint PackableId
        {
            get { return 25; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, DragonId);
        }
    }
    /// <summary>
    /// Same layout as PutEquipOnQ, DragonId then EquipId, told apart only by the leading 26.
    /// </summary>
    public class DragonEvolutionQ : NetWorkMsg.IIdPackable
    {
        public uint DragonId;
        public uint EquipId;
        public uint PackableId
        {
            get { return 26; }
        }
        public void Pack(MemoryStream stream)
        {
        NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, DragonId);
            NetWorkMsg.PackAuxiliary.Write(stream, EquipId);
        }
    }

    /// <summary>
    /// Writes the id 27 and then DragonId.
    /// </summary>
    public class DragonUpgradeQ : NetWorkMsg.IIdPackable
    {
        public uint DragonId;
        public uint PackableId
        {
            get { return 27; }
        }
        public void Pack(MemoryStream stream)
        {
        NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, DragonId);
        }
    }

    /// <summary>
    /// DragonId precedes FoodId after the id 28.
    /// </summary>
    public class EatFoodQ : NetWorkMsg.IIdPackable
    {
        public uint DragonId;
        public uint FoodId;
        public uint PackableId
        {
            get { return 28; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, DragonId);
            NetWorkMsg.PackAuxiliary.Write(stream, FoodId);
        }
    }
    /// <summary>
    /// Carries a single DragonInfo with no count prefix. No request in this file names 11 as its
    /// UnPackableId.
    /// </summary>
    public class NewDragonP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 11;
        public DragonInfo Info;
        public void UnPack(MemoryStream stream)
        {
            Info = new DragonInfo();
            Info.UnPack(stream);
        }
    }
    /// <summary>
    /// Health is written last, after DragonId, as a uint.
    /// </summary>
    public class UpdateHpQ : NetWorkMsg.IIdPackable
    {
        public uint DragonId;
        public uint Health;
        public uint PackableId
        {
            get { return 29; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, DragonId);
            NetWorkMsg.PackAuxiliary.Write(stream, Health);
        }
    }
    /// <summary>
    /// Nine uint fields read in declaration order. This layout is used both for a dragon's nested
    /// Equip and for each element of GetEquipBagP's list.
    /// </summary>
    public class EquipInfo : NetWorkMsg.IUnPackable
    {
        public uint EquipId;
        public uint CfgId;
        public uint Level;
        public uint Health;
        public uint Attack;
        public uint IceDef;
        public uint FireDef;
        public uint StormDef;
        public uint PoisonDef;
        public void UnPack(MemoryStream stream)
        {
            NetWorkMsg.UnPackAuxiliary.Read(stream, out EquipId);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out CfgId);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Level);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Health);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Attack);
            // IceDef precedes FireDef in this layout, matching UpgradeIncInfo but not DragonInfo.
            NetWorkMsg.UnPackAuxiliary.Read(stream, out IceDef);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out FireDef);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out StormDef);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out PoisonDef);
        }
    }
    /// <summary>
    /// Empty-body request, id 18. Its reply id, 7, equals GetEquipBagP.Sid.
    /// </summary>
    public class GetEquipBagQ : NetWorkMsg.IServerCallbackable
    {
        public uint PackableId
        {
            get { return 18; }
        }
        public uint UnPackableId
        {
            get { return 7; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
        }
    }
    /// <summary>
    /// Material is read before the count, so the body is one uint, then the count, then that many
    /// EquipInfo records. For example, Material 5 and a count of 2 take 1 + 1 + 2×9 = 20 reads.
    /// </summary>
    public class GetEquipBagP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 7;
        public uint Material;
        public List<EquipInfo> Equips;
        public void UnPack(MemoryStream stream)
        {
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Material);
            uint cnt;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out cnt);
            // As with the other lists, a count of 0 gives an empty list. The int cast is only a
            // capacity hint.
            Equips = new List<EquipInfo>((int)cnt);
            for (int i = 0; i < cnt; ++i)
            {
                EquipInfo item = new EquipInfo();
                item.UnPack(stream);
                Equips.Add(item);
            }
        }
    }
    /// <summary>
    /// Six stat values, in EquipInfo's order from Health to PoisonDef, without the id, config and
    /// level fields. UpgradeP wraps exactly one of these.
    /// </summary>
    public class UpgradeIncInfo : NetWorkMsg.IUnPackable
    {
        public uint Health;
        public uint Attack;
        public uint IceDef;
        public uint FireDef;
        public uint StormDef;
        public uint PoisonDef;
        public void UnPack(MemoryStream stream)
        {
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Health);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Attack);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out IceDef);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out FireDef);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out StormDef);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out PoisonDef);
        }
    }
    /// <summary>
    /// Writes the id 19 and then EquipId. Its reply id, 8, equals UpgradeP.Sid.
    /// </summary>
    public class UpgradeQ : NetWorkMsg.IServerCallbackable
    {
        public uint EquipId;
        public uint PackableId
        {
            get { return 19; }
        }
        public uint UnPackableId
        {
            get { return 8; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, EquipId);
        }
    }
    /// <summary>
    /// The whole reply body is one UpgradeIncInfo, allocated anew on each UnPack.
    /// </summary>
    public class UpgradeP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 8;
        public UpgradeIncInfo Info;
        public void UnPack(MemoryStream stream)
        {
            Info = new UpgradeIncInfo();
            Info.UnPack(stream);
        }
    }
    /// <summary>
    /// Sends EquipId after the id 20 and declares no reply id.
    /// </summary>
    public class ResolveQ : NetWorkMsg.IIdPackable
    {
        public uint EquipId;
        public uint PackableId
        {
            get { return 20; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, EquipId);
        }
    }
    /// <summary>
    /// Two uints, CfgId then Count. This is the element layout for GetFoodInfoP and the body of
    /// NoticeNewFoodP.
    /// </summary>
    public class FoodInfo : NetWorkMsg.IUnPackable
    {
        public uint CfgId;
        public uint Count;
        public void UnPack(MemoryStream stream)
        {
            NetWorkMsg.UnPackAuxiliary.Read(stream, out CfgId);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Count);
        }
    }
    /// <summary>
    /// Empty-body request, id 110. Its reply id, 84, equals GetFoodInfoP.Sid.
    /// </summary>
    public class GetFoodInfoQ : NetWorkMsg.IServerCallbackable
    {
        public uint PackableId
        {
            get { return 110; }
        }
        public uint UnPackableId
        {
            get { return 84; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
        }
    }
    /// <summary>
    /// Count-prefixed list of FoodInfo records; for example, a count of 2 means four uints after
    /// the count.
    /// </summary>
    public class GetFoodInfoP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 84;
        public List<FoodInfo> Foods;
        public void UnPack(MemoryStream stream)
        {
            uint cnt;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out cnt);
            Foods = new List<FoodInfo>((int)cnt);
            for (int i = 0; i < cnt; ++i)
            {
                FoodInfo item = new FoodInfo();
                item.UnPack(stream);
                Foods.Add(item);
            }
        }
    }
    /// <summary>
    /// Carries a single FoodInfo with no count. No request in this file names 85 as its
    /// UnPackableId.
    /// </summary>
    public class NoticeNewFoodP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 85;
        public FoodInfo New;
        public void UnPack(MemoryStream stream)
        {
            New = new FoodInfo();
            New.UnPack(stream);
        }
    }
    /// <summary>
    /// Both ids are 0, so this request pairs with HeartP, whose Sid is also 0.
    /// </summary>
    public class HeartQ : NetWorkMsg.IServerCallbackable
    {
        public uint PackableId
        {
            get { return 0; }
        }
        public uint UnPackableId
        {
            get { return 0; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
        }
    }
    public class HeartP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 0;
        public uint TimeStamp;
        /// <summary>
        /// The only field is TimeStamp, read as a uint.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
            NetWorkMsg.UnPackAuxiliary.Read(stream, out TimeStamp);
        }
    }
    /// <summary>
    /// After the id, Account, TimeStamp and Token are written in that order. The two strings go
    /// through the string overload of Write, so their order around the uint fixes the layout.
    /// </summary>
    public class LoginQ : NetWorkMsg.IServerCallbackable
    {
        public string Account;
        public uint TimeStamp;
        public string Token;
        public uint PackableId
        {
            get { return 1; }
        }
        public uint UnPackableId
        {
            get { return 1; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, Account);
            NetWorkMsg.PackAuxiliary.Write(stream, TimeStamp);
            NetWorkMsg.PackAuxiliary.Write(stream, Token);
        }
    }

    /// <summary>
    /// Reads a single uint and casts it to LoginResult without validation.
    /// </summary>
    public class LoginP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 1;
        public LoginResult Result;
        public void UnPack(MemoryStream stream)
        {
            uint result;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out result);
            Result = (LoginResult)result;
        }
    }

    /// <summary>
    /// Sex is cast to uint before writing, so it travels as the enum's numeric value. That value
    /// must match the number the receiver expects.
    /// </summary>
    public class CreateQ : NetWorkMsg.IServerCallbackable
    {
        public string Account;
        public string Name;
        public Sex Sex;
        public uint PackableId
        {
            get { return 2; }
        }
        public uint UnPackableId
        {
            get { return 2; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, Account);
            NetWorkMsg.PackAuxiliary.Write(stream, Name);
            NetWorkMsg.PackAuxiliary.Write(stream, (uint)Sex);
        }
    }

    /// <summary>
    /// The result code is followed by a ulong PlayerId, read through the 64-bit overload. Reading
    /// it into a uint would misalign everything after it.
    /// </summary>
    public class CreateP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 2;
        public CreateResult Result;
        public ulong PlayerId;
        public void UnPack(MemoryStream stream)
        {
            uint result;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out result);
            Result = (CreateResult)result;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out PlayerId);
        }
    }

    /// <summary>
    /// Sends only the id 3, with no body and no reply id.
    /// </summary>
    public class UnLoginQ : NetWorkMsg.IIdPackable
    {
        public uint PackableId
        {
            get { return 3; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
        }
    }

    /// <summary>
    /// Empty body: UnPack consumes nothing, so the Sid 3 alone is the whole message.
    /// </summary>
    public class KickByReloginP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 3;
        public void UnPack(MemoryStream stream)
        {
        }
    }
    /// <summary>
    /// Reads EggId, CfgId and a bool Analyzed, then a count-prefixed slot list. Each slot uint is
    /// cast to EggType one at a time, so the list cannot be read with a single list overload.
    /// </summary>
    public class EggInfo : NetWorkMsg.IUnPackable
    {
        public uint EggId;
        public uint CfgId;
        public bool Analyzed;
        public List<EggType> Slot;
        public void UnPack(MemoryStream stream)
        {
            NetWorkMsg.UnPackAuxiliary.Read(stream, out EggId);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out CfgId);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Analyzed);
            uint cnt;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out cnt);
            Slot = new List<EggType>((int)cnt);
            for (int i = 0; i < cnt; ++i)
            {
                uint item;
                NetWorkMsg.UnPackAuxiliary.Read(stream, out item);
                Slot.Add((EggType)item);
            }
        }
    }
    /// <summary>
    /// Starts with the same four fields as EggInfo in the same order, then Sacrifices, HatchTime
    /// and GrowthExp. It repeats that reading inline instead of calling EggInfo.UnPack, so a change
    /// to EggInfo's layout must be made here too.
    /// </summary>
    public class HatchEggInfo : NetWorkMsg.IUnPackable
    {
        public uint EggId;
        public uint CfgId;
        public bool Analyzed;
        public List<EggType> Slot;
        public List<uint> Sacrifices;
        public uint HatchTime;
        public uint GrowthExp;
        public void UnPack(MemoryStream stream)
        {
            NetWorkMsg.UnPackAuxiliary.Read(stream, out EggId);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out CfgId);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Analyzed);
            uint cnt;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out cnt);
            Slot = new List<EggType>((int)cnt);
            for (int i = 0; i < cnt; ++i)
            {
                uint item;
                NetWorkMsg.UnPackAuxiliary.Read(stream, out item);
                Slot.Add((EggType)item);
            }
            // Sacrifices is read with the List<uint> overload of Read, unlike Slot, which needs an
            // enum cast per element. The list must start right after the last slot value.
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Sacrifices);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out HatchTime);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out GrowthExp);
        }
    }
    /// <summary>
    /// Empty-body request, id 102. Its reply id, 79, equals GetHatchInfoP.Sid.
    /// </summary>
    public class GetHatchInfoQ : NetWorkMsg.IServerCallbackable
    {
        public uint PackableId
        {
            get { return 102; }
        }
        public uint UnPackableId
        {
            get { return 79; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
        }
    }
    /// <summary>
    /// A count followed by that many EggInfo records. Each record's own slot count sits inside it,
    /// so records vary in length.
    /// </summary>
    public class GetHatchInfoP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 79;
        public List<EggInfo> Eggs;
        public void UnPack(MemoryStream stream)
        {
            uint cnt;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out cnt);
            Eggs = new List<EggInfo>((int)cnt);
            for (int i = 0; i < cnt; ++i)
            {
                EggInfo item = new EggInfo();
                item.UnPack(stream);
                Eggs.Add(item);
            }
        }
    }
    /// <summary>
    /// Writes EggId after the id 103. Its reply id, 80, equals GetHatchEggInfoP.Sid.
    /// </summary>
    public class GetHatchEggInfoQ : NetWorkMsg.IServerCallbackable
    {
        public uint EggId;
        public uint PackableId
        {
            get { return 103; }
        }
        public uint UnPackableId
        {
            get { return 80; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, EggId);
        }
    }
    /// <summary>
    /// Wraps exactly one HatchEggInfo, with no count prefix.
    /// </summary>
    public class GetHatchEggInfoP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 80;
        public HatchEggInfo HatchEgg;
        public void UnPack(MemoryStream stream)
        {
            HatchEgg = new HatchEggInfo();
            HatchEgg.UnPack(stream);
        }
    }
    /// <summary>
    /// Writes EggId after the id 104. Its reply id, 81, equals IdentifyP.Sid.
    /// </summary>
    public class IdentifyQ : NetWorkMsg.IServerCallbackable
    {
        public uint EggId;
        public uint PackableId
        {
            get { return 104; }
        }
        public uint UnPackableId
        {
            get { return 81; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, EggId);
        }
    }
    public class IdentifyP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 81;
        public uint CfgId;
        public List<EggType> Slot;
        public IdentifyResult Result;
        /// <summary>
        /// The result code trails the data here instead of leading it. For example, two slots are
        /// read as CfgId, 2, slot, slot, then the result, so the result's position depends on the
        /// slot count.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
            NetWorkMsg.UnPackAuxiliary.Read(stream, out CfgId);
            uint cnt;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out cnt);
            Slot = new List<EggType>((int)cnt);
            for (int i = 0; i < cnt; ++i)
            {
                uint item;
                NetWorkMsg.UnPackAuxiliary.Read(stream, out item);
                Slot.Add((EggType)item);
            }
            uint result;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out result);
            Result = (IdentifyResult)result;
        }
    }
    /// <summary>
    /// Sends EggId after the id 105 and declares no reply id.
    /// </summary>
    public class SellQ : NetWorkMsg.IIdPackable
    {
        public uint EggId;
        public uint PackableId
        {
            get { return 105; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, EggId);
        }
    }
    /// <summary>
    /// Writes EggId after the id 106. Its reply id, 82, equals AnalyzeP.Sid.
    /// </summary>
    public class AnalyzeQ : NetWorkMsg.IServerCallbackable
    {
        public uint EggId;
        public uint PackableId
        {
            get { return 106; }
        }
        public uint UnPackableId
        {
            get { return 82; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, EggId);
        }
    }
    public class AnalyzeP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 82;
        public AnalyzeResult Result;
        /// <summary>
        /// The reply is only a result code, cast to AnalyzeResult without a range check.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
            uint result;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out result);
            Result = (AnalyzeResult)result;
        }
    }
    /// <summary>
    /// Body is the id 107 followed by EggId.
    /// </summary>
    public class HatchQ : NetWorkMsg.IIdPackable
    {
        public uint EggId;
        public uint PackableId
        {
            get { return 107; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, EggId);
        }
    }
    /// <summary>
    /// Writes Slot, EggId and Victim in declaration order after the id 108. Reordering these writes
    /// silently changes which value the receiver treats as which.
    /// </summary>
    public class SacrificeQ : NetWorkMsg.IIdPackable
    {
        public uint Slot;
        public uint EggId;
        public uint Victim;
        public uint PackableId
        {
            get { return 108; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, Slot);
            NetWorkMsg.PackAuxiliary.Write(stream, EggId);
            NetWorkMsg.PackAuxiliary.Write(stream, Victim);
        }
    }
    /// <summary>
    /// Body is the id 109 followed by EggId.
    /// </summary>
    public class SmashEggQ : NetWorkMsg.IIdPackable
    {
        public uint EggId;
        public uint PackableId
        {
            get { return 109; }
        }
        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, EggId);
        }
    }
    /// <summary>
    /// Same count-prefixed EggInfo list as GetHatchInfoP. No request in this file names 83 as its
    /// UnPackableId.
    /// </summary>
    public class NoticeNewEggsP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 83;
        public List<EggInfo> News;
        public void UnPack(MemoryStream stream)
        {
            uint cnt;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out cnt);
            News = new List<EggInfo>((int)cnt);
            for (int i = 0; i < cnt; ++i)
            {
                EggInfo item = new EggInfo();
                item.UnPack(stream);
                News.Add(item);
            }
        }
    }
    /// <summary>
    /// The only class here that both packs and unpacks. Pack and UnPack use the same five-field
    /// order, so what Pack writes is read back field for field by UnPack. Pack writes no
    /// PackableId, and the class appears as an element of SearchQ's list and of MapInfo's targets.
    /// </summary>
    public class TargetInfo : NetWorkMsg.IPackable, NetWorkMsg.IUnPackable
    {
        public uint Id;
        public uint Level;
        public double Longitude;
        public double Latitude;
        public TargetReward Reward;

        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, Id);
            NetWorkMsg.PackAuxiliary.Write(stream, Level);
            // Longitude and Latitude use the double overloads on both sides, so they must stay
            // double in Pack and UnPack alike.
            NetWorkMsg.PackAuxiliary.Write(stream, Longitude);
            NetWorkMsg.PackAuxiliary.Write(stream, Latitude);
            // Reward travels as its numeric uint value, and UnPack casts it back without checking
            // that the value is defined.
            NetWorkMsg.PackAuxiliary.Write(stream, (uint)Reward);
        }
        
        public void UnPack(MemoryStream stream)
        {
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Id);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Level);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Longitude);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Latitude);
            uint reward;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out reward);
            Reward = (TargetReward)reward;
        }
    }

    /// <summary>
    /// Reads, in order: CurrentTarget, RoamTimeStamp, the two coordinates, the Fighters list, and
    /// then a count-prefixed list of TargetInfo.
    /// </summary>
    public class MapInfo : NetWorkMsg.IUnPackable
    {
        public uint CurrentTarget;
        public uint RoamTimeStamp;
        public double Longitude;
        public double Latitude;
        public List<uint> Fighters;
        public List<TargetInfo> Targets;     

        public void UnPack(MemoryStream stream)
        {
            NetWorkMsg.UnPackAuxiliary.Read(stream, out CurrentTarget);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out RoamTimeStamp);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Longitude);
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Latitude);
            // Fighters uses the List<uint> overload of Read, while Targets needs an explicit loop
            // because each element is a TargetInfo record.
            NetWorkMsg.UnPackAuxiliary.Read(stream, out Fighters);
            uint targetCount;
            NetWorkMsg.UnPackAuxiliary.Read(stream, out targetCount);
            // A target count of 0 leaves Targets empty rather than null. The int cast is only a
            // capacity hint.
            Targets = new List<TargetInfo>((int)targetCount);
            for (int i = 0; i < targetCount; ++i)
            {
                TargetInfo item = new TargetInfo();
                item.UnPack(stream);
                Targets.Add(item);
            }
        }
    }
  
    /// <summary>
    /// Empty-body request, id 8. Its reply id, 6, equals GetMapInfoP.Sid.
    /// </summary>
    public class GetMapInfoQ : NetWorkMsg.IServerCallbackable
    {
        public uint PackableId
        {
            get { return 8; }
        }
        public uint UnPackableId
        {
            get { return 6; }
        }

        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
        }
    }

    /// <summary>
    /// Wraps exactly one MapInfo, allocated anew on each UnPack.
    /// </summary>
    public class GetMapInfoP : NetWorkMsg.IUnPackable
    {
        public const uint Sid = 6;
        public MapInfo Info;
        public void UnPack(MemoryStream stream)
        {
            Info = new MapInfo();
            Info.UnPack(stream);
        }
    }

    /// <summary>
    /// Id 9 is also GetDragonsP's Sid, but that is a reply number. Request ids and reply Sids are
    /// separate sets in this file.
    /// </summary>
    public class SearchQ : NetWorkMsg.IIdPackable
    {
        public List<TargetInfo> Targets;
        public uint PackableId
        {
            get { return 9; }
        }

        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            // The whole Targets list is handed to Write's List<TargetInfo> overload after the id.
            NetWorkMsg.PackAuxiliary.Write(stream, Targets);
        }
    }

    /// <summary>
    /// TargetId precedes Distance after the id 10. Both are uints, so swapping them would go
    /// unnoticed on the wire.
    /// </summary>
    public class RoamToTargetQ : NetWorkMsg.IIdPackable
    {
        public uint TargetId;
        public uint Distance;
        public uint PackableId
        {
            get { return 10; }
        }

        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
            NetWorkMsg.PackAuxiliary.Write(stream, TargetId);
            NetWorkMsg.PackAuxiliary.Write(stream, Distance);
        }
    }

    /// <summary>
    /// Sends only the id 11, with no body and no reply id.
    /// </summary>
    public class CancelRoamQ : NetWorkMsg.IIdPackable
    {
        public uint PackableId
        {
            get { return 11; }
        }

        public void Pack(MemoryStream stream)
        {
            NetWorkMsg.PackAuxiliary.Write(stream, PackableId);
        }
    }
}
