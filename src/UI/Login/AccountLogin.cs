/*
 * Runs the login screen as a radio group that shows one panel at a time: platform login, register,
 * start, or create-role. Awake sets the static Instance, creates the lazy UI bundle and configs,
 * registers notice handlers and opens the login panel. RefreshServerList stores the credentials
 * that OnServerConnectSuccess later sends in the login request, so it must run before a
 * ConnectSuccess notice arrives. Connect failures and rejected logins show a message and then
 * return to the login panel. OnDestroy disposes the lazy assets and unregisters all four notices.
 */
using Auxiliary.Attribute;
using Config.Manager;
using Config.Script;
using Config.Untils;
using Logics;
using Logics.Auxiliary;
using Logics.Auxiliary.Audios;
using Logics.Gates;
using NetMsg;
using UI.Common;
using UI.Widgets.Radio.Radios;
using UnityEngine;

namespace UI.Login
{
	public class AccountLogin : RadioGroup
	{
		[FieldName("滚动背景")]
		public GameObject Background;

		[SerializeField]
		[FieldName("平台登录面板")]
		private LoginTalveRex _loginTalveRexPanel;

		[SerializeField]
		[FieldName("游戏服选择面板")]
		private ServerSelectPanel _serverSelectPanel;

		[SerializeField]
		[FieldName("启动面板")]
		private StartPanel _startPanel;

		private CreateRolePanel _createRolePanel;

		private RegisterPanel _registerPanel;
		/// <summary>
		/// Written only by RefreshServerList and read by OnServerConnectSuccess and the NotExists
		/// branch; it stays null until a server list has been received.
		/// </summary>
		private LoginRequireInfo _loginRequireInfo;

		public LazyAssetBundle UiAsset { get; private set; }
		public LazyScriptCfg<LoginCfg> LoginCfg { get; private set; }
		public LazyScriptCfg<ServerNameCfgs> ServerNameCfgs { get; private set; }
		public static AccountLogin Instance { get; private set; }
		/// <summary>
		/// Created on first access by instantiating the bundle's "CreateRolePanel" prefab under
		/// this object, so the prefab is loaded only when a new role is needed.
		/// </summary>
		private CreateRolePanel CreateRolePanel
		{
			get
			{
				if (_createRolePanel == null)
				{
					var creator = UiAsset.LoadAsset<GameObject>("CreateRolePanel");
					_createRolePanel = Instantiate(creator, transform, false).GetComponent<CreateRolePanel>();
				}
				return _createRolePanel;
			}
		}

		/// <summary>
		/// Lazily instantiated like CreateRolePanel, and initialized once with the platform login
		/// panel on creation.
		/// </summary>
		private RegisterPanel RegisterPanel
		{
			get
			{
				if (_registerPanel == null)
				{
					var creator = UiAsset.LoadAsset<GameObject>("RegisterPanel");
					_registerPanel = Instantiate(creator, transform, false).GetComponent<RegisterPanel>();
					_registerPanel.Initialize(_loginTalveRexPanel);
				}
				return _registerPanel;
			}
		}
		private StartPanel StartPanel => _startPanel;

		protected override void Awake()
		{
			base.Awake();
			Instance = this;
			UiAsset = new LazyAssetBundle("ui", nameof(AccountLogin).ToLower());
			LoginCfg = new LazyScriptCfg<LoginCfg>();
			ServerNameCfgs = new LazyScriptCfg<ServerNameCfgs>();
			// Each registration here is matched by an UnRegister in OnDestroy, so a destroyed
			// instance keeps no handlers.
			Notifier.Register(Notice.Lost, ShowLoginPanel);
			Notifier.Register(Notice.ConnectFailed, OnServerConnectFailed);
			Notifier.Register(Notice.ConnectSuccess, OnServerConnectSuccess);
			Notifier.Register(Notice.PlayerInitFinish, () => { LoadScene.Load(LoadScene.MainScene, false); });
			ShowLoginPanel();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			UiAsset.Dispose();
			LoginCfg.Dispose();
			ServerNameCfgs.Dispose();
			Notifier.UnRegister(Notice.ConnectFailed);
			Notifier.UnRegister(Notice.ConnectSuccess);
			Notifier.UnRegister(Notice.Lost);
			Notifier.UnRegister(Notice.PlayerInitFinish);
			Instance = null;
		}

		/// <summary>
		/// Waits for the common message box to finish before returning to the login panel; async
		/// void, so callers do not wait for it.
		/// </summary>
		private async void MessageShow(string des)
		{
			await MessageBox.ShowCommon(des, 3);
			ShowLoginPanel();
		}

		public void RefreshServerList(LoginRequireInfo requireInfo, Config.Json.ServerInfo[] servers)
		{
			_loginRequireInfo = requireInfo;
			// StartPanel.Refresh is handed over as a callback, so the server panel can update the
			// start panel when the server list changes.
			_serverSelectPanel.Refresh(servers, StartPanel.Refresh);
		}

		public void ShowServerSelectList()
		{
			_serverSelectPanel.ShowServerSelectList();
		}

		public void ShowRegisterPanel()
		{
			ShowRadioPanel(RegisterPanel);
		}

		public void ShowStartPanel()
		{
			ShowRadioPanel(_startPanel);
		}

		public void ShowRadioPanel(IRadioItemable widget)
		{
			NotifySelected(widget);
		}

		public void ShowLoginPanel()
		{
			// The login music restarts on the background channel, looping, each time this panel is
			// shown, including after a Lost notice.
			Logic.Instance.AudioManager.Play(AudioChannelType.Background, LoginCfg.Cont.LoginMusic, true);
			NotifySelected(_loginTalveRexPanel);
		}

		private async void OnServerConnectSuccess()
		{
			Gate.BeginHeartbeat();
			// Heartbeat starts before the login request, which sends the account, time and token
			// stored by RefreshServerList.
			var res = await Gate.DoLoginAsync(_loginRequireInfo.Account, _loginRequireInfo.Time, _loginRequireInfo.Token);
			switch (res.Result)
			{
				case LoginResult.Timeout:
					MessageShow(LoginCfg.Cont.InvalidTime);
					break;

				case LoginResult.InvalidToken:
					MessageShow(LoginCfg.Cont.InvalidToken);
					break;

				case LoginResult.NotExists:
					// An account with no role opens the create-role panel; any other result falls
					// through with no action in this method.
					CreateRolePanel.Display(_loginRequireInfo.Account);
					break;
			}
		}

		private void OnServerConnectFailed()
		{
			// Goes through the static Instance rather than this object to reach MessageShow and
			// the config.
			Instance.MessageShow(Instance.LoginCfg.Cont.ConnectFailed);
		}
	}
}
