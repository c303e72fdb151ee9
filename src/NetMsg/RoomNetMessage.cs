/*
 * Defines the wire messages for rooms, chat, friend circle, barrage and npc chat. Request classes
 * serialize themselves into a MemoryStream, and reply or notice classes fill their fields from
 * one. Every class with a PackableId writes that id first and then its fields in a fixed order.
 * The unpacking classes read no id and start at their first field, so the caller must already have
 * consumed the id. Each IServerCallbackable request also names an UnPackableId, and that value
 * equals the Sid of the reply class declared right after it. Enums travel as uint codes, and most
 * lists travel as a uint count followed by that many items.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using NetMsg;


namespace NetMsg
{
	#region 8.0进入房间R

	/// <summary>
	/// 8.0进入房间R
	/// </summary>
	public class JoinRoomP:NetWorkMsg.IUnPackable
	{
		/// <summary>
		/// Sid tags this reply on the wire. Reply and notice Sids in this file run from 36 to 61,
		/// and request ids run from 52 to 75. A number such as 52 therefore names different
		/// messages depending on the direction it travels.
		/// </summary>
		public const uint Sid = 36;
		public JoinRoomResult Result;
		public void UnPack(MemoryStream stream)
		{
			uint act;
			// The result arrives as a raw uint and is cast without a range check. A code outside
			// JoinRoomResult's named members still produces an enum value, just an unnamed one, so
			// callers' switches need a default branch.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out act);
			Result = (JoinRoomResult)act;

		}
	}


	#endregion

	#region 8.1进入房间R

	/// <summary>
	/// 8.1进入房间R
	/// </summary>
	public class NoticeJoinRoomP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 37;
		public uint RoomId;
		public string Name;
		public void UnPack(MemoryStream stream)
		{
			// RoomId is read before Name. Each Read advances the shared stream position, so this
			// order must match the sender's or every later field is misread.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out RoomId);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Name);
		}
	}


	#endregion

	#region 8.2改变房间字符串设置Q

	/// <summary>
	/// 8.2改变房间字符串设置Q
	/// </summary>
	public class ChangeRoomStrOptionQ:NetWorkMsg.IServerCallbackable
	{
		public uint RoomId;
		public RoomStrOption Option;
		public string Value;
		/// <summary>
		/// Pack writes 52 first so the receiver can route the body. The matching reply is tagged
		/// 39, which is ChangeRoomStrOptionP.Sid.
		/// </summary>
		public uint PackableId { get { return 52; } }
		public uint UnPackableId { get { return 39; } }
		public void Pack(MemoryStream stream)
		{
			// For example, RoomId 7, an option with code 2 and Value "abc" go out as 52, 7, 2 and
			// then the string, in that order.
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			NetWorkMsg.PackAuxiliary.Write(stream, RoomId);
			NetWorkMsg.PackAuxiliary.Write(stream, (uint)Option);
			NetWorkMsg.PackAuxiliary.Write(stream, Value);
		}
	}


	#endregion

	#region 8.3被动接收更改房间字符串设置R

	/// <summary>
	/// 8.3被动接收更改房间字符串设置R
	/// </summary>
	public class NoticeChgRoomStrOpP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 38;
		public uint RoomId;
		public RoomStrOption Option;
		public string Value;
		public void UnPack(MemoryStream stream)
		{
			// The body mirrors ChangeRoomStrOptionQ without its leading id: RoomId, the option
			// code, then the string value.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out RoomId);
			uint act;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out act);
			Option = (RoomStrOption)act;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Value);
		}
	}


	#endregion

	#region 8.4改变房间字符串设置R

	/// <summary>
	/// 8.4改变房间字符串设置R
	/// </summary>
	public class ChangeRoomStrOptionP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 39;
		public ChgStrOptionResult Result;
		public void UnPack(MemoryStream stream)
		{
			uint act;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out act);
			// The cast works as in JoinRoomP: a code outside the enum's named members still casts.
			Result = (ChgStrOptionResult)act;

		}
	}


	#endregion

	#region 8.5改变房间数字Q

	/// <summary>
	/// 8.5改变房间数字Q
	/// </summary>
	public class ChangeRoomNumOptionQ:NetWorkMsg.IServerCallbackable
	{
		public uint RoomId;
		public RoomNumOption Option;
		public uint Value;
		/// <summary>
		/// Id 53 goes out first, and the expected reply is ChangeRoomNumOptionP with Sid 40.
		/// </summary>
		public uint PackableId { get { return 53; } }
		public uint UnPackableId { get { return 40; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			NetWorkMsg.PackAuxiliary.Write(stream, RoomId);
			NetWorkMsg.PackAuxiliary.Write(stream, (uint)Option);
			// Value is a uint here rather than the string in ChangeRoomStrOptionQ, so the field's
			// type selects which Write overload is used.
			NetWorkMsg.PackAuxiliary.Write(stream, Value);
		}
	}


	#endregion

	#region 8.6改变房间数字R

	/// <summary>
	/// 8.6改变房间数字R
	/// </summary>
	public class ChangeRoomNumOptionP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 40;
		public ChgRoomNumOptionR Result;
		public void UnPack(MemoryStream stream)
		{
			uint act;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out act);
			Result = (ChgRoomNumOptionR)act;

		}
	}


	#endregion

	#region 8.7被动改变房间数字R

	/// <summary>
	/// 8.7被动改变房间数字R
	/// </summary>
	public class NoticeChgRoomNumOpP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 41;
		public uint RoomId;
		public RoomNumOption Option;
		public uint Value;
		public void UnPack(MemoryStream stream)
		{
			NetWorkMsg.UnPackAuxiliary.Read(stream, out RoomId);
			uint act;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out act);
			Option = (RoomNumOption)act;
			// Same layout as the numeric request body: RoomId, option code, then Value read as a
			// uint.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Value);
		}
	}


	#endregion

	#region 8.8余额购买Q

	/// <summary>
	/// 8.8余额购买Q
	/// </summary>
	public class BuyTimeQ:NetWorkMsg.IServerCallbackable
	{
		public uint RoomId;
		/// <summary>
		/// The request carries only RoomId after id 54. Its reply, BuyTimeP with Sid 42, carries
		/// only a result code.
		/// </summary>
		public uint PackableId { get { return 54; } }
		public uint UnPackableId { get { return 42; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			NetWorkMsg.PackAuxiliary.Write(stream, RoomId);
		}
	}


	#endregion

	#region 8.9余额购买R

	/// <summary>
	/// 8.9余额购买R
	/// </summary>
	public class BuyTimeP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 42;
		public BuyTimeResult Result;
		public void UnPack(MemoryStream stream)
		{
			uint act;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out act);
			Result = (BuyTimeResult)act;

		}
	}


	#endregion

	#region 8.10房间不存在R

	/// <summary>
	/// 8.10房间不存在R
	/// </summary>
	public class NoticeRoomNotExistsP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 43;
		public uint RoomId;
		public void UnPack(MemoryStream stream)
		{
			// The whole body is a single RoomId.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out RoomId);
		}
	}


	#endregion

	#region 8.11领取活跃奖励Q

	/// <summary>
	/// 8.11领取活跃奖励Q
	/// </summary>
	public class GetActivityRewardQ:NetWorkMsg.IServerCallbackable
	{
		public uint RoomId;
		public uint Level;
		/// <summary>
		/// Pairs id 55 with the reply GetActivityRewardP, whose Sid is 44.
		/// </summary>
		public uint PackableId { get { return 55; } }
		public uint UnPackableId { get { return 44; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			NetWorkMsg.PackAuxiliary.Write(stream, RoomId);
			// Level follows RoomId. Swapping these two writes would change the wire layout even
			// though both are uint.
			NetWorkMsg.PackAuxiliary.Write(stream, Level);
		}
	}


	#endregion

	#region 8.12领取活跃奖励R

	/// <summary>
	/// 8.12领取活跃奖励R
	/// </summary>
	public class GetActivityRewardP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 44;
		public GetActivityRewardR Result;
		public void UnPack(MemoryStream stream)
		{
			uint act;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out act);
			Result = (GetActivityRewardR)act;

		}
	}


	#endregion

	#region 9.0离开房间QR

	/// <summary>
	/// 9.0离开房间QR
	/// </summary>
	public class ExitRoomQ:NetWorkMsg.IIdPackable
	{
		public uint RoomId;
		/// <summary>
		/// This request implements only IIdPackable, so it names no UnPackableId and no reply class
		/// is paired with it here.
		/// </summary>
		public uint PackableId { get { return 56; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			NetWorkMsg.PackAuxiliary.Write(stream, RoomId);
		}
	}


	#endregion

	#region 9.1房间离开成功

	/// <summary>
	/// 9.1房间离开成功
	/// </summary>
	public class NoticeExitRoomSuccP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 45;
		public uint RoomId;
		public void UnPack(MemoryStream stream)
		{
			// The body is just the RoomId, read straight after the id the caller already consumed.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out RoomId);
		}
	}


	#endregion

	#region 9.2离开房间

	/// <summary>
	/// 9.2离开房间
	/// </summary>
	public class NoticeExitP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 46;
		public uint RoomId;
		public string Name;
		public void UnPack(MemoryStream stream)
		{
			NetWorkMsg.UnPackAuxiliary.Read(stream, out RoomId);
			// The body is RoomId followed by Name, the same layout NoticeJoinRoomP uses.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Name);
		}
	}


	#endregion

	#region 9.3请求好友进入房间QR

	/// <summary>
	/// 9.3请求好友进入房间QR
	/// </summary>
	public class InviteInRoomQ:NetWorkMsg.IIdPackable
	{
		public ulong PlayerId;
		public uint RoomId;
		public uint PackableId { get { return 57; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			// PlayerId is a ulong and goes out before the uint RoomId. RefuseRoomInviteQ writes
			// the same two fields in the same order.
			NetWorkMsg.PackAuxiliary.Write(stream, PlayerId);
			NetWorkMsg.PackAuxiliary.Write(stream, RoomId);
		}
	}


	#endregion

	#region 9.4被动接收请求进入房间R

	/// <summary>
	/// Invite record reused in two places: as the single body of NoticeRoomInviteP and as each
	/// element of GetRoomInviteInfoP.InviteInfos. Its layout is PlayerId (ulong), RoomId, Head and
	/// Name.
	/// </summary>
	public class RoomInviteInfo:NetWorkMsg.IUnPackable
	{
		public ulong PlayerId;
		public uint RoomId;
		public uint Head;
		public string Name;
		public void UnPack(MemoryStream stream)
		{
			NetWorkMsg.UnPackAuxiliary.Read(stream, out PlayerId);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out RoomId);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Head);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Name);
		}
	}

	/// <summary>
	/// 9.4被动接收请求进入房间R
	/// </summary>
	public class NoticeRoomInviteP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 47;
		public RoomInviteInfo Info;
		public void UnPack(MemoryStream stream)
		{
			// UnPack creates a new RoomInviteInfo on every call. An Info object a caller kept from
			// an earlier message is left untouched rather than overwritten.
			Info = new RoomInviteInfo();
			Info.UnPack(stream);
		}
	}


	#endregion

	#region 9.5获取房间信息Q
	/// <summary>
	/// Room snapshot carried by GetRoomInfoP: thirteen fixed fields followed by a counted list of
	/// RoomChatInfo entries.
	/// </summary>
	public class RoomInfo:NetWorkMsg.IUnPackable
	{
		public uint RoomId;
		public uint Head;
		public uint Type;
		public ulong Owner;
		public string Name;
		public BitVector32 Tags;
		public string Describe;
		public uint MemberNum;
		public uint MemberLimit;
		public uint TotalActivity;
		public uint LifeTime;
		public uint JoinTime;
		public BitVector32 RewardRecord;
		public List<RoomChatInfo> Infos;
		public void UnPack(MemoryStream stream)
		{
			NetWorkMsg.UnPackAuxiliary.Read(stream, out RoomId);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Head);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Type);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Owner);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Name);
			// Tags here, and RewardRecord below, are read as BitVector32 through a dedicated
			// overload. What the individual bits mean is left to the code that consumes RoomInfo.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Tags);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Describe);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out MemberNum);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out MemberLimit);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out TotalActivity);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out LifeTime);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out JoinTime);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out RewardRecord);
			uint nums;
			// The count comes first and is used to presize the list. With nums 0, Infos is an
			// empty list, not null. With nums 3, three RoomChatInfo records are parsed back to
			// back, so each must consume exactly its own bytes.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out nums);
			Infos = new List<RoomChatInfo>((int)nums);
			// i is an int and nums is a uint, so C# promotes both to long for the comparison and
			// the loop bound stays correct.
			for(int i=0; i<nums; ++i)
			{
				RoomChatInfo info = new RoomChatInfo();
				info.UnPack(stream);
				Infos.Add(info);
			}
		}
	}



	/// <summary>
	/// 9.5获取房间信息Q
	/// </summary>
	public class GetRoomInfoQ:NetWorkMsg.IServerCallbackable
	{
		public uint RoomId;
		public uint PackableId { get { return 58; } }
		/// <summary>
		/// Id 58 goes out first, and the expected reply is GetRoomInfoP with Sid 48.
		/// </summary>
		public uint UnPackableId { get { return 48; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			NetWorkMsg.PackAuxiliary.Write(stream, RoomId);
		}
	}


	#endregion

	#region 9.6获取房间信息R

	/// <summary>
	/// 9.6获取房间信息R
	/// </summary>
	public class GetRoomInfoP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 48;
		public RoomInfo Info;
		public void UnPack(MemoryStream stream)
		{
			// A new RoomInfo is allocated for each reply, and all of its nested reads continue on
			// the same stream.
			Info = new RoomInfo();
			Info.UnPack(stream);
		}
	}


	#endregion

	#region 9.7请求同步房间最新聊天Q

	/// <summary>
	/// 9.7请求同步房间最新聊天Q
	/// </summary>
	public class ReqSyncRoomLastChatQ:NetWorkMsg.IIdPackable
	{
		public uint PackableId { get { return 59; } }
		public void Pack(MemoryStream stream)
		{
			// This message has no body: the id alone is the entire request.
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
		}
	}


	#endregion

	#region 9.8被动接收房间最近聊天R

	/// <summary>
	/// 9.8被动接收房间最近聊天R
	/// </summary>
	public class NoticeSyncRoomLastChatP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 49;
		public uint RoomId;
		public uint Head;
		public string Name;
		//content
		public string Content;
		//time
		public uint Time;
		public void UnPack(MemoryStream stream)
		{
			// The five fields are read flat, in the order RoomId, Head, Name, Content, Time,
			// rather than through RoomChatInfo.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out RoomId);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Head);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Name);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Content);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Time);
		}
	}


	#endregion

	#region 9.9发送房间聊天信息Q

	/// <summary>
	/// 9.9发送房间聊天信息Q
	/// </summary>
	public class SendRoomMsgQ:NetWorkMsg.IIdPackable
	{
		public uint RoomId;
		public string Content;
		public uint PackableId { get { return 60; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			NetWorkMsg.PackAuxiliary.Write(stream, RoomId);
			// Content is written after RoomId. Only the id comes before them.
			NetWorkMsg.PackAuxiliary.Write(stream, Content);
		}
	}


	#endregion

	#region 10.0被动接收房间聊天R

	/// <summary>
	/// 10.0被动接收房间聊天R
	/// </summary>
	public class NoticeRoomMsgP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 50;
		public uint RoomId;
		public RoomChatInfo Info;
		public void UnPack(MemoryStream stream)
		{
			// RoomId is read before delegating to RoomChatInfo, so the nested record's bytes start
			// right after it.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out RoomId);
			Info = new RoomChatInfo();
			Info.UnPack(stream);
		}
	}


	#endregion

	#region 11.0获取好友聊天信息Q
	/// <summary>
	/// Chat record used as each element of GetFriendChatInfoP.Infos and as the single body of
	/// NoticeChatInfoP. Its layout is PlayerId (ulong), Info string, then Time.
	/// </summary>
	public class FriendChatInfo:NetWorkMsg.IUnPackable
	{
		public ulong PlayerId;
		public string Info;
		public uint Time;
		public void UnPack(MemoryStream stream)
		{
			NetWorkMsg.UnPackAuxiliary.Read(stream, out PlayerId);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Info);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Time);
		}
	}


	/// <summary>
	/// 11.0获取好友聊天信息Q
	/// </summary>
	public class GetFriendChatInfoQ:NetWorkMsg.IServerCallbackable
	{
		public ulong PlayerId;
		public uint PackableId { get { return 61; } }
		/// <summary>
		/// Pairs id 61 with the reply GetFriendChatInfoP, whose Sid is 51.
		/// </summary>
		public uint UnPackableId { get { return 51; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			NetWorkMsg.PackAuxiliary.Write(stream, PlayerId);
		}
	}


	#endregion

	#region 11.1获取好友聊天信息R

	/// <summary>
	/// 11.1获取好友聊天信息R
	/// </summary>
	public class GetFriendChatInfoP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 51;
		public List<FriendChatInfo> Infos;
		public void UnPack(MemoryStream stream)
		{
			uint nums;
			// This uses the same counted-list pattern. A count of 2 reads two records, each made
			// of PlayerId, Info and Time.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out nums);
			Infos = new List<FriendChatInfo>((int)nums);
			for(int i=0; i<nums; ++i)
			{
				FriendChatInfo info = new FriendChatInfo();
				info.UnPack(stream);
				Infos.Add(info);
			}
		}
	}


	#endregion

	#region 11.2发送聊天信息Q

	/// <summary>
	/// 11.2发送聊天信息Q
	/// </summary>
	public class SendChatInfoQ:NetWorkMsg.IServerCallbackable
	{
		public ulong PlayerId;
		public string Info;
		public uint PackableId { get { return 62; } }
		/// <summary>
		/// Id 62 goes out first, and the reply SendChatInfoP has Sid 52.
		/// </summary>
		public uint UnPackableId { get { return 52; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			NetWorkMsg.PackAuxiliary.Write(stream, PlayerId);
			NetWorkMsg.PackAuxiliary.Write(stream, Info);
		}
	}


	#endregion

	#region 11.3发送聊天信息R

	/// <summary>
	/// 11.3发送聊天信息R
	/// </summary>
	public class SendChatInfoP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 52;
		public SendChatInfoResult Result;
		public void UnPack(MemoryStream stream)
		{
			uint act;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out act);
			Result = (SendChatInfoResult)act;

		}
	}


	#endregion

	#region 11.4被动接收聊天信息R

	/// <summary>
	/// 11.4被动接收聊天信息R
	/// </summary>
	public class NoticeChatInfoP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 53;
		public FriendChatInfo Info;
		public void UnPack(MemoryStream stream)
		{
			// The notice body is one FriendChatInfo, freshly allocated on each UnPack.
			Info = new FriendChatInfo();
			Info.UnPack(stream);
		}
	}


	#endregion

	#region 11.5离开聊天界面Q

	/// <summary>
	/// 11.5离开聊天界面Q
	/// </summary>
	public class ExitFriendChatQ:NetWorkMsg.IIdPackable
	{
		public uint PackableId { get { return 63; } }
		public void Pack(MemoryStream stream)
		{
			// No body follows the id.
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
		}
	}


	#endregion

	#region 11.6做出选择Q

	/// <summary>
	/// 11.6做出选择Q
	/// </summary>
	public class MakeChoseQ:NetWorkMsg.IServerCallbackable
	{
		public uint NpcId;
		public NpcChatChoseType Chose;
		public uint PackableId { get { return 64; } }
		/// <summary>
		/// Id 64 goes out first, and the reply MakeChoseP has Sid 54.
		/// </summary>
		public uint UnPackableId { get { return 54; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			NetWorkMsg.PackAuxiliary.Write(stream, NpcId);
			// Chose is sent as its uint code after NpcId.
			NetWorkMsg.PackAuxiliary.Write(stream, (uint)Chose);
		}
	}


	#endregion

	#region 11.7做出选择R

	/// <summary>
	/// 11.7做出选择R
	/// </summary>
	public class MakeChoseP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 54;
		public NpcChatChoseResult Result;
		public uint Next;
		public void UnPack(MemoryStream stream)
		{
			uint act;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out act);
			Result = (NpcChatChoseResult)act;
			// Next is read after the result code whatever that code is, because the sender's
			// layout always includes it.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Next);
		}
	}


	#endregion

	#region 11.8订阅好友聊天Q

	/// <summary>
	/// Choice record stored as an element of ChatNpcInfo.Choses, with the layout Time, QuestionId,
	/// choice code. NoticeSyncNpcLastChatP carries similar fields in a different order, so it is
	/// parsed separately.
	/// </summary>
	public class NpcChatChose:NetWorkMsg.IUnPackable
	{
		public uint Time;
		public uint QuestionId;
		public NpcChatChoseType Chose;
		public void UnPack(MemoryStream stream)
		{
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Time);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out QuestionId);
			uint act;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out act);
			Chose = (NpcChatChoseType)act;
		}
	}

	/// <summary>
	/// 11.8订阅好友聊天Q
	/// </summary>
	public class AddChatNpcQ:NetWorkMsg.IIdPackable
	{
		public uint NpcId;
		public uint PackableId { get { return 65; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			// NpcId is the only field after id 65, and no reply class is paired with this request.
			NetWorkMsg.PackAuxiliary.Write(stream, NpcId);
		}
	}


	#endregion

	#region 11.9好友聊天信息
	public class ChatNpcInfo:NetWorkMsg.IUnPackable
	{
		public uint NpcId;
		public uint Restring;
		public List<NpcChatChose> Choses;
		public void UnPack(MemoryStream stream)
		{
			NetWorkMsg.UnPackAuxiliary.Read(stream, out NpcId);
			// Restring sits between NpcId and the choice count, so it must be read before the
			// count.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Restring);
			uint nums;
			// ChatNpcInfo is itself an element of GetNpcChatInfoP.Infos, so the lists nest. The
			// outer count gives the number of npc records, and each npc record carries its own
			// inner count of NpcChatChose items.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out nums);
			Choses = new List<NpcChatChose>((int)nums);
			for(int i=0; i<nums; ++i)
			{
				NpcChatChose info = new NpcChatChose();
				info.UnPack(stream);
				Choses.Add(info);
			}
		}
	}


	#endregion

	#region 12.0好友朋友圈信息Q
	/// <summary>
	/// Record stored as each element of GetFriendCircleP.Infos, with the layout NpcId, Content,
	/// Time.
	/// </summary>
	public class FriendCircleInfo:NetWorkMsg.IUnPackable
	{
		public uint NpcId;
		public string Content;
		public uint Time;
		public void UnPack(MemoryStream stream)
		{
			NetWorkMsg.UnPackAuxiliary.Read(stream, out NpcId);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Content);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Time);
		}
	}



	/// <summary>
	/// 12.0好友朋友圈信息Q
	/// </summary>
	public class GetFriendCircleQ:NetWorkMsg.IServerCallbackable
	{
		public uint Version;
		public uint PackableId { get { return 66; } }
		public uint UnPackableId { get { return 55; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			// Version is the only body field after id 66.
			NetWorkMsg.PackAuxiliary.Write(stream, Version);
		}
	}


	#endregion

	#region 12.1好友朋友圈信息R

	/// <summary>
	/// 12.1好友朋友圈信息R
	/// </summary>
	public class GetFriendCircleP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 55;
		public uint Version;
		public List<FriendCircleInfo> Infos;
		public void UnPack(MemoryStream stream)
		{
			// The reply's Version comes before the list count, so it must be read first.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Version);
			uint nums;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out nums);
			Infos = new List<FriendCircleInfo>((int)nums);
			for(int i=0; i<nums; ++i)
			{
				FriendCircleInfo info = new FriendCircleInfo();
				info.UnPack(stream);
				Infos.Add(info);
			}
		}
	}


	#endregion

	#region 12.2被动通知朋友圈R

	/// <summary>
	/// 12.2被动通知朋友圈R
	/// </summary>
	public class NoticeNewTrendP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 56;
		/// <summary>
		/// The body is empty: receiving Sid 56 is the whole notice, and UnPack leaves the stream
		/// position where it was.
		/// </summary>
		public void UnPack(MemoryStream stream)
		{
		}
	}


	#endregion

	#region 12.3获取弹幕列表Q
	/// <summary>
	/// BarrageInfo packs and unpacks ShapeId then Barrage in the same order. Its Pack writes no id,
	/// because it travels nested inside other messages.
	/// </summary>
	public class BarrageInfo:NetWorkMsg.IPackable, NetWorkMsg.IUnPackable
	{
		public uint ShapeId;
		public string Barrage;
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, ShapeId);
			NetWorkMsg.PackAuxiliary.Write(stream, Barrage);
		}
		public void UnPack(MemoryStream stream)
		{
			NetWorkMsg.UnPackAuxiliary.Read(stream, out ShapeId);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Barrage);
		}
	}



	/// <summary>
	/// 12.3获取弹幕列表Q
	/// </summary>
	public class GetBarrageQ:NetWorkMsg.IServerCallbackable
	{
		public uint Version;
		public uint PackableId { get { return 67; } }
		public uint UnPackableId { get { return 57; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			NetWorkMsg.PackAuxiliary.Write(stream, Version);
		}
	}


	#endregion

	#region 12.4获取弹幕列表R

	/// <summary>
	/// 12.4获取弹幕列表R
	/// </summary>
	public class GetBarrageP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 57;
		public uint Version;
		public List<BarrageInfo> Barrages;
		public void UnPack(MemoryStream stream)
		{
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Version);
			uint nums;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out nums);
			// This follows the same pattern as GetFriendCircleP: Version, then a count, then that
			// many BarrageInfo records read through BarrageInfo.UnPack.
			Barrages = new List<BarrageInfo>((int)nums);
			for(int i=0; i<nums; ++i)
			{
				BarrageInfo info = new BarrageInfo();
				info.UnPack(stream);
				Barrages.Add(info);
			}
		}
	}


	#endregion

	#region 12.5消费弹幕Q

	/// <summary>
	/// 12.5消费弹幕Q
	/// </summary>
	public class ConsumeBarrageQ:NetWorkMsg.IIdPackable
	{
		public uint PackableId { get { return 68; } }
		public void Pack(MemoryStream stream)
		{
			// No body follows the id.
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
		}
	}


	#endregion

	#region 12.6发送弹幕Q

	/// <summary>
	/// 12.6发送弹幕Q
	/// </summary>
	public class LaunchBarrageQ:NetWorkMsg.IIdPackable
	{
		public uint PackableId { get { return 69; } }
		public BarrageInfo Info;
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			// The whole BarrageInfo is handed to the writer after id 69. BarrageInfo implements
			// IPackable, which is what lets it be nested here.
			NetWorkMsg.PackAuxiliary.Write(stream, Info);
		}
	}


	#endregion

	#region 12.7直播间应用信息Q

	/// <summary>
	/// 12.7直播间应用信息Q
	/// </summary>
	public class GetChatInfoQ:NetWorkMsg.IServerCallbackable
	{
		public uint PackableId { get { return 70; } }
		public uint UnPackableId { get { return 58; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
		}
	}


	#endregion

	#region 12.8直播间应用信息R

	/// <summary>
	/// 12.8直播间应用信息R
	/// </summary>
	public class GetChatInfoP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 58;
		public List<uint> Rooms;
		public uint BarrageCount;
		public void UnPack(MemoryStream stream)
		{
			// Rooms is read as a List<uint> through a single overload rather than the manual count
			// loops used elsewhere. BarrageCount follows immediately after it.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Rooms);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out BarrageCount);
		}
	}


	#endregion

	#region 12.9请求同步最近聊天Q

	/// <summary>
	/// 12.9请求同步最近聊天Q
	/// </summary>
	public class ReqSyncRecentChatQ:NetWorkMsg.IIdPackable
	{
		public uint PackableId { get { return 71; } }
		public void Pack(MemoryStream stream)
		{
			// No body follows the id.
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
		}
	}


	#endregion

	#region 13.0获取房间邀请信息Q

	/// <summary>
	/// 13.0获取房间邀请信息Q
	/// </summary>
	public class GetRoomInviteInfoQ:NetWorkMsg.IServerCallbackable
	{
		public uint PackableId { get { return 72; } }
		/// <summary>
		/// Id 72 goes out first, and the reply GetRoomInviteInfoP has Sid 59.
		/// </summary>
		public uint UnPackableId { get { return 59; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
		}
	}


	#endregion

	#region 13.1获取房间邀请信息R

	/// <summary>
	/// 13.1获取房间邀请信息R
	/// </summary>
	public class GetRoomInviteInfoP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 59;
		public List<RoomInviteInfo> InviteInfos;
		public void UnPack(MemoryStream stream)
		{
			uint nums;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out nums);
			// Each element has the same RoomInviteInfo layout as the single invite in
			// NoticeRoomInviteP.
			InviteInfos = new List<RoomInviteInfo>((int)nums);
			for(int i=0; i<nums; ++i)
			{
				RoomInviteInfo info = new RoomInviteInfo();
				info.UnPack(stream);
				InviteInfos.Add(info);
			}
		}
	}


	#endregion

	#region 13.2拒绝房间邀请Q

	/// <summary>
	/// 13.2拒绝房间邀请Q
	/// </summary>
	public class RefuseRoomInviteQ:NetWorkMsg.IIdPackable
	{
		public ulong PlayerId;
		public uint RoomId;
		public uint PackableId { get { return 73; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
			NetWorkMsg.PackAuxiliary.Write(stream, PlayerId);
			NetWorkMsg.PackAuxiliary.Write(stream, RoomId);
		}
	}


	#endregion

	#region 13.3获取npc-chat信息Q

	/// <summary>
	/// 13.3获取npc-chat信息Q
	/// </summary>
	public class GetNpcChatInfoQ:NetWorkMsg.IServerCallbackable
	{
		public uint PackableId { get { return 74; } }
		/// <summary>
		/// Id 74 goes out first, and the reply GetNpcChatInfoP has Sid 60.
		/// </summary>
		public uint UnPackableId { get { return 60; } }
		public void Pack(MemoryStream stream)
		{
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
		}
	}


	#endregion

	#region 13.4获取npc-chat信息R

	/// <summary>
	/// 13.4获取npc-chat信息R
	/// </summary>
	public class GetNpcChatInfoP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 60;
		public List<ChatNpcInfo> Infos;
		public void UnPack(MemoryStream stream)
		{
			uint nums;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out nums);
			// Each ChatNpcInfo read here in turn reads its own inner choice list before the next
			// npc record begins.
			Infos = new List<ChatNpcInfo>((int)nums);
			for(int i=0; i<nums; ++i)
			{
				ChatNpcInfo info = new ChatNpcInfo();
				info.UnPack(stream);
				Infos.Add(info);
			}
		}
	}


	#endregion

	#region 13.5请求同步最新好友聊天信息Q

	/// <summary>
	/// 13.5请求同步最新好友聊天信息Q
	/// </summary>
	public class ReqSyncNpcLastChatQ:NetWorkMsg.IIdPackable
	{
		public uint PackableId { get { return 75; } }
		public void Pack(MemoryStream stream)
		{
			// No body follows the id.
			NetWorkMsg.PackAuxiliary.Write(stream, this.PackableId);
		}
	}


	#endregion

	#region 13.6同步最新好友聊天信息R

	/// <summary>
	/// 13.6同步最新好友聊天信息R
	/// </summary>
	public class NoticeSyncNpcLastChatP:NetWorkMsg.IUnPackable
	{
		public const uint Sid = 61;
		public uint NpcId;
		public uint QuestionId;
		public NpcChatChoseType Chose;
		public uint Time;
		public void UnPack(MemoryStream stream)
		{
			// The order is NpcId, QuestionId, choice code, Time, unlike NpcChatChose, which puts
			// Time first.
			NetWorkMsg.UnPackAuxiliary.Read(stream, out NpcId);
			NetWorkMsg.UnPackAuxiliary.Read(stream, out QuestionId);
			uint act;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out act);
			Chose = (NpcChatChoseType)act;
			NetWorkMsg.UnPackAuxiliary.Read(stream, out Time);
		}
	}


	#endregion

}
