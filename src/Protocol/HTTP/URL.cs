/*
 * Builds the HTTP endpoint strings for version checks, asset downloads, account creation and login
 * by formatting values into fixed path segments. It also uploads a log file for the current
 * player.
 */
namespace Protocol.HTTP
{
    public static class URL
    {
        public static string VersionCheck(string url, int version)
        {
            return string.Format("{0}/check/{1}", url, version);
        }

        public static string Download(string url, int version, string mod, string fileName)
        {
            return string.Format("{0}/asset/{1}/{2}/{3}", url, version, mod, fileName);
        }

        public static string CreateAccount(string url, string uuid, string pw)
        {
            // The uuid and pw values are placed into the path without URL encoding.
            return string.Format("{0}/talverex/create/uuid/{1}/pw/{2}", url, uuid, pw);
        }

        public static string LoginAccount(string url, string uuid, long time, string sign)
        {
            return string.Format("{0}/talverex/login/uuid/{1}/time/{2}/sign/{3}", url, uuid, time, sign);
        }

        public static void UploadLogger(string url, string fileName)
        {
            System.Net.WebClient client = new System.Net.WebClient();
            // Player.Instance must be set, because its PlayerId becomes the playerId query
            // parameter.
            client.QueryString = new System.Collections.Specialized.NameValueCollection
            {
                {"playerId", Logics.Players.Player.Instance.PlayerId.ToString()}
            };
            // UploadFile blocks until the file has been posted to url/uploadLogger.
            client.UploadFile(string.Format("{0}/uploadLogger", url), fileName);
        }
    }
}
