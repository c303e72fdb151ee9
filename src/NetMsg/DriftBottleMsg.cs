/*
 * Defines the wire messages for the parallel-world page and drift bottles. Request classes (Q)
 * write their PackableId and then any fields into a MemoryStream. Reply classes (P) read their
 * fields back in a fixed order. Each request that implements IServerCallbackable exposes an
 * UnPackableId equal to its reply's Sid, and that Sid is also the reply's position in
 * MessageRouter's table (68 to 71 here). SignInQ and ChangeThemeQ declare no UnPackableId, so no
 * reply type is paired with them here.
 */
using System;
using System.IO;
using NetWorkMsg;

namespace NetMsg
{
    //世界页面初始化
    public class GetParallelWorldQ : IServerCallbackable, IIdPackable, IPackable
    {
        /// <summary>
        /// Pack writes this first so the receiver can identify the request; this request has no
        /// fields, so the id is the whole payload.
        /// </summary>
        public UInt32 PackableId
        {
            get
            {
                return 89;
            }
        }

        /// <summary>
        /// Equals GetParallelWorldP.Sid (68), which pairs this request with the reply type the
        /// router returns for id 68.
        /// </summary>
        public UInt32 UnPackableId
        {
            get
            {
                return 68;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }

    public class GetParallelWorldP : IUnPackable
    {
        public const UInt32 Sid = 68;
        public UInt32 SignInTimes;
        public UInt32 ChangeThemeTimes;
        public UInt32 DriftBottleLeftTimes;
        public UInt32 SignInCoolTime;
        public UInt32 DriftBottleCoolTime;

        /// <summary>
        /// Reads five UInt32 values in this exact order. The stream has no field tags, so a
        /// mismatch with the sender's order silently puts, for example, a cool time into a counter.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out SignInTimes);
            UnPackAuxiliary.Read(stream, out ChangeThemeTimes);
            UnPackAuxiliary.Read(stream, out DriftBottleLeftTimes);
            UnPackAuxiliary.Read(stream, out SignInCoolTime);
            UnPackAuxiliary.Read(stream, out DriftBottleCoolTime);
        }
    }

    //签到
    public class SignInQ : IIdPackable, IPackable
    {
        public UInt32 PackableId
        {
            get
            {
                return 90;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }

    //扔漂流瓶
    public class SendDriftBottleQ : IServerCallbackable, IIdPackable, IPackable
    {
        public UInt32 Theme;
        public string Info;

        public UInt32 PackableId
        {
            get
            {
                return 91;
            }
        }

        public UInt32 UnPackableId
        {
            get
            {
                return 69;
            }
        }

        /// <summary>
        /// Writes id 91, then Theme, then Info. DriftBottleInfo reads Theme and Info with matching
        /// calls on the way back, after a leading PlayerId.
        /// </summary>
        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);

            PackAuxiliary.Write(stream, Theme);
            PackAuxiliary.Write(stream, Info);
        }
    }

    public class SendDriftBottleP : IUnPackable
    {
        public const UInt32 Sid = 69;
        public UInt32 IncLeftTimes;

        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out IncLeftTimes);
        }
    }

    //换个主题
    public class ChangeThemeQ : IIdPackable, IPackable
    {
        public UInt32 PackableId
        {
            get
            {
                return 92;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }

    //捡漂流瓶
    public class GetDriftBottleQ : IServerCallbackable, IIdPackable, IPackable
    {
        public UInt32 PackableId
        {
            get
            {
                return 93;
            }
        }

        public UInt32 UnPackableId
        {
            get
            {
                return 70;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }

    public class DriftBottleInfo : IUnPackable
    {
        public UInt64 PlayerId;
        public UInt32 Theme;
        public string Info;

        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out PlayerId);
            UnPackAuxiliary.Read(stream, out Theme);
            UnPackAuxiliary.Read(stream, out Info);
        }
    }

    public class GetDriftBottleP : IUnPackable
    {
        public const UInt32 Sid = 70;
        public DriftBottleInfo Info;

        /// <summary>
        /// Always creates a fresh DriftBottleInfo and lets it consume PlayerId, Theme and Info. No
        /// count or presence flag is read, so the reply always holds exactly one bottle.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
            Info = new DriftBottleInfo();
            Info.UnPack(stream);
        }
    }

    //物件刷新
    public class NoticeParallelWorldRefreshP : IUnPackable
    {
        public const UInt32 Sid = 71;

        /// <summary>
        /// Consumes no bytes; the reply has no payload, so its id alone is the whole message.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
        }
    }
}
