/*
 * Binary message types for installed app tasks. The incoming SelfEvaluateInfo, AppInfo and
 * AppSetInfo read their fields from a MemoryStream through UnPackAuxiliary, and the outgoing
 * InstallQ writes its id and fields through PackAuxiliary. Each UnPack reads in a fixed order that
 * must match the byte layout the sender writes. AppSetInfo drives AppInfo, which drives
 * SelfEvaluateInfo, all reading one after another from the same stream.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NetWorkMsg;

namespace NetMsg
{
    /// <summary>
    /// 安装应用的自评信息
    /// </summary>
    public class SelfEvaluateInfo : IUnPackable
    {
        /// <summary>
        /// 星级
        /// </summary>
        public uint Star;
        /// <summary>
        /// 描述
        /// </summary>
        public string Describe;
        /// <summary>
        /// 时间戳
        /// </summary>
        public uint Time;

        /// <summary>
        /// Reads star, description and timestamp in this order; reordering these calls would
        /// misread every field that follows.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out Star);
            UnPackAuxiliary.Read(stream, out Describe);
            UnPackAuxiliary.Read(stream, out Time);
        }
    }

    /// <summary>
    /// 安装的应用任务
    /// </summary>
    public class AppInfo : IUnPackable
    {
        /// <summary>
        /// 安装的应用的ID
        /// </summary>
        public uint AppId;
        /// <summary>
        /// 安装的配置ID
        /// </summary>
        public uint CfgId;
        /// <summary>
        /// 应用的参数
        /// </summary>
        public List<ulong> Params;
        /// <summary>
        /// 应用的等级
        /// </summary>
        public uint Level;
        /// <summary>
        /// 安装的应用的自评信息，执行完毕后由客户端上传评价信息，评价信息每个应用任务只记录一次
        /// </summary>
        public SelfEvaluateInfo Evaluate;

        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out AppId);
            UnPackAuxiliary.Read(stream, out CfgId);
            UnPackAuxiliary.Read(stream, out Params);
            UnPackAuxiliary.Read(stream, out Level);
            // The evaluation record is always read right after Level, with no presence flag, so
            // the sender must always write one.
            Evaluate = new SelfEvaluateInfo();
            Evaluate.UnPack(stream);
        }
    }

    /// <summary>
    /// 安装的应用任务的集合
    /// </summary>
    public class AppSetInfo : IUnPackable
    {
        /// <summary>
        /// 系统等级
        /// </summary>
        public uint SystemLevel;
        /// <summary>
        /// 安装的应用任务
        /// </summary>
        public List<AppInfo> Apps;

        /// <summary>
        /// Layout is the system level, then a uint element count, then that many AppInfo records
        /// back to back.
        /// </summary>
        public void UnPack(MemoryStream stream)
        {
            UnPackAuxiliary.Read(stream, out SystemLevel);
            uint count;
            UnPackAuxiliary.Read(stream, out count);
            // The initial capacity is capped by the unread byte count, so a large count does not
            // reserve a large list up front. For example, count 1,000,000 with 40 bytes left
            // reserves 40 slots. The loop still runs count times.
            long remaining = Math.Max(0L, stream.Length - stream.Position);
            Apps = new List<AppInfo>((int)Math.Min(count, remaining));
            for (uint i = 0; i < count; ++i)
            {
                var app = new AppInfo();
                app.UnPack(stream);
                Apps.Add(app);
            }
        }
    }

    /* 请求 */

    /// <summary>
    /// 安装应用Q
    /// </summary>
    public class InstallQ : IServerCallbackable, IIdPackable, IPackable
    {
        public uint PackableId { get { return 4; } }
        public uint UnPackableId { get { return 4; } }

        public uint CfgId;
        public List<ulong> Params;

        /// <summary>
        /// Writes the id first so the receiver can tell the message kind, then CfgId and Params in
        /// the order the receiver reads them.
        /// </summary>
        public void Pack(MemoryStream stream)
        {
            PackAuxiliary.Write(stream, PackableId);
            PackAuxiliary.Write(stream, CfgId);
            PackAuxiliary.Write(stream, Params);
        }
    }
}
