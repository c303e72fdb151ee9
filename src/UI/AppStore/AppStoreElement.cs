/*
 * One selectable icon in the store list. Initialize stores the store config id and sets the Image
 * sprite from the linked app config's icon. Selecting the icon scales it to 1.2 in every axis, and
 * deselecting it restores a scale of 1.
 */
using Config.Script;
using UI.Widgets.Radio.Radios;
using UnityEngine;
using UnityEngine.UI;

namespace UI.AppStore
{
    public class AppStoreElement : SelectableRadioItem
    {
        /// <summary>
        /// Store config id; AppStoreList uses it to work out the scroll position and passes this
        /// element on to the manager.
        /// </summary>
        public int CfgId { get; private set; }

        private const float _scaleValue = 1.2F;

        public void Initialize(int id)
        {
            CfgId = id;
            AppStoreManager manager = AppStoreManager.Instance;
            AppStoreCfg storeCfg = manager.AppStoreCfg.Cont[id];
            AppCfg appCfg = manager.GetAppCfg(storeCfg.AppCfgId);
            GetComponent<Image>().sprite = manager.GetAppSprite(appCfg.Icon);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            transform.localScale = new Vector3(_scaleValue, _scaleValue, _scaleValue);
        }

        public override void OnUnSelected()
        {
            base.OnUnSelected();
            transform.localScale = Vector3.one;
        }

    }
}
