/*
 * Header bar that shows the player's system level, gold, diamonds and stamina from
 * Player.Instance. Awake registers a Notifier handler for each update notice so the matching text
 * refreshes. Start fills in the initial values, and OnDestroy unregisters the same four notices.
 */
using Auxiliary.Attribute;
using Logics.Auxiliary;
using Logics.Players;
using UnityEngine;
using UnityEngine.UI;

namespace UI.HomePages
{
    /// <summary>
    /// 版头栏
    /// </summary>
    public class FixedColumn : MonoBehaviour
    {
        /// <summary>
        /// 系统等级
        /// </summary>
        [SerializeField][FieldName("系统等级")] private Text _level;
        /// <summary>
        /// 体力值文本
        /// </summary>
        [SerializeField][FieldName("体力文本")]private Text _powerText;
        /// <summary>
        /// 电池的图片
        /// </summary>
        [SerializeField][FieldName("电池进度条")]private Image _powerImg;
        /// <summary>
        /// 金币值
        /// </summary>
        [SerializeField][FieldName("金币文本")]private Text _goldText;
        /// <summary>
        /// 钻石值
        /// </summary>
        [SerializeField][FieldName("钻石文本")]private Text _diamondText;

        /// <summary>
        /// Stamina value treated as a full battery.
        /// </summary>
        private const int _powerAll = 100;

        private void Awake()
        {
            Notifier.Register(Notice.UpdateSystemLevel, () => { _level.text = $"{Player.Instance.AppSets.SystemLevel}"; });
            Notifier.Register(Notice.UpdateGold, () => { _goldText.text = $"{Player.Instance.Gold}"; });
            Notifier.Register(Notice.UpdateDiamond, () => { _diamondText.text = $"{Player.Instance.Diamond}"; });
            Notifier.Register(Notice.UpdateStamina, UpdateStamina);
        }

        private void Start()
        {
            Player appClient = Player.Instance;
            // Start sets the initial values, because the registered handlers only run when a
            // notice fires.
            UpdateStamina();
            _level.text = $"{appClient.AppSets.SystemLevel}";
            _goldText.text = $"{appClient.Gold}";
            _diamondText.text = $"{appClient.Diamond}";
        }

        private void OnDestroy()
        {
            // UnRegister is given only the notice key, not the handler.
            Notifier.UnRegister(Notice.UpdateSystemLevel);
            Notifier.UnRegister(Notice.UpdateGold);
            Notifier.UnRegister(Notice.UpdateDiamond);
            Notifier.UnRegister(Notice.UpdateStamina);
        }

        private void UpdateStamina()
        {
            // Casting the divisor to float keeps the division fractional. Example: stamina 45
            // gives 0.45, while 130 gives 1.3, which is clamped to 1 even though the text still
            // shows 130.
            float progress = Player.Instance.Stamina / (float)_powerAll;
            _powerText.text = $"{Player.Instance.Stamina}";
            _powerImg.fillAmount = progress > 1 ? 1 : progress;
        }
    }
}
