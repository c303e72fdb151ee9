/*
 * Shows one card's icon in a breeding card slot and opens the shared card preview when clicked;
 * Display must run first so the stored id matches the shown icon.
 */
using Config.Script;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Breed
{    
    public class BreedCardBox:MonoBehaviour
    {
        private int _cardId;
        private Button _cardBt;
        private Image _cardIcon;
       
       private void Awake()
       {  
           _cardBt = GetComponentInChildren<Button>();
           // The icon is the Image on the child Button's own object, so Display swaps the button's
           // graphic.
           _cardIcon = _cardBt.GetComponent<Image>();
           _cardBt.onClick.AddListener(OnCardClick);
        }

        public void Display(int cardId)
        {
            _cardId = cardId;
            var manager = BreedManager.Instance;
            CardCfg cardCfg = manager.CardCfgs.Cont[cardId];
            _cardIcon.sprite = manager.CardAsset.LoadAsset<Sprite>(cardCfg.Icon);
        }

        private void OnCardClick()
        {
            BreedLookCard.Instance.Display(CardShowType.Dragon,_cardId);
            
        }
    }
}
