/*
 * Init shows the panel and registers a confirm-button listener that hides it, so the panel closes
 * itself once confirmed.
 */
using Config.Script;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Upgrade
{
    public class GiftPanel :MonoBehaviour
    {

        public Image GiftIcon;
        public Text GiftDes;
        public Text GiftName;
        public Button ConfirmBt;
        
        public void Init()
        {
            gameObject.SetActive(true);
            ConfirmBt.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
            });
            
        }
    }
}
