/*
 * Lists the reviews of the app currently selected in AppStoreManager. Each enable runs Refresh,
 * which returns every pooled row, awaits the app's store info, shows the average score and
 * reviewer count, then puts the player's own review at the top and adds every other player's
 * review after it. A write panel with star buttons and a text field lets the player send one
 * review. OnCommentSendClick creates that review through Player.AppSets.EvaluateReq and shows it
 * at once, updating the average locally. _starChose and _isComment carry state between these
 * paths.
 */
using Auxiliary.Algorithm;
using UI.Common;
using Config.Script;
using Extensions;
using Logics.Auxiliary.TimeUtils;
using Logics.Players;
using NetMsg;
using System;
using System.Collections.Generic;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.AppStore
{
    public class AppComments : Widget
    {
        #region SerializableField
        public ScrollRect CommentScroll;

        public Transform CommentParent;

        public Text AppName;

        public Text ScorText;

        public Text Headcount;

        public Button[] Stars;

        public Text AppDes;

        public Button CommentsWriteButton;

        public Button CancelButton;

        public Button SendButton;

        public GameObject CommentsWriteGo;
        #endregion

        #region Private Field
        /// <summary>
        /// Looked up through AppStoreManager on every read, so the manager must exist whenever this
        /// widget shows text.
        /// </summary>
        private StringCfg _strCfg
        {
            get { return AppStoreManager.Instance.StrCfgs.Cont; }
        }

        /// <summary>
        /// Number of stars chosen, from 0 to Stars.Length. A value of 0 means none are chosen, and
        /// sending is then refused.
        /// </summary>
        private int _starChose;

        /// <summary>
        /// Pool of AppComment rows; CreatComment supplies a new row when no free one exists.
        /// </summary>
        private FreeUsedList<AppComment> _freeUsedList;

        /// <summary>
        /// True when the player's review already existed at Refresh time, which tells the
        /// self-review AddComment not to add it into the displayed average a second time.
        /// </summary>
        private bool _isComment;
        #endregion
        #region NativeFuction
        protected override void Awake()
        {
            _freeUsedList = new FreeUsedList<AppComment>(CreatComment);

            for (int i = 0; i < Stars.Length; i++)
            {
                // The loop index is copied so each closure keeps its own value; the button at
                // index i selects i + 1 stars, so the third button selects 3.
                var index = i + 1;
                Stars[i].AddListener(() => RefreshStar(index));
            }


            RefreshStar(0);

            CommentsWriteButton.AddListener(() => { CommentsWriteGo.SetActive(true); });
            CancelButton.AddListener(OnCancelClick);
            SendButton.AddListener(OnCommentSendClick);
        }

        public override void Show()
        {
            base.Show();
            AppStoreManager.Instance.CommentsFrontGo.SetActive(true);
        }

        public override void Hide()
        {
            base.Hide();
            AppStoreManager.Instance.CommentsFrontGo.SetActive(false);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Refresh();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _freeUsedList.Dispose();
        }
        #endregion
        private void RefreshStar(int choseIndex)
        {
            for (int i = 0; i < Stars.Length; i++)
            {
                // Stars below the chosen count turn red. Example: choseIndex 2 colours buttons 0
                // and 1 red and the rest white.
                Stars[i].image.color = i < choseIndex ? Color.red : Color.white;
            }
            _starChose = choseIndex;
        }

        /// <summary>
        /// Everything before the await runs at once; the score, count and rows are filled in only
        /// after GetStoreAppInfoAsync completes.
        /// </summary>
        public async void Refresh()
        {
            // Every row goes back to the pool before the list is rebuilt, so rows from the
            // previous app never stay visible.
            _freeUsedList.Recycle();

            AppStoreManager manager = AppStoreManager.Instance;
            Player player = Player.Instance;

            CommentScroll.verticalNormalizedPosition = 1f;
            RefreshStar(0);
            int kindid = manager.LastSelected.CfgId;
            AppStoreCfg storeCfg = manager.AppStoreCfg.Cont[kindid];
            AppCfg appCfg = manager.GetAppCfg(storeCfg.AppCfgId);

            AppName.text = appCfg.Name;

            AppStoreInfo info = await manager.GetStoreAppInfoAsync(kindid);

            List<EvaluateInfo> evalutes = info.Evaluates;

            // Example: Star 42 and Number 10 show "4.2". With no reviewers the raw Star value is
            // shown instead, which avoids dividing by zero.
            ScorText.text = info.Number == 0 ? info.Star.ToString() : string.Format("{0:F1}", info.Star / (double)info.Number);
            Headcount.text = info.Number.ToString() + _strCfg.Comments;

            App app = player.AppSets.GetAppByCfgId(storeCfg.AppCfgId);

            // Writing is allowed only when the player has the app and its Evaluate.Star is still
            // 0, meaning it has not been reviewed yet.
            CommentsWriteButton.interactable = app != null && app.Evaluate.Star == 0;
            _isComment = false;
            if (app != null && app.Evaluate.Star != 0)
            {
                _isComment = true;
                AddComment(app.Evaluate);
            }
            for (int i = 0; i < evalutes.Count; i++)
            {
                // The player's own entry is skipped here because it was already added at the top
                // from the local app data.
                if ((long) evalutes[i].PlayerId != player.PlayerId)
                {
                    AddComment(evalutes[i]);
                }
            }
        }

        private void AddComment(EvaluateInfo info)
        {
            //转化一下日期
            DateTime date = TimerWheel.GetDateTime(info.Time);
            //分配对象池
            var comment = _freeUsedList.Alloc();
            // Passing false keeps the prefab's local layout values under the list parent.
            comment.transform.SetParent(CommentParent, false);
            comment.gameObject.SetActive(true);

            Sprite headIcon = AppStoreManager.Instance.GetHeadSprite((int)info.HeadIndex);
            comment.Refresh(headIcon, info.Name, info.Describe, date, info.Star);
        }

        /// <summary>
        /// The row is allocated and moved to the top before the await, so it keeps the first
        /// position even though its content is filled in later.
        /// </summary>
        private async void AddComment(Logics.Players.SelfEvaluateInfo info)
        {
            //分配对象池
            var comment = _freeUsedList.Alloc();
            comment.transform.SetParent(CommentParent, false);
            comment.transform.SetAsFirstSibling();
            comment.gameObject.SetActive(true);

            AppStoreManager manager = AppStoreManager.Instance;

            int kindId = manager.LastSelected.CfgId;
            AppStoreInfo storeInfo = await manager.GetStoreAppInfoAsync(kindId);

            // For a review sent just now, its stars and one extra reviewer are added to the
            // returned info before the average is recomputed. Example: 42 stars over 10 reviewers
            // plus a 5-star review gives 47/11, shown as "4.3".
            if (!_isComment)
            {
                storeInfo.Star += info.Star;
                storeInfo.Number++;
                ScorText.text = string.Format("{0:F1}", storeInfo.Star / (double)storeInfo.Number);
                Headcount.text = storeInfo.Number.ToString() + _strCfg.Comments;
            }

            Player player = Player.Instance;

            Sprite headIcon = AppStoreManager.Instance.GetHeadSprite(player.Head);

            // Here info.Time is already a DateTime, so no TimerWheel conversion is needed.
            comment.Refresh(headIcon, player.Name, info.Describe, info.Time, info.Star);
        }

        private AppComment CreatComment()
        {
            // Loads the "AppComment" prefab from the manager's UI bundle and returns its
            // AppComment component.
            return Instantiate(AppStoreManager.Instance.UiAsset.LoadAsset<GameObject>("AppComment")).GetComponent<AppComment>();
        }

        /// <summary>
        /// 评论发送点击
        /// </summary>
        private void OnCommentSendClick()
        {
            // Both a description and at least one star are required; otherwise a message box is
            // shown for 1 second.
            if (AppDes.text == string.Empty || _starChose == 0)
            {
                MessageBox.ShowCommon(_strCfg.CommentFailedReasonNull, 1f);
                return;
            }

            // The write button is disabled so this view cannot start a second review after one is
            // sent.
            CommentsWriteButton.interactable = false;
            CommentsWriteGo.SetActive(false);

            // Reviews are kept on the app, found by its app config id as Refresh looks them up.
            var manager = AppStoreManager.Instance;
            Logics.Players.SelfEvaluateInfo info = Player.Instance.AppSets.EvaluateReq(manager.AppStoreCfg.Cont[manager.LastSelected.CfgId].AppCfgId, _starChose, AppDes.text);
            AddComment(info);
        }

        private void OnCancelClick()
        {
            CommentsWriteGo.SetActive(false);
            // Clear empties the text field and resets the stars to zero.
            Clear();
        }

        private void Clear()
        {
            AppDes.text = string.Empty;
            RefreshStar(0);
        }
    }

}
