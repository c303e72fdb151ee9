/*
 * Defines the phone messages. Record classes each decode one contact, player summary, call record
 * or add request, and the requests use ids 30 to 34. The replies GetPhoneP through
 * HasUnReadContactP have Sids 12 to 15. Each reply with a list reads a UInt32 count, then calls
 * the element's UnPack that many times, so every element reader must consume exactly its own
 * fields. Enum fields arrive as UInt32 and are cast without range checks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using NetWorkMsg;

namespace NetMsg
{
    /// <summary>
    /// Starts with the same three fields as PlayerSummary (Name, PlayerId, HeadIndex) and adds
    /// IsOnline. The two types are not interchangeable on the wire, because this one reads one more
    /// value.
    /// </summary>
    public class ContactInfo : IUnPackable
    {
        public string Name;
        public UInt64 PlayerId;
        public UInt32 HeadIndex;
        public bool IsOnline;

        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out Name);
            UnPackAuxiliary.Read(stream, out PlayerId);
            UnPackAuxiliary.Read(stream, out HeadIndex);
            UnPackAuxiliary.Read(stream, out IsOnline);
        }
    }

    /// <summary>
    /// Used for the Blacklist entries in GetPhoneP; it carries no online flag, so it reads one
    /// value fewer than ContactInfo.
    /// </summary>
    public class PlayerSummary : IUnPackable
    {
        public string Name;
        public UInt64 PlayerId;
        public UInt32 HeadIndex;

        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out Name);
            UnPackAuxiliary.Read(stream, out PlayerId);
            UnPackAuxiliary.Read(stream, out HeadIndex);
        }
    }

    public class TrafficRecordInfo : IUnPackable
    {
        public string Name;
        public UInt64 PlayerId;
        public UInt32 HeadIndex;
        public TrafficRecordType TRType;
        public UInt32 TimeStamp;

        /// <summary>
        /// The record type is read into a UInt32 local and then cast, and TimeStamp follows it. The
        /// type must therefore stay a UInt32 on the wire, or TimeStamp would be read from the wrong
        /// position.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out Name);
            UnPackAuxiliary.Read(stream, out PlayerId);
            UnPackAuxiliary.Read(stream, out HeadIndex);

            UInt32 trType;
            UnPackAuxiliary.Read(stream, out trType);
            TRType = (TrafficRecordType)trType;
            UnPackAuxiliary.Read(stream, out TimeStamp);
        }
    }

    public class AddContactReqInfo : IUnPackable
    {
        public string Name;
        public UInt64 PlayerId;
        public UInt32 HeadIndex;
        public bool HasRead;
        public AddContactReqState State;

        /// <summary>
        /// HasRead is read before the state. The state arrives as a UInt32, and the cast accepts
        /// any value, whether or not AddContactReqState defines it.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out Name);
            UnPackAuxiliary.Read(stream, out PlayerId);
            UnPackAuxiliary.Read(stream, out HeadIndex);
            UnPackAuxiliary.Read(stream, out HasRead);

            UInt32 state;
            UnPackAuxiliary.Read(stream, out state);
            State = (AddContactReqState)state;
        }
    }

    /*0*/
    public class GetPhoneQ : IServerCallbackable, IIdPackable, IPackable
    {
        public UInt32 PackableId
        {
            get
            {
                return 30;
            }
        }

        /// <summary>
        /// 12 equals GetPhoneP.Sid and GetPhoneP's index in MessageRouter, which is how the reply
        /// is paired with this request.
        /// </summary>
        public UInt32 UnPackableId
        {
            get
            {
                return 12;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }

    public class GetPhoneP : IUnPackable
    {
        public const UInt32 Sid = 12;
        public List<ContactInfo> Contacts;
        public List<PlayerSummary> Blacklist;
        public CallerSetup CallerSetup;

        /// <summary>
        /// Decodes two consecutive count-prefixed lists, then a trailing UInt32 caller setup. cnt
        /// is reused for the second count, which works because the first loop has finished. For
        /// example, counts 2 and 0 give two ContactInfo records, an empty Blacklist, and then the
        /// setup value.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
            UInt32 cnt;
            UnPackAuxiliary.Read(stream, out cnt);
            Contacts = new List<ContactInfo>((Int32)cnt);
            for (int i = 0; i < cnt; i++)
            {
                ContactInfo obj = new ContactInfo();
                obj.UnPack(stream);
                Contacts.Add(obj);
            }

            UnPackAuxiliary.Read(stream, out cnt);
            Blacklist = new List<PlayerSummary>((Int32)cnt);
            for (int i = 0; i < cnt; i++)
            {
                PlayerSummary obj = new PlayerSummary();
                obj.UnPack(stream);
                Blacklist.Add(obj);
            }

            UInt32 setup;
            UnPackAuxiliary.Read(stream, out setup);
            CallerSetup = (CallerSetup)setup;
        }
    }

    /*1*/
    public class GetPhoneReqListQ : IServerCallbackable, IIdPackable, IPackable
    {
        public UInt32 PackableId
        {
            get
            {
                return 31;
            }
        }

        public UInt32 UnPackableId
        {
            get
            {
                return 13;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }

    public class GetPhoneReqListP : IUnPackable
    {
        public const UInt32 Sid = 13;
        public List<AddContactReqInfo> ReqList;

        public void UnPack(MemoryStream stream)
        {
            UInt32 cnt;
            UnPackAuxiliary.Read(stream, out cnt);
            ReqList = new List<AddContactReqInfo>((Int32)cnt);
            // Unlike the music list, the loop bound is cast to Int32. For counts up to
            // Int32.MaxValue, both forms run the same number of iterations.
            for (int i = 0; i < (Int32)cnt; i++)
            {
                AddContactReqInfo obj = new AddContactReqInfo();
                obj.UnPack(stream);
                ReqList.Add(obj);
            }
        }
    }

    /*2*/
    public class GetPhoneRecordsQ : IServerCallbackable, IIdPackable, IPackable
    {
        public UInt32 PackableId
        {
            get
            {
                return 32;
            }
        }

        public UInt32 UnPackableId
        {
            get
            {
                return 14;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }

    public class GetPhoneRecordsP : IUnPackable
    {
        public const UInt32 Sid = 14;
        public List<TrafficRecordInfo> Records;

        public void UnPack(MemoryStream stream)
        {
            UInt32 cnt;
            UnPackAuxiliary.Read(stream, out cnt);
            // As in GetPhoneP, a count of 0 gives an empty Records list, not null.
            Records = new List<TrafficRecordInfo>((Int32)cnt);
            for (int i = 0; i < (Int32)cnt; i++)
            {
                TrafficRecordInfo obj = new TrafficRecordInfo();
                obj.UnPack(stream);
                Records.Add(obj);
            }
        }
    }

    /*3*/
    public class HasUnReadContactQ : IServerCallbackable, IIdPackable, IPackable
    {
        public UInt32 PackableId
        {
            get
            {
                return 33;
            }
        }

        public UInt32 UnPackableId
        {
            get
            {
                return 15;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }

    public class HasUnReadContactP : IUnPackable
    {
        public const UInt32 Sid = 15;
        public bool Has;

        public void UnPack(MemoryStream stream)
        {
            // The whole reply is this single bool, read with the bool overload of
            // UnPackAuxiliary.Read.
            UnPackAuxiliary.Read(stream, out Has);
        }
    }

    public class ContactHasReadQ:IIdPackable, IPackable
    {
        public UInt32 PackableId
        {
            get
            {
                return 34;
            }
        }

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }
}
