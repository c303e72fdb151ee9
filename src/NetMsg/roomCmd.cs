/*
 * Defines the room search and join requests, plus the records used to read room search results and
 * room chat entries. SearchRoomQ sends type, headcount and page after its id and names reply id
 * 35, which is SearchRoomP's Sid. SearchRoomP reads a counted list of RoomSearchInfo entries.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NetWorkMsg;
  namespace NetMsg
  {

    public class RoomChatInfo: IUnPackable
    {
		  public UInt64 PlayerId;	//id
		  public uint Head;	//头像
		  public string Name;	//名字
		  public string Content;	//内容
		  public uint Time;	//时间
		
      public void UnPack(MemoryStream stream)
      {   
       
         // Five fields read in order: id, head, name, content and time; the two strings use the
         // string overload.
         UnPackAuxiliary.Read(stream, out PlayerId);
       UnPackAuxiliary.Read(stream, out Head);
       UnPackAuxiliary.Read(stream, out Name);
       UnPackAuxiliary.Read(stream, out Content);
       UnPackAuxiliary.Read(stream, out Time);
       
         
      }
    }

    public class RoomSearchInfo: IUnPackable
    {
		  public UInt32 RoomId;	//房间号
		  public uint Head;	//房主头像
		  public uint Type;	//类型
		  public string Name;	//名字
		  public System.Collections.Specialized.BitVector32 Tags;	//标签
		  public string Describe;	//描述
		  public uint Has;	//当前人数
		  public uint Limit;	//最大人数
		
      public void UnPack(MemoryStream stream)
      {   
       
         UnPackAuxiliary.Read(stream, out RoomId);
       UnPackAuxiliary.Read(stream, out Head);
       UnPackAuxiliary.Read(stream, out Type);
       UnPackAuxiliary.Read(stream, out Name);
       // Tags is read through a BitVector32 overload of UnPackAuxiliary, so each tag is one bit of
       // a single 32-bit value rather than a list.
       UnPackAuxiliary.Read(stream, out Tags);
       UnPackAuxiliary.Read(stream, out Describe);
       UnPackAuxiliary.Read(stream, out Has);
       UnPackAuxiliary.Read(stream, out Limit);
       
         
      }
    }
    public class SearchRoomQ: IServerCallbackable
    {
		  public uint Type;	//类型
		  public uint Number;	//人数
		  public uint Page;	//第几页
		
		  public UInt32 PackableId
		  {
		    get{ return 50;}
		  }
      
      public UInt32 UnPackableId
      {
        get{ return 35;}
      }
		
		  public void Pack(MemoryStream stream)
		  {
		    // Type, Number and Page follow the id in that order; asking for a later page changes
		    // only Page.
		    PackAuxiliary.Write(stream, PackableId);
		    PackAuxiliary.Write(stream, Type);
		    PackAuxiliary.Write(stream, Number);
		    PackAuxiliary.Write(stream, Page);
		  }
    }
	
    public class SearchRoomP: IUnPackable
    {
      public const uint Sid = 35;
		  public List<RoomSearchInfo> Rooms;
                                 
      public void UnPack(MemoryStream stream)
      {   

        
        // A uint count comes first, then that many RoomSearchInfo records; a count of 0 leaves
        // Rooms empty.
        uint len = 0;
        UnPackAuxiliary.Read(stream, out len);
        Rooms = new List<RoomSearchInfo>((int)len);
        for(int i = 0 ; i < len ; ++i)
        {
          var act = new RoomSearchInfo();
          act.UnPack(stream);
          Rooms.Add(act);
        }
      }
    }

    //加入房间
    public class JoinRoomQ: IServerCallbackable
    {
		  public UInt32 RoomId;	//房间号

		  public UInt32 PackableId
		  {
		    get{ return 51;}
		  }
      
      public UInt32 UnPackableId
      {
        get{ return 36;}
      }
		
		  public void Pack(MemoryStream stream)
		  {
		    // The body is just the room number after id 51.
		    PackAuxiliary.Write(stream, PackableId);
		    PackAuxiliary.Write(stream, RoomId);
		  }
    }
  
  }
