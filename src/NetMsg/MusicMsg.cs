/*
 * Defines the music requests (ids 96 to 99) and the two replies they pair with, GetMusicInfoP (74)
 * and GetRewardP (75). GetMusicInfoP decodes two UInt32 values, then a count-prefixed list of
 * MusicInfo records, each read in turn by MusicInfo.UnPack. PlayMusicQ and StopMusicQ declare no
 * UnPackableId, so no reply is paired with them here.
 */
using System;
using System.IO;
using System.Collections.Generic;
using NetWorkMsg;

namespace NetMsg
{
    public class GetMusicInfoQ : IServerCallbackable, IIdPackable, IPackable
    {
        public UInt32 PackableId
        {
            get
            {
                return 96;
            }
        }

        public UInt32 UnPackableId
        {
            get
            {
                return 74;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }

    public class MusicInfo : IUnPackable
    {
        public UInt32 MusicId;
        public UInt32 Time;
        public bool Geted;

        /// <summary>
        /// Reads MusicId, Time, then Geted. GetMusicInfoP relies on this consuming exactly one
        /// record, so the next record starts where this one stops.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out MusicId);
            UnPackAuxiliary.Read(stream, out Time);
            UnPackAuxiliary.Read(stream, out Geted);
        }
    }

    public class GetMusicInfoP : IUnPackable
    {
        public const UInt32 Sid = 74;
        public UInt32 Unlocks;
        public UInt32 MusicId;
        public List<MusicInfo> PlayRecords;

        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out Unlocks);
            UnPackAuxiliary.Read(stream, out MusicId);

            // The list is a UInt32 count followed by that many records, and a count of 0 yields an
            // empty list, not null. A count above Int32.MaxValue turns negative in the capacity
            // cast, and the List constructor then throws ArgumentOutOfRangeException before any
            // record is read.
            UInt32 cnt;
            UnPackAuxiliary.Read(stream, out cnt);
            PlayRecords = new List<MusicInfo>((Int32)cnt);
            for (int i = 0; i < cnt; i++)
            {
                MusicInfo obj = new MusicInfo();
                obj.UnPack(stream);
                PlayRecords.Add(obj);
            }
        }
    }

    public class PlayMusicQ : IIdPackable, IPackable
    {
        public UInt32 MusicId;

        public UInt32 PackableId
        {
            get
            {
                return 97;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);

            PackAuxiliary.Write(stream, MusicId);
        }
    }

    public class StopMusicQ : IIdPackable, IPackable
    {
        public UInt32 PackableId
        {
            get
            {
                return 98;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }

    public class GetRewardQ : IServerCallbackable, IIdPackable, IPackable
    {
        public UInt32 MusicId;

        public UInt32 PackableId
        {
            get
            {
                return 99;
            }
        }

        public UInt32 UnPackableId
        {
            get
            {
                return 75;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);

            PackAuxiliary.Write(stream, MusicId);
        }
    }

    public class GetRewardP : IUnPackable
    {
        public const UInt32 Sid = 75;
        public GetMusicRewardResult Result;

        public void UnPack(MemoryStream stream)
        {
            UInt32 result;
            UnPackAuxiliary.Read(stream, out result);
            // The cast does not check that result is a defined GetMusicRewardResult member, so an
            // unknown value is kept as its raw number.
            Result = (GetMusicRewardResult)result;
        }
    }
}
