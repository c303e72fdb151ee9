/*
 * Handles account-and-password login. Enabling the panel fills both fields from the "lastLoginId"
 * entry when one exists. Disabling it, or showing any message, clears both fields. Login checks
 * input lengths and sends a GET with the account, a timestamp and a SHA-1 hash of account,
 * timestamp and password. On success it saves or deletes the remembered credentials according to
 * the toggle and hands the token and server list to AccountLogin.
 */
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using Auxiliary.Attribute;
using Auxiliary.Algorithm;
using Config.Json;
using DataBases;
using DataBases.Defines;
using Logics.Auxiliary.TimeUtils;
using Newtonsoft.Json;
using Protocol.HTTP;
using UI.Common;
using UI.Widgets.Radio;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace UI.Login
{
    public class LoginTalveRex : MutexShowItem, ILoginModule
    {
        [SerializeField]
        [FieldName("账号")]
        private InputField _name;

        [SerializeField]
        [FieldName("密码")]
        private InputField _password;

        [SerializeField]
        [FieldName("登录")]
        private Button _loginButton;

        [SerializeField]
        [FieldName("记住密码")]
        private Toggle _rememberToggle;

        [SerializeField]
        [FieldName("注册")]
        private Button _registerButton;

        protected override void Awake()
        {
            base.Awake();
            _loginButton.onClick.AddListener(OnLoginClick);
            _registerButton.onClick.AddListener(() => { AccountLogin.Instance.ShowRegisterPanel(); });
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            var table = DataBase.GetKeyValueTable("lastLoginId");
            // The toggle is switched on only when saved credentials exist; otherwise it is left as
            // it was.
            if (table == null) return;
            
            var loginInfo = JsonConvert.DeserializeObject<LastLoginInfo>(table.Value);
            _name.text = loginInfo.Account;
            _password.text = loginInfo.PassWord;
            _rememberToggle.isOn = true;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Clear();
        }

        private void OnLoginClick()
        {
            var account = _name.text;
            var password = _password.text;
            // The check shows its own message, so an invalid input simply stops here.
            if (CheckAccountInputInvalid(account, password)) return;
            StartCoroutine(LoginAccount(account, password));
        }

        /// <summary>
        /// Returns true when invalid. Bounds are inclusive: with NameLenMin 4 and NameLenMax 12,
        /// lengths 4 and 12 pass while 3 and 13 fail. The name is checked first, so at most one
        /// message shows.
        /// </summary>
        public bool CheckAccountInputInvalid(string account, string password)
        {
            var nameLen = account.Length;
            var passwordLen = password.Length;
            var config = AccountLogin.Instance.LoginCfg.Cont;
            if (nameLen < config.NameLenMin || nameLen > config.NameLenMax)
            {
                ShowMessage(string.Format(config.NameLenFailed, config.NameLenMin, config.NameLenMax));
                return true;
            }

            if (passwordLen < config.PWLenMin || passwordLen > config.PWLenMax)
            {
                ShowMessage(string.Format(config.PassWordLenFailed, config.PWLenMin, config.PWLenMax));
                return true;
            }

            return false;
        }

        public IEnumerator LoginAccount(string account, string password)
        {
            AccountLogin login = AccountLogin.Instance;

            var ts = TimerWheel.GetTimeStamp();
            // The digest input is account, timestamp and password joined in that order, so "abc",
            // 100 and "pw" hash "abc100pw".
            var hash = HashCode(account + ts + password);
            var url = URL.LoginAccount(login.LoginCfg.Cont.AccountUrl, account, ts, hash);

            using (var www = UnityWebRequest.Get(url))
            {
                yield return www.SendWebRequest();

                // Network or HTTP errors log and show LoginFailed and end the coroutine without
                // parsing a body.
                if (www.isNetworkError || www.isHttpError)
                {
                    Logics.Logic.Instance.Logger.LogError(login.LoginCfg.Cont.LoginFailed, this);
                    ShowMessage(login.LoginCfg.Cont.LoginFailed);
                    yield break;
                }

                var result = JsonUtility.FromJson<LoginAccountResult>(www.downloadHandler.text);

                switch (result.Result)
                {
                    case LoginResult.Success:
                        // Credentials are stored as JSON under "lastLoginId" when remember is on;
                        // otherwise any earlier entry is removed.
                        if (_rememberToggle.isOn)
                        {
                            DataBase.UpdateKeyValueTable("lastLoginId", JsonConvert.SerializeObject(new LastLoginInfo
                            {
                                Account = account,
                                PassWord = password
                            }));
                        }
                        else
                        {
                            DataBase.DeleteKeyValueTable("lastLoginId");
                        }
                        login.RefreshServerList(new LoginRequireInfo
                        {
                            //账号
                            Account = account,
                            Time = result.Time,
                            Token = result.Token
                        }, result.ServerList);
                        break;
                    case LoginResult.AccountNotExists:
                        ShowMessage(login.LoginCfg.Cont.AccountNotExists);
                        break;
                    case LoginResult.PasswordError:
                        ShowMessage(login.LoginCfg.Cont.PasswordError);
                        break;
                    case LoginResult.InvalidTime:
                        ShowMessage(login.LoginCfg.Cont.InvalidTime);
                        break;
                    // Any other result shows nothing and leaves the fields intact.
                    default:
                        break;
                }
            }
        }

        private static string HashCode(string str)
        {
            var sha1 = SHA1.Create();
            var source = Encoding.UTF8.GetBytes(str);
            // ComputeHash also fills sha1.Hash with the 20-byte digest, which is then passed to
            // UrlSafeBase64.Encode.
            sha1.ComputeHash(source);
            return UrlSafeBase64.Encode(sha1.Hash);
        }

        private void ShowMessage(string msg)
        {
            MessageBox.ShowCommon(msg);
            // Every message also empties both fields, so a failed attempt requires retyping.
            Clear();
        }

        private void Clear()
        {
            _name.text = string.Empty;
            _password.text = string.Empty;
        }
        
        /// <summary>
        /// Serialized with Newtonsoft into the "lastLoginId" key-value entry.
        /// </summary>
        private class LastLoginInfo
        {
            public string Account;
            public string PassWord;
        }
    }
}
