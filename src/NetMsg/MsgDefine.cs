/*
 * Defines six outgoing requests, ids 12 to 17, each writing its PackableId and then its fields in
 * declaration order. None implements IServerCallbackable or declares an UnPackableId, so none is
 * paired with a reply type here. The receiver must read the fields back in the same order and with
 * the same types.
 */
using System;
using System.IO;
using NetWorkMsg;

namespace NetMsg
{
    public class FlyToTargetQ : IIdPackable, IPackable
    {
        public UInt32 TargetId;
        public UInt32 Distance;

        public UInt32 PackableId
        {
            get
            {
                return 12;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);

            PackAuxiliary.Write(stream, TargetId);
            PackAuxiliary.Write(stream, Distance);
        }
    }

    public class FightWithTargetQ : IIdPackable, IPackable
    {
        public UInt32 TargetId;

        public UInt32 PackableId
        {
            get
            {
                return 13;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);

            PackAuxiliary.Write(stream, TargetId);
        }
    }

    public class SelectFighterQ : IIdPackable, IPackable
    {
        public UInt32 Pos;
        public UInt32 DragonId;

        public UInt32 PackableId
        {
            get
            {
                return 14;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);

            // Pos goes before DragonId. Both are UInt32, so writing them in swapped order would
            // still decode without error, just with the values exchanged.
            PackAuxiliary.Write(stream, Pos);
            PackAuxiliary.Write(stream, DragonId);
        }
    }

    public class UpdateLocationQ : IIdPackable, IPackable
    {
        public double Longitude;
        public double Latitude;

        public UInt32 PackableId
        {
            get
            {
                return 15;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);

            // Both coordinates use the double overload of PackAuxiliary.Write, longitude first.
            // Swapping the two lines would exchange the values at the receiver without any error.
            PackAuxiliary.Write(stream, Longitude);
            PackAuxiliary.Write(stream, Latitude);
        }
    }

    public class FightResultQ : IIdPackable, IPackable
    {
        public bool IsWin;

        public UInt32 PackableId
        {
            get
            {
                return 16;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);

            PackAuxiliary.Write(stream, IsWin);
        }
    }

    public class GetMonsterRewardQ : IIdPackable, IPackable
    {
        public UInt32 Gold;
        public UInt32 Exp;
        public MonsterExtraRawardType Type;
        public UInt32 Param;
        public UInt32 Number;

        public UInt32 PackableId
        {
            get
            {
                return 17;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);

            PackAuxiliary.Write(stream, Gold);
            PackAuxiliary.Write(stream, Exp);
            // The cast to UInt32 selects the UInt32 overload, so the enum always goes out as a
            // UInt32 whatever its underlying type. The receiver must cast it back to
            // MonsterExtraRawardType.
            PackAuxiliary.Write(stream, (UInt32)Type);
            PackAuxiliary.Write(stream, Param);
            PackAuxiliary.Write(stream, Number);
        }
    }
}
