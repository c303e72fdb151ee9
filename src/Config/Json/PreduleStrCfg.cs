/*
 * Fixed texts for update failure, download failure and loading progress, with {0}/{1} taking the
 * progress counts.
 */
namespace Config.Json
{
    public class PreduleStrCfg
    {
        public const string VersionToServer = "更新失败";
        public const string DownLoadToServer = "资源下载请求失败";
        public const string DownLoadInfotext = "正在下载:{0}/{1}";

        public const string LoadResInfoText = "正在加载资源:{0}/{1}";
    }
}
