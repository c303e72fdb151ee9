/*
 * Tutorial frame listing one QuestItem per quest in DuelCfg. Awake instantiates them all and shows
 * them in the locked state. Each OnEnable reads the player's tutorial progress, whose setter
 * unlocks quests through RefreshQuest, and sets the tutorial title. StartQuest stores a one-based
 * quest id for CardBattle and loads the battle scene.
 */
using Auxiliary.Attribute;
using Config.Script;
using Config.Untils;
using Logics;
using Logics.Players;
using NetMsg;
using UI.CardBattle;
using UI.Common;
using UI.Widgets;
using UnityEngine;
using Random = System.Random;

namespace UI.Duel
{
    public class TutorialPanel : Frame
    {
        [SerializeField, FieldName("任务组件挂载点")]
        private Transform _questParent;

        private DuelManager _manager;
        private QuestItem[] _questItems;

        private TutorialProgress _tutorialProgress;

        /// <summary>
        /// Assigning always runs RefreshQuest, even when the value has not changed.
        /// </summary>
        private TutorialProgress TutorialProgress
        {
            get { return _tutorialProgress; }
            set
            {
                _tutorialProgress = value;
                RefreshQuest();
            }
        }

        protected override void Awake()
        {
            base.Awake();
            _manager = DuelManager.Instance;
            // Set through the field, not the property, so that RefreshQuest does not run before
            // _questItems exists.
            _tutorialProgress = (TutorialProgress) (-1);

            int questLen = _manager.DuelCfg.Cont.Quests.Length;
            _questItems = new QuestItem[questLen];
            var go = _manager.DuelAsset.LoadAsset<GameObject>("QuestItem");
            for (int i = 0; i < questLen; i++)
            {
                var questItem = Instantiate(go, _questParent, false);
                _questItems[i] = questItem .GetComponent<QuestItem>();
                _questItems[i].Display(i);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            TutorialProgress = Player.Instance.Card.TutorialProgress;
            _manager.SetTitleText(_manager.StrCfg.Cont.DuelTutorial);
        }

        
        public override void OnPause()
        {
        }

        public override void OnResume()
        {
        }

        public void StartQuest(int index)
        {
            // CardBattle quest ids are one-based: index 0 becomes 1.
            CardBattle.CardBattle.TutorialQuestId = index + 1;
            LoadScene.Load(LoadScene.CardBattle, false);
        }

        /// <summary>
        /// Base unlocks quest 0, while Advanced and every other value unlock quests 0 and 1. Items
        /// that are already unlocked ignore repeat calls, so re-enabling the panel adds no
        /// duplicate listeners.
        /// </summary>
        private void RefreshQuest()
        {
            switch (TutorialProgress)
            {
                case TutorialProgress.Base:
                    _questItems[0].UnLock();
                    break;
                case TutorialProgress.Advanced:
                    _questItems[0].UnLock();
                    _questItems[1].UnLock();
                    break;
                default:
                    _questItems[0].UnLock();
                    _questItems[1].UnLock();
                    break;
            }
        }
    }
}
