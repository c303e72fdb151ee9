/*
 * Provides one pooled, selectable row in the server list, showing the server id followed by its
 * configured name. Refresh attaches it to a grid and stores a callback. Selecting the row passes
 * its server to that callback. Recycle detaches it for reuse, and Dispose destroys it.
 */
using System;
using Auxiliary.Algorithm;
using Config.Json;
using Logics;
using NetMsg;
using UI.Widgets.Radio.Radios;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Login
{
    public class ServerInfoItem : SelectableRadioItem,IRecyclable,IDisposable
    {

        private Text _text;
        private Action<ServerInfo> _callBack;
        private ServerInfo _serverInfo;

        protected override void Awake()
        {
            base.Awake();
            _text = transform.GetComponentInChildren<Text>();
        }

        public void Refresh(Transform parent, ServerInfo serverInfo,Action<ServerInfo> callBack)
        {
            // Passing false keeps the prefab's local layout instead of its world position under
            // the new grid.
            transform.SetParent(parent, false);
            _callBack = callBack;
            _serverInfo = serverInfo;
            _text.text = $"{serverInfo.Id} {AccountLogin.Instance.ServerNameCfgs.Cont.GetServerName(serverInfo.Id)}";
            gameObject.SetActive(true);
        }
        
        public override void OnSelected()
        {
            _callBack(_serverInfo);
        }

        public void Dispose()
        {
            Destroy(gameObject);
        }

        public void Recycle()
        {
            gameObject.SetActive(false);
            // Detaching leaves the grid holding only the rows in use.
            transform.SetParent(null,false);
        }
    }
}
