/*
 * Shows a current and a maximum value as text and as the fill of a progress bar image.
 */
using Config.Script;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Breed
{
    public class PropertyItem : MonoBehaviour {
        public Image Icon;
        public Text Value;
        public Image ProgressBar;
        public ItemType Type;

        const float _animTime = 0;
        const int _propertyScaleMax = 800;

        /// <summary>
        /// For example, 30 and 120 give 30/120 and a fill of 0.25, tweened over zero time.
        /// </summary>
        public void Display(int nowValue,int allValue)
        {
            //当前值和总值
            Value.text = nowValue + "/" + allValue;
            //进度条
            ProgressBar.DOFillAmount((float)nowValue / allValue, _animTime);
        }
    }
}
