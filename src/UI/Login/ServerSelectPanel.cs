/*
 * Shows the server list from the login screen using a pool of ServerInfoItem rows. The pool's
 * factory loads the row prefab from the login UI bundle. Refresh recycles every row and allocates
 * one per server, and the pool is disposed with the panel. The close button returns to the start
 * panel. It is hidden whenever the panel is disabled and shown again only by ShowServerSelectList.
 */
using Auxiliary.Algorithm;
using Auxiliary.Attribute;
using Config;
using Config.Json;
using Logics;
using UI.Widgets.Radio;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Login
{
    public class ServerSelectPanel : MutexShowItem
    {
        [SerializeField,FieldName("退出按钮")]
        private Button _closeButton;     
        [SerializeField,FieldName("服务器列表")]
        private Transform _serverListGrid;

        private FreeUsedList<ServerInfoItem> _freeUsedList;

        
        protected override void Awake()
        {
            base.Awake();
            _closeButton.onClick.AddListener(AccountLogin.Instance.ShowStartPanel);
            _freeUsedList = new FreeUsedList<ServerInfoItem>(() =>
            {
                var prefab = AccountLogin.Instance.UiAsset.LoadAsset<GameObject>("ServerInfoItem");
                // Instances are created without a parent, and each row's Refresh places it under
                // the grid.
                var instance =  UnityEngine.Object.Instantiate(prefab) ;
                var item =  instance.GetComponent<ServerInfoItem>();
                return item;
            });
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _closeButton.gameObject.SetActive(false);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _freeUsedList.Dispose();
        }

        

        public void ShowServerSelectList()
        {
           _closeButton.gameObject.SetActive(true);
           AccountLogin.Instance.ShowRadioPanel(this);
        }

        public void Refresh(ServerInfo[] servers, System.Action<ServerInfo> callBack)
        {
            AccountLogin.Instance.ShowRadioPanel(this);    
           // All previous rows go back to the pool first, so an empty array leaves the grid empty.
           _freeUsedList.Recycle();
           for (int i = 0; i < servers.Length; i++)
           {
               var snode = _freeUsedList.Alloc();
               snode.Refresh(_serverListGrid, servers[i], callBack);
           }
        }
    }
}
