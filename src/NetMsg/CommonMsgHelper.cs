/*
 * Encodes requests to the server and decodes its replies and notices through the varint helpers in
 * PackAuxiliary and UnPackAuxiliary. Each request class ending in Q writes its fixed PackableId
 * first and then its fields. Those that also implement IServerCallbackable name the Sid of their
 * reply class through UnPackableId, which links, for example, request 37 to reply 16. Each class
 * ending in P holds a constant Sid, and its UnPack reads only fields, so the stream must already
 * sit past any id. The order of writes and reads in each class is the wire layout, and enums
 * travel as their uint values.
 */
using System.Collections.Generic;
using UnityEngine;
using NetWorkMsg;
using System.IO;
namespace NetMsg
{
    /// <summary>
    /// Carries one enum value after request id 35 and declares no reply Sid, since it does not
    /// implement IServerCallbackable.
    /// </summary>
    public class SetCallerSetupQ:IIdPackable
    {
        public CallerSetup CallerSetup;
        public uint PackableId
        {
            get
            {
                return 35;
            }
        }

        public void Pack(MemoryStream stream)
        {


            // The id comes first so the receiver can pick a decoder before reading fields; 35 is
            // below 128, so it costs the single byte 0x23.
            PackAuxiliary.Write(stream, PackableId);
            // Cast to uint to use the varint writer; the receiver has to cast it back to the same
            // enum.
            PackAuxiliary.Write(stream, (uint)CallerSetup);
        }
    }

    /// <summary>
    /// Sends one uint after id 36; a HeadIndex below 128 makes the whole packet two bytes.
    /// </summary>
    public class SetHeadQ : IIdPackable
    {
        public uint HeadIndex;
        public uint PackableId
        {
            get
            {
                return 36;
            }
        }

        public void Pack(MemoryStream stream)
        {


            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, HeadIndex);
        }

    }
    /// <summary>
    /// Through UnPackableId, the reply expected for this request is DeleteContactP, Sid 16.
    /// </summary>
    public class DeleteContactQ : IIdPackable, IServerCallbackable
    {
        public ContactType ContactType;

        public ulong PlayerId;

        public uint PackableId
        {
            get
            {
                return 37;
            }
        }
        public uint UnPackableId { get { return DeleteContactP.Sid; } }
        public void Pack(MemoryStream stream)
        {

            PackAuxiliary.Write(stream, PackableId);
            // Layout is id, contact type, then player id; a PlayerId below 2^32 encodes exactly
            // like a uint.
            PackAuxiliary.Write(stream, (uint)ContactType);
            PackAuxiliary.Write(stream, PlayerId);
        }

    }

    public class DeleteContactP : IUnPackable
    {
        /// <summary>
        /// Reply ids have their own numbering, separate from request ids such as 37.
        /// </summary>
        public const uint Sid = 16;

        public DeleteContactR Result;

        /// <summary>
        /// The varint is cast to DeleteContactR with no range check, so a server value outside the
        /// enum still arrives as that number.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out uint r);
            Result = (DeleteContactR)r;
        }
    }

    public class NoticeBeDeleteP : IUnPackable
    {
        public const uint Sid = 17;
        public ulong PlayerId;

        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out PlayerId);
        }
    }


    /// <summary>
    /// Request id 38 carries only the player id; its reply is AddBlackListP, Sid 18.
    /// </summary>
    public class AddBlackListQ : IIdPackable, IServerCallbackable
    {
        public ulong PlayerId;
        public uint PackableId
        {
            get
            {
                return 38;
            }
        }
        public uint UnPackableId { get { return AddBlackListP.Sid; } }
        public void Pack(MemoryStream stream)
        {

            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, PlayerId);
        }

    }

    public class AddBlackListP : IUnPackable
    {
        public const uint Sid = 18;

        public AddBlackListResult Result;

        public void UnPack(MemoryStream stream)
        {
            // Decoded like the other result replies: one varint cast to AddBlackListResult.
            UnPackAuxiliary.Read(stream, out uint r);
            Result = (AddBlackListResult)r;
        }
    }

    /// <summary>
    /// Request id 39 is answered by AddContactP, Sid 19; the body is the ulong player id alone.
    /// </summary>
    public class AddContactQ : IIdPackable, IServerCallbackable
    {
        public ulong PlayerId;

        public uint PackableId
        {
            get
            {
                return 39;
            }
        }

        public uint UnPackableId { get { return AddContactP.Sid; } }

        public void Pack(MemoryStream stream)
        {

            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, PlayerId);
        }
    }
    public class AddContactP : IUnPackable
    {
        public const uint Sid = 19;
        public AddContactR Result;
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out uint r);
            Result = (AddContactR)r;
        }
    }

    /// <summary>
    /// The whole body is one PlayerSummary whose layout belongs to its own UnPack; nothing is read
    /// after it.
    /// </summary>
    public class NoticeNewReqP : IUnPackable
    {
        public const uint Sid = 20;

        public PlayerSummary Summary;
        public void UnPack(MemoryStream stream)
        {
            // A new instance on each decode, so a summary handed out earlier is not overwritten.
            Summary = new PlayerSummary();
            Summary.UnPack(stream);

        }
    }

    /// <summary>
    /// Request id 40 carries the id of the request being answered plus the decision; the reply is
    /// RepAddContactRepP, Sid 21.
    /// </summary>
    public class RepAddContactRepQ : IIdPackable, IServerCallbackable
    {
        public ulong ReqId;
        public bool Accept;
        public uint PackableId
        {
            get
            {
                return 40;
            }
        }

        public uint UnPackableId
        {
            get
            {
                return RepAddContactRepP.Sid;
            }
        }

        public void Pack(MemoryStream stream)
        {

            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, ReqId);
            // Accept goes out as varint 1 or 0, and the reader treats only 1 as true.
            PackAuxiliary.Write(stream, Accept);

        }

    }

    public class RepAddContactRepP : IUnPackable
    {
        public const uint Sid = 21;

        public AddContactReqResult Result;

        public void UnPack(MemoryStream stream)
        {

            UnPackAuxiliary.Read(stream, out uint r);
            Result = (AddContactReqResult)r;

        }
    }

    /// <summary>
    /// Accept follows the summary, so it is found only after PlayerSummary.UnPack has consumed
    /// exactly its own bytes.
    /// </summary>
    public class NoticeRepAddP : IUnPackable
    {
        public const uint Sid = 22;

        public PlayerSummary Summary;
        public bool Accept;

        public void UnPack(MemoryStream stream)
        {
            Summary = new PlayerSummary();
            Summary.UnPack(stream);
            UnPackAuxiliary.Read(stream, out Accept);
        }
    }


    /// <summary>
    /// Request id 41 is answered by CallPlayerP, Sid 23.
    /// </summary>
    public class CallPlayerQ : IIdPackable, IServerCallbackable
    {
        public ulong PlayerId;



        public uint PackableId
        {
            get
            {
                return 41;
            }
        }

        public uint UnPackableId { get { return CallPlayerP.Sid; } }
        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, PlayerId);
        }
    }
    public class CallPlayerP : IUnPackable
    {
        public const uint Sid = 23;

        public CallPlayerR Result;

        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out uint r);
            Result = (CallPlayerR)r;
        }
    }

    /// <summary>
    /// Same body as NoticeNewReqP, a lone PlayerSummary, but under Sid 24.
    /// </summary>
    public class NoticeCallP : IUnPackable
    {
        public const uint Sid = 24;

        public PlayerSummary Summary;
        public void UnPack(MemoryStream stream)
        {
            Summary = new PlayerSummary();
            Summary.UnPack(stream);
        }
    }


    /// <summary>
    /// Id 42 plus a bool; it is not IServerCallbackable, so no reply Sid is linked to it.
    /// </summary>
    public class ReplyCallQ : IIdPackable
    {
        public bool Accept;
        public uint PackableId
        {
            get
            {
                return 42;
            }
        }
        public void Pack(MemoryStream stream)
        {

            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, Accept);
        }
    }

    /// <summary>
    /// Reads one varint; any value other than 1, including 0, gives false.
    /// </summary>
    public class NoticeReplyCallP : IUnPackable
    {
        public const uint Sid = 25;
        public bool Accept;
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out Accept);

        }
    }

    /// <summary>
    /// Id 43 followed by the question id as a uint varint.
    /// </summary>
    public class AskQuestionQ : IIdPackable
    {
        public uint QuestionId;

        public uint PackableId
        {
            get
            {
                return 43;
            }
        }
        public void Pack(MemoryStream stream)
        {

            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, QuestionId);
        }
    }
    /// <summary>
    /// Reads back a single uint, the same shape that the ask request writes after its id.
    /// </summary>
    public class NoticeAskQuestionP : IUnPackable
    {
        public const uint Sid = 26;
        public uint QuestionId;
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out QuestionId);

        }
    }
    /// <summary>
    /// Id 44 with the chosen option as a uint varint.
    /// </summary>
    public class AnswerQuestionQ : IIdPackable
    {
        public uint Choose;

        public uint PackableId
        {
            get
            {
                return 44;
            }
        }
        public void Pack(MemoryStream stream)
        {

            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, Choose);
        }
    }
    public class NoticeAnswerP : IUnPackable
    {
        public const uint Sid = 27;
        public uint Choose;
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out Choose);
        }
    }

    /// <summary>
    /// The packet is just the id, one byte 0x2D, with no fields.
    /// </summary>
    public class BeginSpeakQ : IIdPackable
    {
        public uint PackableId
        {
            get
            {
                return 45;
            }
        }
        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }

    /// <summary>
    /// UnPack consumes no bytes: the message has no fields, and its Sid alone carries it.
    /// </summary>
    public class NoticeSpeakP : IUnPackable
    {
        public const uint Sid = 28;

        public void UnPack(MemoryStream stream)
        {

        }
    }

    public class VoiceInfoQ : IIdPackable
    {

        /// <summary>
        /// Only Info.Used bytes starting at Info.Offset are sent, after Used as a varint; Data must
        /// hold at least Offset plus Used bytes.
        /// </summary>
        public NetMsgBuffer Info;

        public uint PackableId
        {
            get
            {
                return 46;
            }
        }

        public void Pack(MemoryStream stream)
        {

            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, Info);
        }
    }

    /// <summary>
    /// Reads the length-prefixed bytes written from a NetMsgBuffer into a new array sized by that
    /// prefix, with no offset.
    /// </summary>
    public class NoticeVoiceInfoP : IUnPackable
    {
        public const uint Sid = 29;

        public byte[] Info;

        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out Info);
        }


    }

    /// <summary>
    /// Id-only packet, the single byte 0x2F.
    /// </summary>
    public class HangUpQ : IIdPackable
    {

        public uint PackableId
        {
            get
            {
                return 47;
            }
        }
        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }

    /// <summary>
    /// No fields to read; the empty UnPack leaves the stream position unchanged.
    /// </summary>
    public class NoticeHangUpP : IUnPackable
    {
        public const uint Sid = 30;
        public void UnPack(MemoryStream stream)
        {

        }
    }

    /// <summary>
    /// Request id 48 carries the ulong player id and is answered by SearchByIdP, Sid 31.
    /// </summary>
    public class SearchByIdQ : IIdPackable, IServerCallbackable
    {
        public ulong PlayerId;
        public uint PackableId
        {
            get
            {
                return 48;
            }
        }
        public uint UnPackableId { get { return SearchByIdP.Sid; } }
        public void Pack(MemoryStream stream)
        {

            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, PlayerId);
        }
    }
    public class SearchByIdP : IUnPackable
    {
        public const uint Sid = 31;

        public bool Has;
        public uint Head;
        public string Name;
        /// <summary>
        /// Has, Head and Name are read unconditionally, so the reply has to carry Head and Name
        /// even when Has is false.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out Has);
            UnPackAuxiliary.Read(stream, out Head);
            UnPackAuxiliary.Read(stream, out Name);
        }
    }
    /// <summary>
    /// FriendId comes before Online; reading them in the other order would misparse both.
    /// </summary>
    public class NoticeFriendOnlineP : IUnPackable
    {
        public const uint Sid = 32;

        public ulong FriendId;
        public bool Online;
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out FriendId);
            UnPackAuxiliary.Read(stream, out Online);
        }
    }
    public class LoginInfoP : IUnPackable
    {
        public const uint Sid = 76;

        public ulong PlayerId;
        public Sex Sex;

        public string Name;

        public uint Head;

        public uint Gold;

        public uint Diamond;

        public uint DataExp;

        public uint Stamina;
        public PlayerGuideFlag GuideProcess;
        public uint RecoveryStaminaStartTime;

        public AppSetInfo AppSetInfo;

        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out PlayerId);
            // Enums arrive as uint and are cast; the local named sex is reused below to carry the
            // guide flag value.
            UnPackAuxiliary.Read(stream, out uint sex);
            Sex = (Sex)sex;
            UnPackAuxiliary.Read(stream, out Name);
            UnPackAuxiliary.Read(stream, out Head);
            UnPackAuxiliary.Read(stream, out Gold);
            UnPackAuxiliary.Read(stream, out Diamond);
            UnPackAuxiliary.Read(stream, out DataExp);
            UnPackAuxiliary.Read(stream, out Stamina);
            // Second use of the temporary: this varint is the guide progress.
            UnPackAuxiliary.Read(stream, out sex);
            GuideProcess = (PlayerGuideFlag)sex;
            UnPackAuxiliary.Read(stream, out RecoveryStaminaStartTime);

            // AppSetInfo comes last, and its own UnPack decides how many more bytes it consumes.
            AppSetInfo = new AppSetInfo();
            AppSetInfo.UnPack(stream);
        }
    }


    /// <summary>
    /// Request id 100; the name is sent as a UTF-8 byte count followed by the bytes, so a character
    /// such as 'é' counts as two.
    /// </summary>
    public class ChangeNameQ : IIdPackable
    {
        public string Name;

        public uint PackableId { get { return 100; } }
        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, Name);

        }
    }
    /// <summary>
    /// Sid 77 with no body; UnPack reads nothing.
    /// </summary>
    public class DayRefreshP : IUnPackable
    {
        public const uint Sid = 77;
        public void UnPack(MemoryStream stream)
        {

        }
    }

    /// <summary>
    /// Id-only request 101, which still fits in one varint byte.
    /// </summary>
    public class UpgradeGuideQ : IIdPackable
    {
        public uint PackableId
        {
            get
            {
                return 101;
            }
        }
        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }

    public class RecoveryStaminaP : IUnPackable
    {
        public const uint Sid = 78;
        public uint Stamina;

        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out Stamina);
        }
    }
    /// <summary>
    /// Implements IPackable rather than IIdPackable, so it writes no id and sits nested inside
    /// TaskInfo; Pack and UnPack share the type-then-param order.
    /// </summary>
    public class TaskItem : IPackable, IUnPackable
    {
        public TaskItemType Type;
        public uint Param;

        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, (uint)Type);
            PackAuxiliary.Write(stream, Param);
        }
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out uint t);
            Type = (TaskItemType)t;
            UnPackAuxiliary.Read(stream, out Param);
        }
    }
    /// <summary>
    /// Layout is task id, config id, an item count, then that many TaskItem records back to back.
    /// </summary>
    public class TaskInfo : IUnPackable
    {
        public uint TaskId;
        public uint CfgId;
        public List<TaskItem> HasItems;
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out TaskId);
            UnPackAuxiliary.Read(stream, out CfgId);
            UnPackAuxiliary.Read(stream, out uint count);
            // Each TaskItem needs at least two bytes, so a count above the remaining byte total
            // cannot fit. For example, count 10 with 5 bytes left throws EndOfStreamException
            // before any list is sized, and a huge corrupt count never reaches the int cast.
            if (count > stream.Length - stream.Position)
            {
                throw new EndOfStreamException();
            }
            // Sizing capacity from the checked count avoids regrowth while items are added.
            HasItems = new List<TaskItem>((int)count);
            for (int i = 0; i < count; i++)
            {
                TaskItem has = new TaskItem();
                has.UnPack(stream);
                HasItems.Add(has);
            }
        }
    }

    /// <summary>
    /// Id-only request 111, whose reply is GetTasksP, Sid 86.
    /// </summary>
    public class GetTasksQ : IIdPackable, IServerCallbackable
    {
        public uint PackableId
        {
            get
            {
                return 111;
            }
        }

        public uint UnPackableId
        {
            get
            {
                return GetTasksP.Sid;
            }
        }
        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }
    }
    public class GetTasksP : IUnPackable
    {
        public const uint Sid = 86;
        public List<TaskInfo> Tasks;
        public void UnPack(MemoryStream stream)
        {
            // A count, then that many TaskInfo records, each carrying its own item list.
            UnPackAuxiliary.Read(stream, out uint count);
            // Same guard as in TaskInfo: a count larger than the remaining bytes throws before the
            // list is allocated.
            if (count > stream.Length - stream.Position)
            {
                throw new EndOfStreamException();
            }
            Tasks = new List<TaskInfo>((int)count);
            for (int i = 0; i < count; i++)
            {
                TaskInfo has = new TaskInfo();
                has.UnPack(stream);
                Tasks.Add(has);
            }
        }
    }
    /// <summary>
    /// Two uints, task id then config id, the same shape as CompleteTaskP.
    /// </summary>
    public class NewTaskP : IUnPackable
    {
        public const uint Sid = 87;
        public uint TaskId;
        public uint CfgId;
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out TaskId);
            UnPackAuxiliary.Read(stream, out CfgId);
        }
    }

    /// <summary>
    /// Request id 112 carries the task id and is answered by CompleteTaskP, Sid 88.
    /// </summary>
    public class CompleteTaskQ : IIdPackable, IServerCallbackable
    {
        public uint TaskId;
        public uint PackableId
        {
            get
            {
                return 112;
            }
        }

        public uint UnPackableId
        {
            get
            {
                return CompleteTaskP.Sid;
            }
        }
        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, TaskId);
        }
    }
    public class CompleteTaskP : IUnPackable
    {
        public const uint Sid = 88;
        public uint TaskId;
        public uint CfgId;
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out TaskId);
            UnPackAuxiliary.Read(stream, out CfgId);
        }
    }

    /// <summary>
    /// Id-only request 94, answered by GetWallpaperInfoP, Sid 72.
    /// </summary>
    public class GetWallpaperInfoQ : IIdPackable, IServerCallbackable
    {
        public uint PackableId
        {
            get
            {
                return 94;
            }
        }

        public uint UnPackableId
        {
            get
            {
                return GetWallpaperInfoP.Sid;
            }
        }
        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
        }

    }
    public class GetWallpaperInfoP : IUnPackable
    {
        public const uint Sid = 72;
        public uint RefreshTime;
        public uint WallpaperId;
        public uint Unlocks;
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out RefreshTime);
            UnPackAuxiliary.Read(stream, out WallpaperId);
            UnPackAuxiliary.Read(stream, out Unlocks);
        }
    }

    /// <summary>
    /// Request id 95 carries the chosen wallpaper id and is answered by ChangeWallpaperP, Sid 73.
    /// </summary>
    public class ChangeWallpaperQ : IIdPackable, IServerCallbackable
    {
        public uint WallpaperId;
        public uint PackableId
        {
            get
            {
                return 95;
            }
        }

        public uint UnPackableId
        {
            get
            {
                return ChangeWallpaperP.Sid;
            }
        }
        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, WallpaperId);
        }
    }
    public class ChangeWallpaperP : IUnPackable
    {
        public const uint Sid = 73;
        public ChangeWallpaperResult Result;
        public void UnPack(MemoryStream stream)
        {
            // One varint cast to ChangeWallpaperResult, the same pattern as the other result
            // replies.
            UnPackAuxiliary.Read(stream, out uint result);
            Result = (ChangeWallpaperResult)result;
        }
    }
}
