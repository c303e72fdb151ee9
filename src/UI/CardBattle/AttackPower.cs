/*
 * Tracks a fighter's action points as two numbers, the current total and the usable part of it,
 * and mirrors both on text labels and on the row of ApItem slots. Initialize seeds both values
 * from the fighter, and ModifyNowAp and ModifyCanUseAp adjust them afterwards. Every change goes
 * through the private setters, so the labels and slots stay in step with the numbers.
 */
using Auxiliary.Attribute;
using Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CardBattle
{
    public class AttackPower : MonoBehaviour
    {
        #region 变量

        /// <summary>
        /// ap点
        /// </summary>
        [SerializeField, FieldName("ap点")]
        private ApItem[] _apItems;

        /// <summary>
        /// ap当前值
        /// </summary>
        [SerializeField, FieldName("ap当前值")]
        private Text _apNowText;

        /// <summary>
        /// ap可用值
        /// </summary>
        [SerializeField, FieldName("ap可用值")]
        private Text _apCanUseText;

        private CardBattle _manager;

        private int _powerFixedValue;

        private int _powerUpperLimit;

        private int _apNowNum;

        private int _apCanUseNum;
        #endregion

        #region Set，Get

        /// <summary>
        /// AP当前值
        /// </summary>
        public int ApNowNum
        {
            get => _apNowNum;
            private set
            {
                _apNowText.text = value.ToString();
                _apNowNum = value;
            }
        }

        /// <summary>
        /// AP可用值
        /// </summary>
        public int ApCanUseNum
        {
            get => _apCanUseNum;
            private set
            {
                _apCanUseText.text = value.ToString();
                // Only the first _apNowNum slots are refreshed. Those below the usable count
                // become Filled and the rest Locked: current 5 and usable 3 gives slots 0-2 Filled
                // and 3-4 Locked. The loop reads the current total, so ApNowNum must already be
                // set when this runs.
                for (int i = 0; i < _apNowNum; i++)
                {
                    _apItems[i].ItemStatus = i < value ? ApItemStatus.Filled : ApItemStatus.Locked;
                }
                _apCanUseNum = value;
            }
        }

        /// <summary>
        /// AP被锁定量
        /// </summary>
        public int ApLocked
        {
            get
            {
                // Counts points that exist but cannot be spent. It stays non-negative because both
                // modifiers keep usable at or below current.
                return ApNowNum - ApCanUseNum;
            }
        }
        #endregion
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="fighter"></param>
        public void Initialize(Fighter fighter)
        {
            _manager = CardBattle.Instance;
            // Current is assigned before usable so that the usable setter's slot loop covers the
            // initial slots.
            ApNowNum = fighter.PowerInitNum;
            ApCanUseNum = fighter.PowerInitNum;
            _powerFixedValue = fighter.PowerFixedValue;
            _powerUpperLimit = fighter.PowerUpperLimit;
        }

        public void ModifyCanUseAp(int num)
        {
            // A change that would put the usable count below 0 or above the current total is
            // dropped whole, not clamped. With usable 2 and current 3, num 2 is ignored.
            if (_apCanUseNum + num < 0 || _apCanUseNum + num > _apNowNum)
            {
                return;
            }
            ApCanUseNum += num;
        }

        public void ModifyNowAp(int num)
        {
            // Current points stay within 0 and the upper limit, and usable points never exceed them.
            ApNowNum = Mathf.Clamp(_apNowNum + num, 0, _powerUpperLimit);
            // Runs after the current value is updated, so it can shrink usable to the new total
            // and refresh the slots: current 5, usable 4 and num -2 gives current 3 and usable 3.
            ApCanUseNum = Mathf.Min(_apCanUseNum, _apNowNum);
        }
    }
}
