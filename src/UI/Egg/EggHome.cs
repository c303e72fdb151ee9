/*
 * Holds references for the egg home screen. On Start it caches the message's CanvasGroup, hides
 * the message object and sets its alpha to zero at once.
 */
using Config.Script;
using Config.Untils;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Egg {
    /// <summary>
    /// 蛋总界面脚本
    /// </summary>
    public class EggHome : MonoBehaviour {
        public Transform Grid;                  //动态蛋的父物体
        public GameObject HomeGo;               //蛋的总界面
        public GameObject MessageGo;            //挂的文字说明详细
        private CanvasGroup _message;           //文字部分的控制
        public Text EggNumberText;              //蛋的数量展示

        void Start() {
            _message = MessageGo.transform.GetComponent<CanvasGroup>();
            MessageGo.SetActive(false);
            _message.DOFade(0, 0);
        }
    }
}
