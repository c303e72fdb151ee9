/*
 * Shows the start screen with the chosen server and a start button. Refresh stores the server and
 * labels it by id and configured name. Start plays the configured click sound on the foreground
 * channel and connects through Gate to the stored server. The server button opens the server list.
 */
using Auxiliary.Attribute;
using Config.Json;
using Logics;
using Logics.Auxiliary.Audios;
using Logics.Gates;
using UI.Login;
using UI.Widgets.Radio;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Login
{
    public class StartPanel : MutexShowItem
    {
        [SerializeField,FieldName("选择服务器")]
        private Button _svrButton;
        [SerializeField,FieldName("服务器名")]
        private Text _svrName;   
        [SerializeField,FieldName("启动")]
        private Button _startButton;
        
        private ServerInfo _serverInfo;

        protected override void Awake()
        {
            base.Awake();
            _svrButton.onClick.AddListener(AccountLogin.Instance.ShowServerSelectList);
            _startButton.onClick.AddListener(() =>
            {
                Logic logic = Logic.Instance;
                logic.AudioManager.Play(AudioChannelType.Foreground, AccountLogin.Instance.LoginCfg.Cont.StartClickVoice);
                // Uses the server from the last Refresh, so Refresh must run before start is
                // pressed.
                Gate.Connect(_serverInfo);
            });
        }

        public void Refresh(ServerInfo serverInfo)
        {
            AccountLogin.Instance.ShowRadioPanel(this);
            _serverInfo = serverInfo;
            _svrName.text = $"{serverInfo.Id} {AccountLogin.Instance.ServerNameCfgs.Cont.GetServerName(serverInfo.Id)}"; 
        }
    }
}
