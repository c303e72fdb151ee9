/*
 * One tutorial quest card, filled from DuelCfg.Quests by index. Display shows the title, the
 * decoration and the locked state with its unlock tip. UnLock, which takes effect at most once per
 * item, swaps to the unlocked image and tilts it. It also shows the quest content and enables the
 * start button, plus the reward preview button for every quest except the first.
 */
using Auxiliary.Attribute;
using Config.Manager;
using Config.Script;
using Extensions;
using Logics.Players;
using UI.CardBattle;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Duel
{
    public class QuestItem : MonoBehaviour
    {
        [SerializeField, FieldName("标题")]
        private Text _titleText;

        [SerializeField, FieldName("解锁图片")]
        private Image _lockImg;

        [SerializeField, FieldName("装饰图片")]
        private Image _decorateImg;

        [SerializeField, FieldName("任务内容")]
        private Text _contentText;

        [SerializeField, FieldName("卡牌预览")]
        private Button _viewBtn;

        [SerializeField, FieldName("开战")]
        private Button _startBtn;

        private DuelManager _manager;
        private int _index;
        /// <summary>
        /// Guards UnLock so the button listeners are added only once.
        /// </summary>
        private bool _isUnLock;
        /// <summary>
        /// Z rotation in degrees applied to the lock image once the quest is unlocked.
        /// </summary>
        private const float _rotationZ = 25f;

        protected void Awake()
        {
            _manager = DuelManager.Instance;
            _isUnLock = false;
        }

        /// <summary>
        /// 初始的状态进行展示
        /// </summary>
        /// <param name="index"></param>
        public void Display(int index)
        {
            gameObject.SetActive(true);
            _index = index;
            DuelCfg duelCfg = _manager.DuelCfg.Cont;
            Quest quest = duelCfg.Quests[_index];
            _titleText.text = quest.Title;
            _decorateImg.sprite = _manager.DuelAsset.LoadAsset<Sprite>(duelCfg.DecorateImgs[_index]);


            // LockImgs index 0 is the locked image and index 1 the unlocked one; Display always
            // uses index 0.
            _lockImg.sprite = _manager.DuelAsset.LoadAsset<Sprite>(duelCfg.LockImgs[0]);
            _contentText.text = quest.UnlockTip;
        }

        /// <summary>
        /// 解锁操作
        /// </summary>
        public void UnLock()
        {
            if (_isUnLock)
                return;
            _isUnLock = true;
            DuelCfg duelCfg = _manager.DuelCfg.Cont;
            Quest quest = duelCfg.Quests[_index];
            _lockImg.sprite = _manager.DuelAsset.LoadAsset<Sprite>(duelCfg.LockImgs[1]);
            _lockImg.rectTransform.localEulerAngles = new Vector3(0f, 0f, _rotationZ);
            _contentText.text = quest.Content;

            //开战按钮
            _startBtn.gameObject.SetActive(true);
            // StartQuest receives the zero-based index and converts it to a one-based quest id.
            _startBtn.AddListener(() => { _manager.TutorialPanel.StartQuest(_index); });

            //除第一期外,开放查看奖励卡牌按钮
            if (_index == 0)
                return;
            _viewBtn.gameObject.SetActive(true);
            _viewBtn.AddListener(() => { _manager.ViewCardPanel.Display(_index); });
        }
    }
}
