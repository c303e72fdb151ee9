/*
 * Shows the detail page of the selected store app. Refresh runs on each enable and loads the name,
 * three screenshots and the description from config. It then shows either the gold price or an
 * installed message, depending on whether the player already has the app. Clicking a screenshot
 * shows it enlarged in PictureScaleObj, and clicking that object hides it again. The install
 * button calls AppStoreManager.InstallApp.
 */
using Config.Script;
using Extensions;
using Logics.Players;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.AppStore
{
    public class AppStoreDetails : Widget
    {
        public GameObject DesGo;

        public GameObject GoldGo;

        public GameObject InstallGoldGo;

        public Text AppDes;

        public Image[] AppPictures;

        public Button InstallButton;

        public GameObject PictureScaleObj;

        public Text AppName;

        /// <summary>
        /// Cached in Awake from DesGo and GoldGo, so both of those objects must carry a Text
        /// component.
        /// </summary>
        private Text _desText;

        private Text _goldText;

        private StringCfg _strCfg
        {
            get { return AppStoreManager.Instance.StrCfgs.Cont; }
        }


        protected override void Awake()
        {
            _desText = DesGo.GetComponent<Text>();
            _goldText = GoldGo.GetComponent<Text>();

            for (int i = 0; i < AppPictures.Length; i++)
            {
                // The index is copied so that each picture's closure opens its own screenshot.
                var index = i;
                AppPictures[i].GetComponent<Button>().AddListener(() => OnPictureClick(index));
            }

            PictureScaleObj.GetComponent<Button>().AddListener(() => { PictureScaleObj.SetActive(false); });

            // InstallApp is bound at Awake, so AppStoreManager.Instance must already exist at that
            // point.
            InstallButton.onClick.AddListener(AppStoreManager.Instance.InstallApp);
        }

        public override void Show()
        {
            base.Show();
            AppStoreManager.Instance.DetailFrontGo.SetActive(true);
        }


        public override void Hide()
        {
            base.Hide();
            AppStoreManager.Instance.DetailFrontGo.SetActive(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Refresh();
        }

        public void Refresh()
        {
            AppStoreManager manager = AppStoreManager.Instance;

            int kindid = manager.LastSelected.CfgId;
            AppStoreCfg storeCfg = manager.AppStoreCfg.Cont[kindid];
            AppCfg appCfg = manager.GetAppCfg(storeCfg.AppCfgId);

            AppName.text = appCfg.Name;
            // Fixed indices 0 to 2, so AppPictures needs at least three entries.
            AppPictures[0].sprite = manager.UiAsset.LoadAsset<Sprite>(storeCfg.PictureOne);
            AppPictures[1].sprite = manager.UiAsset.LoadAsset<Sprite>(storeCfg.PictureTwo);
            AppPictures[2].sprite = manager.UiAsset.LoadAsset<Sprite>(storeCfg.PictureThree);

            // The config stores line breaks as a literal backslash followed by n; they are turned
            // into real newlines here.
            AppDes.text = storeCfg.Info.Replace("\\n", "\n");

            // An app the player has already installed cannot be installed again.
            InstallButton.interactable = !Player.Instance.AppSets.CheckInstalledByCfgId(storeCfg.AppCfgId);

            if (Player.Instance.AppSets.CheckInstalledByCfgId(storeCfg.AppCfgId))
            {
                DesGo.SetActive(true);
                InstallGoldGo.SetActive(false);
                _desText.text = _strCfg.DisplayStr;
            }
            else
            {
                DesGo.SetActive(false);
                InstallGoldGo.SetActive(true);
                _goldText.text = storeCfg.Gold.ToString();
            }

            // For store ids 4 and 6 the install button is always disabled and the
            // InstallFailedReasonTest string is shown. This overrides whichever branch ran above.
            if (manager.LastSelected.CfgId == 4 || manager.LastSelected.CfgId == 6)
            {
                this.InstallButton.interactable = false;
                this.InstallGoldGo.SetActive(false);
                this.DesGo.SetActive(true);
                this._desText.text = _strCfg.InstallFailedReasonTest;
            }
        }

        private void OnPictureClick(int index)
        {
            // The enlarged view takes the sprite on the Image of PictureScaleObj's first child.
            PictureScaleObj.GetChildComponent<Image>(0).sprite = AppPictures[index].sprite;
            PictureScaleObj.SetActive(true);
        }

    }

}
