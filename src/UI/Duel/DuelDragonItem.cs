/*
 * Animates a dragon card with DOTween between a hidden start point and its anchor. Start hides the
 * overlays and snaps the dragon to StartPos at zero scale. Init must be called for clicks to work:
 * it restores the card image's alpha and hooks up the toggle. Any toggle change grows the dragon
 * and moves it to its anchor over one second, and the mask button shrinks it and spins it back.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Duel
{
    public class DuelDragonItem : MonoBehaviour
    {
        public Toggle DragonToggle;
        public RectTransform DragonRT;
        public GameObject FrontBgGo;
        public Image CardImg;
        public GameObject BoxGo;
        public GameObject MashGo;
        public Transform StartPos;

        private Button _mashBt;

        private void Start()
        {
            _mashBt = MashGo.transform.GetComponent<Button>();
            FrontBgGo.SetActive(false);
            BoxGo.SetActive(false);
            MashGo.SetActive(false);
            // Zero-duration tweens apply the scale and position immediately.
            DragonRT.DOScale(0, 0);
            DragonRT.DOMove(StartPos.position, 0f);
            _mashBt.onClick.AddListener(OnMashClick);
        }

        public void Init()
        {
            CardImg.DOFade(1, 0);
            DragonToggle.onValueChanged.AddListener(OnDragonClick);
        }

        /// <summary>
        /// 龙点击
        /// </summary>
        private void OnDragonClick(bool value)
        {
            FrontBgGo.SetActive(true);
            BoxGo.SetActive(true);
            MashGo.SetActive(true);

            DragonRT.DOAnchorPos(Vector3.zero, 1f);
            DragonRT.DOScale(1, 1);
            DragonRT.DOLocalRotate(new Vector3(0, 0, 0), 1f);
        }

        /// <summary>
        /// 关闭点击
        /// </summary>
        private void OnMashClick()
        {
            MashGo.SetActive(false);
            FrontBgGo.SetActive(false);

            DragonRT.DOMove(StartPos.position, 1f);
            DragonRT.DOScale(0, 1);
            DragonRT.DORotate(new Vector3(0, 0, -180), 1f);
        }
    }
}
