/*
 * Defines messages for installing and removing apps, rating them, and fetching an app's store page
 * with its user ratings. Requests write their PackableId and then their fields; reply classes read
 * their fields in a fixed order. GetStoreAppInfoQ names UnPackableId 5, the Sid of
 * GetStoreAppInfoP, whose AppStoreInfo in turn unpacks a counted list of EvaluateInfo records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NetWorkMsg;
  namespace NetMsg
  {
    //安装应用
    public class InstallP: IUnPackable
    {
      public const uint Sid = 4;   
      public UInt32 AppId;        //应用模型id
      public UInt32 CfgId;        //应用id
      public List<UInt64> Params; //初始化的参数
      public InstallResult Result;//安装结果

      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out AppId);
         UnPackAuxiliary.Read(stream, out CfgId);
         UnPackAuxiliary.Read(stream, out Params);
         // Result is read last, after Params, and is cast from a UInt32 with no check against
         // InstallResult's members.
         UInt32 tem = 0;UnPackAuxiliary.Read(stream, out tem); Result = (InstallResult)tem;;
      }
    }
 
    //removeApp
    public class RemoveAppQ: IIdPackable
    {
      public UInt32 AppId;   //应用id
      public UInt32 PackableId
      {
        // The number 5 is also GetStoreAppInfoP's Sid, so a PackableId and a Sid are kept apart by
        // the direction of the message, not by their value.
        get{ return 5;}
      }
      public void Pack(MemoryStream stream)
      {
        PackAuxiliary.Write(stream, PackableId);
        PackAuxiliary.Write(stream, AppId);
      }
    }

    //评价
    public class EvaluateQ: IIdPackable
    {
      public UInt32 CfgId;    //应用id
      public uint Star;       //评价星级
      public string Describe; //评价描述

      public UInt32 PackableId
      {
        get{ return 6;}
      }
      public void Pack(MemoryStream stream)
      {
        PackAuxiliary.Write(stream, PackableId);
        PackAuxiliary.Write(stream, CfgId);
        PackAuxiliary.Write(stream, Star);
        // Describe is written through PackAuxiliary's string overload, which decides how it is
        // encoded.
        PackAuxiliary.Write(stream, Describe);
      }
    }

    //评价详情
    public class EvaluateInfo: IUnPackable
    {
      public ulong PlayerId;  //玩家Id
      public string Name;     //玩家名字
      public uint HeadIndex;  //玩家头像
      public uint Star;       //星级
      public string Describe; //评价描述
      public uint Time;       //时间

      /// <summary>
      /// Each record is read in place by AppStoreInfo's loop, so its six fields must come in
      /// exactly this order or every later record shifts.
      /// </summary>
      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out PlayerId);
         UnPackAuxiliary.Read(stream, out Name);
         UnPackAuxiliary.Read(stream, out HeadIndex);
         UnPackAuxiliary.Read(stream, out Star);
         UnPackAuxiliary.Read(stream, out Describe);
         UnPackAuxiliary.Read(stream, out Time);
      }
    }

    //店内应用的信息
    public class AppStoreInfo: IUnPackable
    {
      public UInt32 CfgId;                  //应用id
      public uint Number;                   //评价人数
      public uint Star;                     //星级
      public List<EvaluateInfo> Evaluates;  //用户评价

      public void UnPack(MemoryStream stream)
      {   
         UnPackAuxiliary.Read(stream, out CfgId);
         UnPackAuxiliary.Read(stream, out Number);
         UnPackAuxiliary.Read(stream, out Star);

         // Evaluates is length-prefixed: a uint count, then that many EvaluateInfo records; Number
         // is read on its own, and nothing here checks it against this count.
         uint len = 0;
         UnPackAuxiliary.Read(stream, out len);
         Evaluates = new List<EvaluateInfo>((int)len);
         for(int i = 0 ; i < len ; ++i)
         {
            var eval = new EvaluateInfo();
            eval.UnPack(stream);
            Evaluates.Add(eval);
         }
      }
    }

	//查看应用信息
    public class GetStoreAppInfoQ: IServerCallbackable
    {
		  public UInt32 CfgId;	//id
		
		  public UInt32 PackableId
		  {
		    get{ return 7;}
		  }
      
      public UInt32 UnPackableId
      {
        get{ return 5;}
      }
		
		  public void Pack(MemoryStream stream)
		  {
		    PackAuxiliary.Write(stream, PackableId);
		    PackAuxiliary.Write(stream, CfgId);
		  }
    }
	
    public class GetStoreAppInfoP: IUnPackable
    {
      public const uint Sid = 5;   
      public AppStoreInfo Info;

      public void UnPack(MemoryStream stream)
      {   
         // Info is created and filled from the remaining stream; the reply body is exactly one
         // AppStoreInfo.
         Info = new AppStoreInfo();
         Info.UnPack(stream);
      }
    }
  
  
  }
