/*
 * Defines messages for fetching system notices and for receiving a new one. GetSystemNoticeQ sends
 * a version number and names UnPackableId 33, the Sid of GetSystemNoticeP, which returns a version
 * and a counted list of notices. NoticeNewNotieceP, Sid 34, carries a single SystemNoticeInfo.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NetWorkMsg;
  namespace NetMsg
  {
    //获取公告
    public class GetSystemNoticeQ: IServerCallbackable
    {
		  public UInt32 Version;	//版本
		
		  public UInt32 PackableId
		  {
		    get{ return 49;}
		  }
      
      public UInt32 UnPackableId
      {
        get{ return 33;}
      }
		
		  public void Pack(MemoryStream stream)
		  {
		    PackAuxiliary.Write(stream, PackableId);
		    PackAuxiliary.Write(stream, Version);
		  }
    }
	
    public class GetSystemNoticeP: IUnPackable
    {
      public const uint Sid = 33;
      public UInt32 Version;		  //版本
      public List<SystemNoticeInfo> Infos; //公告信息
      
      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out Version);

         // Version is read before the count; then that many SystemNoticeInfo records follow, and a
         // count of 0 gives an empty list.
         uint len = 0;
         UnPackAuxiliary.Read(stream, out len);
         Infos = new List<SystemNoticeInfo>((int)len);
         for(int i = 0 ; i < len ; ++i)
         {
            var act = new SystemNoticeInfo();
            act.UnPack(stream);
            Infos.Add(act);
         }
      }
    }

    public class SystemNoticeInfo: IUnPackable
    {
      public string Notice; //公告内容
      public UInt32 StartTime; //开始时间
      public UInt32 EndTime; //结束时间

      public void UnPack(MemoryStream stream)
      {   
         // Notice text comes first, then the start and end times, each read as a UInt32.
         UnPackAuxiliary.Read(stream, out Notice);
         UnPackAuxiliary.Read(stream, out StartTime);
         UnPackAuxiliary.Read(stream, out EndTime);
      }
    }  

    //最新公告
    public class NoticeNewNotieceP: IUnPackable
    {
      public const uint Sid = 34;
      public SystemNoticeInfo Info; //公告信息

      public void UnPack(MemoryStream stream)
      {   
         // Uses the same SystemNoticeInfo layout as a list entry, read once with no count.
         Info = new SystemNoticeInfo();
         Info.UnPack(stream);
      }
    }
  }
