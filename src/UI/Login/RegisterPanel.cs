/*
 * Handles the registration form of the login screen. A click checks that both password fields
 * match and lets the login module vet the input. It then sends an HTTP GET to the account service
 * and reads the JSON result code. On success it logs in with the same credentials through the
 * login module. Every shown error clears all three fields, and disabling the panel clears them
 * too.
 */
using Auxiliary.Attribute;
using Config.Json;
using Logics;
using Logics.Gates;
using NetMsg;
using System;
using System.Collections;
using UI.Common;
using UI.Widgets.Radio;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace UI.Login
{
    public class RegisterPanel : MutexShowItem
    {
        [SerializeField,FieldName("账号")]
        private InputField _account;
        [SerializeField,FieldName("密码")]
        private InputField _password;
        [SerializeField, FieldName("密码确认")]
        private InputField _passwordConfirm;
        [SerializeField,FieldName("返回")]
        private Button _backButton;
        [SerializeField,FieldName("注册")]
        private Button _registerButton;

        private ILoginModule _loginModule;

        protected override void Awake()
        {
            base.Awake();
            _backButton.onClick.AddListener(AccountLogin.Instance.ShowLoginPanel);
            _registerButton.onClick.AddListener(OnRegisterClick);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            Clear();
        }

        /// <summary>
        /// Must be called before the register button is used, since the click handler and the
        /// success path both use the module.
        /// </summary>
        public void Initialize(ILoginModule loginModule)
        {
            _loginModule = loginModule;
        }

        private void OnRegisterClick()
        {
            AccountLogin login = AccountLogin.Instance ;
            if (_password.text != _passwordConfirm.text)
            {
                ShowMessage(login.LoginCfg.Cont.ConfirmFailed);
                return;
            }

            // A true result means the input was rejected, and no request is made.
            if (_loginModule.CheckAccountInputInvalid(_account.text, _password.text))
                return;

            // The current text is passed by value, so clearing the fields later does not change
            // the request.
            StartCoroutine(RegisterAccount(login, _account.text, _password.text));
        }
        
        private IEnumerator RegisterAccount(AccountLogin login,string account,string password)
        {
            // The request is disposed when the coroutine leaves this block, including through
            // yield break.
            using (UnityWebRequest www = UnityWebRequest.Get(Protocol.HTTP.URL.CreateAccount(login.LoginCfg.Cont.AccountUrl,account,password)))
            {
                yield return www.SendWebRequest();

                if (www.isNetworkError || www.isHttpError)
                {
                    Logic.Instance.Logger.LogError(login.LoginCfg.Cont.RegisterFailed, this);
                    ShowMessage(login.LoginCfg.Cont.RegisterFailed);
                    yield break;
                }
                
                switch (JsonUtility.FromJson<RegisterAccountResult>(www.downloadHandler.text).Result)
                {
                    case RegisterResult.CreateSuccess:
                    {
                        StartCoroutine(_loginModule.LoginAccount(account, password));
                        break;
                    }
                    case RegisterResult.AccountAlreadExists:
                    {
                        ShowMessage(login.LoginCfg.Cont.AccountAlreadExists);
                        break;
                    }
                    case RegisterResult.AccountLenInvalid:
                    {
                        var cfg = login.LoginCfg.Cont;
                        // The configured minimum and maximum are passed as format arguments 0 and
                        // 1. Result codes not listed here show nothing.
                        ShowMessage(string.Format(cfg.NameLenFailed, cfg.NameLenMin, cfg.NameLenMax));
                        break;
                    }
                    case RegisterResult.PasswordLenInvalid:
                    {
                        var cfg = login.LoginCfg.Cont;
                        ShowMessage(string.Format(cfg.PassWordLenFailed, cfg.PWLenMin, cfg.PWLenMax));
                        break;
                    }
                }
            }
        }
        
        private void ShowMessage(string msg)
        {
            MessageBox.ShowCommon(msg);
            // Any message also wipes the inputs, so the user re-enters everything after an error.
            Clear();
        }

        private void Clear()
        {
            _account.text = String.Empty;
            _password.text = String.Empty;
            _passwordConfirm.text = String.Empty;
        }
    }
}
