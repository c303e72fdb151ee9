/*
 * Builds file paths under Application.persistentDataPath/asset/<mod> for mod assets. It also
 * declares serializable data shapes: an update manifest of versioned mods and their files with
 * sizes, and the results of account registration and login. A login result carries a token and a
 * list of servers with id, address and port.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

namespace Config.Json
{
    public static class Helper
    {
        /// <summary>
        /// Unlike the other helpers, this path ends with a slash.
        /// </summary>
        public static string GetAsset(string asset)
        {
            return string.Format("{0}/asset/{1}/", Application.persistentDataPath, asset);
        }


        public static string GetPluginRoot()
        {
            return Application.persistentDataPath;
        }

        /// <summary>
        /// CreateDirectory also makes any missing parent folders, such as asset.
        /// </summary>
        public static void CheckAssetModPath(string mod)
        {
            string path = string.Format("{0}/asset/{1}", Application.persistentDataPath, mod);
            if (!Directory.Exists(path))
                Directory.CreateDirectory(path);
        }

        /// <summary>
        /// Example: mod "ui" and asset "main" give &lt;persistentDataPath&gt;/asset/ui/ui_main.
        /// </summary>
        public static string GetAssetBundle(string mod, string asset)
        {
            return string.Format("{0}/asset/{1}/{2}_{3}", Application.persistentDataPath, mod, mod, asset);
        }

        /// <summary>
        /// Example: "Idle" becomes "IdleCfg".
        /// </summary>
        public static string GetFrameAnimationCfgName(string animation)
        {
            return string.Format("{0}Cfg", animation);
        }

        public static string GetModAsset(string mod, string asset)
        {
            return string.Format("{0}/asset/{1}/{2}", Application.persistentDataPath, mod, asset);
        }


        /// <summary>
        /// Same layout as the two-argument form, but under a caller-given root instead of
        /// persistentDataPath.
        /// </summary>
        public static string GetModAsset(string root, string mod, string asset)
        {
            return string.Format("{0}/asset/{1}/{2}", root, mod, asset);
        }
    }


    [Serializable]
    public class UpdateFile
    {
        //文件相对路径
        public string Name;
        //文件大小
        public int Size;
    }

    [Serializable]
    public class UpdateMod
    {
        public string Name;

        public UpdateFile[] Files;
    }

    [Serializable]
    public class UpdateInfo
    {
        public int Version;

        public UpdateMod[] Mods;
    }


    //网络账户,用于注册账户，登陆账户

    [Serializable]
    public class RegisterAccountResult     //注册账户结果
    {
        public RegisterResult Result;
    }

    [Serializable]
    public class ServerInfo
    {
        public int Id;
        public string Ip;
        public ushort Port;
    }

    [Serializable]
    public class LoginAccountResult        //登陆账户结果
    {
        public LoginResult Result;
        public int Time;
        public string Token;
        public ServerInfo[] ServerList;
    }
}
