/*
 * Keeps a static handle to the one live card preview so other UI can open it: Awake sets it,
 * OnDestroy clears it to null, and Display makes the preview visible.
 */
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;


namespace UI.Breed
{
    /// <summary>
    /// Single preview instance reached through Instance.
    /// </summary>
    public class BreedLookCard: MonoBehaviour
    {

        private DragonCardItem _card;

        public static BreedLookCard Instance;
        private void Awake()
        {
            Instance = this;
            _card = GetComponentInChildren<DragonCardItem>();
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        public void Display(CardShowType type,int cardId)
        {  
            
            gameObject.SetActive(true);
        }
    }
}
