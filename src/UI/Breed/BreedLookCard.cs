using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;


namespace UI.Breed
{
    /// <summary>
    /// Single preview instance reached through Instace.
    /// </summary>
    public class BreedLookCard: MonoBehaviour
    {

        private DragonCardItem _card;

        public static BreedLookCard Instace;
        private void Awake()
        {
            Instace = this;
            _card = GetComponentInChildren<DragonCardItem>();
        }

        private void OnDestroy()
        {
            // Cleared on destroy so callers do not keep a destroyed preview.
            Instace = null;
        }

        public void Display(CardShowType type,int cardId)
        {  
            
            gameObject.SetActive(true);
        }
    }
}
