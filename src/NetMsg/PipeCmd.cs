/*
 * Defines the request and reply messages for the card library, deck groups, recruiting,
 * matchmaking and in-fight actions. Each request's Pack writes its PackableId first and then its
 * fields in declaration order through PackAuxiliary. Each reply's UnPack reads its fields back in
 * a fixed order through UnPackAuxiliary and reads no id. Requests that implement
 * IServerCallbackable also give an UnPackableId equal to the Sid of their reply class here, for
 * example 76 paired with GetCardInfoP's 62. IIdPackable requests declare no reply id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NetWorkMsg;
  namespace NetMsg
  {
    //查看卡牌库详情
    public class GetCardInfoQ: IServerCallbackable
    {
		  public UInt32 PackableId
		  {
		    get{ return 76;}
		  }
      
      /// <summary>
      /// Must equal GetCardInfoP.Sid; changing one without the other pairs this request with the
      /// wrong reply class.
      /// </summary>
      public UInt32 UnPackableId
      {
        get{ return 62;}
      }
		
		  /// <summary>
		  /// Only the id is written, so the request body is empty and the server receives just the
		  /// number 76.
		  /// </summary>
		  public void Pack(MemoryStream stream)
		  {
		    PackAuxiliary.Write(stream, PackableId);
		  }
    }
	
    public class GetCardInfoP: IUnPackable
    {
      public const uint Sid = 62;   
      public List<uint> Illustrated;
      public List<uint> Deck;
      public UInt32 GroupNum;
      public TutorialProgress Progress;

      /// <summary>
      /// Reads the two lists, then GroupNum, then the progress value, so the sender must write them
      /// in exactly this order; reading one field out of place shifts every field after it.
      /// </summary>
      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out Illustrated);
         UnPackAuxiliary.Read(stream, out Deck);
         UnPackAuxiliary.Read(stream, out GroupNum);
         // The progress arrives as a UInt32 and is cast straight to TutorialProgress, so a number
         // that is not one of its members still lands in Progress as an unnamed enum value.
         UInt32 tem = 0;UnPackAuxiliary.Read(stream, out tem); Progress = (TutorialProgress)tem;;
      }
    }

    //查看组合详情
    public class GetBrandGroupQ: IServerCallbackable
    {
		  public UInt32 Index; //组合id
		
		  public UInt32 PackableId
		  {
		    get{ return 77;}
		  }
      
      public UInt32 UnPackableId
      {
        get{ return 63;}
      }
		
		  /// <summary>
		  /// Writes id 77 and then the group Index; GetBrandGroupP holds only the card list and no
		  /// index, so the caller has to remember which group it asked for.
		  /// </summary>
		  public void Pack(MemoryStream stream)
		  {
		    PackAuxiliary.Write(stream, PackableId);
		    PackAuxiliary.Write(stream, Index);
		  }
    }
	
    public class GetBrandGroupP: IUnPackable
    {
      public const uint Sid = 63;   
      public List<uint> CardIds; //卡牌ID列表
      
      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out CardIds);
      }
    }

    //设置组合
    public class SetBrandGroupQ: IIdPackable
    {
      public UInt32 Index;     //组合id
      public List<uint> CardIds;  //卡牌Id列表
		
		  public UInt32 PackableId
		  {
		    get{ return 78;}
		  }
      
		  /// <summary>
		  /// Index goes before CardIds; the list is written by PackAuxiliary's list overload, which
		  /// decides its count-and-items layout.
		  /// </summary>
		  public void Pack(MemoryStream stream)
		  {
		    PackAuxiliary.Write(stream, PackableId);
		    PackAuxiliary.Write(stream, Index);
		    PackAuxiliary.Write(stream, CardIds);
		  }
    }    

    //增加卡牌进度
    public class UpgradeCardProgressQ: IServerCallbackable
    {
      public UInt32 Pick;  //卡牌Id
		  public UInt32 PackableId
		  {
		    get{ return 79;}
		  }

		  public UInt32 UnPackableId
		  {
		    get{ return 64;}
		  }
		
		  /// <summary>
		  /// Writes id 79 and then the chosen card id; the reply lists every card whose progress
		  /// changed, which can be more than the one picked.
		  /// </summary>
		  public void Pack(MemoryStream stream)
		  {
		    PackAuxiliary.Write(stream, PackableId);
		    PackAuxiliary.Write(stream, Pick);   
		  }
    }

    public class UpgradeCardProgressP: IUnPackable
    {
      public const uint Sid = 64;   
      public List<uint> CardIds; //有进度更新的卡牌
      
      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out CardIds);
      }
    }    

    //匹配
    public class SignMatchQ: IIdPackable
    {
      public UInt32 Index;     //组合id
      public UInt32 PackableId
      {
        get{ return 80;}
      }
      /// <summary>
      /// Writes id 80 followed by the group Index, so matching is requested for one specific deck
      /// group.
      /// </summary>
      public void Pack(MemoryStream stream)
      {
        PackAuxiliary.Write(stream, PackableId);
        PackAuxiliary.Write(stream, Index);
      }
    } 

    //取消匹配
    public class CancelMatchSignQ: IIdPackable
    {
      public UInt32 PackableId
      {
        get{ return 81;}
      }
      /// <summary>
      /// The body is only id 81; unlike SignMatchQ, the cancel carries no group index.
      /// </summary>
      public void Pack(MemoryStream stream)
      {
        PackAuxiliary.Write(stream, PackableId);
      }
    }     

    //招募选卡
    public class PickUpQ: IServerCallbackable
    {
      public List<uint> Picks;  //选择卡牌Ids
      public List<uint> Deck;   //现有替换卡牌Ids
      public UInt32 PackableId
      {
        get{ return 82;}
      }
      public UInt32 UnPackableId
      {
        get{ return 65;}
      }
      /// <summary>
      /// Picks is written before Deck; swapping the two writes would swap how the receiver reads
      /// the lists.
      /// </summary>
      public void Pack(MemoryStream stream)
      {
        PackAuxiliary.Write(stream, PackableId);
        PackAuxiliary.Write(stream, Picks);
        PackAuxiliary.Write(stream, Deck);
      }
    }

    public class PickUpP: IUnPackable
    {
      public const uint Sid = 65;
      public PickUpResult Result; //结果
      
      public void UnPack(MemoryStream stream)
      {   
         // Same UInt32-then-cast pattern as GetCardInfoP: any number is accepted into Result, even
         // one that is not a PickUpResult member.
         UInt32 tem = 0;UnPackAuxiliary.Read(stream, out tem); Result = (PickUpResult)tem;;
      }
    }   

    //回合结束
    public class EndFightTurnQ: IIdPackable
    {
      public UInt32 PackableId
      {
        get{ return 83;}
      }
      /// <summary>
      /// Id-only request like SurrenderQ and ClientOpEndQ: the body is just the id, here 83.
      /// </summary>
      public void Pack(MemoryStream stream)
      {
        PackAuxiliary.Write(stream, PackableId);
      }
    }
    
    //放置卡牌
    public class PutOnQ: IServerCallbackable
    {
      public UInt32 Pos; //站位
      public uint CardId;  //卡牌Id
      public UInt32 PackableId
      {
        get{ return 84;}
      }
      public UInt32 UnPackableId
      {
        get{ return 66;}
      }
      /// <summary>
      /// Pos is written before CardId; PutOnP answers with a single result code and no position or
      /// card.
      /// </summary>
      public void Pack(MemoryStream stream)
      {
        PackAuxiliary.Write(stream, PackableId);
        PackAuxiliary.Write(stream, Pos);
        PackAuxiliary.Write(stream, CardId);
      }
    }  

    public class PutOnP: IUnPackable
    {
      public const uint Sid = 66;
      public PutOnResult Result;  //PutOn结果
      
      public void UnPack(MemoryStream stream)
      {   
         // Reads one UInt32 and casts it to PutOnResult, with no check that it names a defined
         // member.
         UInt32 tem = 0;UnPackAuxiliary.Read(stream, out tem); Result = (PutOnResult)tem;;
      }
    }  

    //投降
    public class SurrenderQ: IIdPackable
    {
      public UInt32 PackableId
      {
        get{ return 85;}
      }
      public void Pack(MemoryStream stream)
      {
        PackAuxiliary.Write(stream, PackableId);
      }
    }   
    
    //发送表情
    public class SendEmojiQ: IIdPackable
    {
      public UInt32 Index; //表情序号
      public UInt32 PackableId
      {
        get{ return 86;}
      }
      public void Pack(MemoryStream stream)
      {
        PackAuxiliary.Write(stream, PackableId);
        PackAuxiliary.Write(stream, Index);
      }
    }   

    //收到表情
    public class RecvEmojiP: IUnPackable
    {
      /// <summary>
      /// No request in this file names 67 as its UnPackableId; SendEmojiQ is an IIdPackable and
      /// declares no reply id.
      /// </summary>
      public const uint Sid = 67;
      public UInt32 Index; //表情序号

      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out Index);
      }
    }   

    //使用技能
    public class UseSkillQ: IIdPackable
    {
      public UInt32 Pos; //使用者站位
      public UseSKillTime UseTime;  //使用时机
      public List<uint> Args;  //参数
      public UInt32 PackableId
      {
        get{ return 87;}
      }
      public void Pack(MemoryStream stream)
      {
        PackAuxiliary.Write(stream, PackableId);
        PackAuxiliary.Write(stream, Pos);
        // UseTime is widened to UInt32 before writing, the same width the reply classes in this
        // namespace read enums with before casting.
        PackAuxiliary.Write(stream, (UInt32)UseTime);
        // Args is written last, so its length can vary without moving Pos or UseTime.
        PackAuxiliary.Write(stream, Args);
      }
    }    

    //我的操作结束
    public class ClientOpEndQ: IIdPackable
    {
      public UInt32 PackableId
      {
        get{ return 88;}
      }
      public void Pack(MemoryStream stream)
      {
        PackAuxiliary.Write(stream, PackableId);
      }
    }
  }
