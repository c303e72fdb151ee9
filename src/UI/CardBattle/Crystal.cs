/*
 * Tracks a fighter's crystals, each CrystalItem drawing its health as a row of triangle images
 * plus a circle. Crystal.Initialize gives every item the fighter's CrystalInitNum. Later Health
 * assignments redraw the item and play a one-second break effect when health drops.
 */
using Auxiliary.Attribute;
using DG.Tweening;
using Logics.Auxiliary.TimeUtils;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CardBattle
{

    public class Crystal : MonoBehaviour
    {
        [SerializeField] [FieldName("水晶")] private CrystalItem[] _crystalItems;
        
        public CrystalItem[] Items => _crystalItems;

        public void Initialize(Fighter fighter)
        {
            for (var i = 0; i < _crystalItems.Length; i++)
            {
                _crystalItems[i].Initialize(fighter.CrystalInitNum);
            }
        }
    }

    

    public class CrystalItem : MonoBehaviour
    {
        [SerializeField] private Image[] _triImages;
        [SerializeField] [FieldName("圆圈")] private Image _circleImage;
        [SerializeField] [FieldName("破碎特效")] private GameObject _brokenEffect;
        
        private const float _brokenEffectDuration = 1f;
        
        [HideInInspector] public RectTransform Rect;
        
        public void Awake()
        {
            Rect = GetComponent<RectTransform>();
        }

        private int _health;

        public int Health
        {
            get => _health;
            set
            {
                // Once stored health is below zero, every later assignment is ignored. The check
                // reads the old value, so a single negative assignment is still stored.
                if (_health < 0)
                {
                    return;
                }

                if (value < _health)
                {
                    _brokenEffect.SetActive(true);
                    TimerWheel.AddUiTimer(_brokenEffectDuration, () => _brokenEffect.SetActive(false));
                }
                
                _health = value;
                // Shows the first value triangles: health 2 with three images leaves indices 0 and
                // 1 on and hides index 2.
                for (int i = 0; i < _triImages.Length; i++)
                {
                    _triImages[i].gameObject.SetActive(i < value);
                }
                if (value <= 0)
                {
                    _circleImage.gameObject.SetActive(false);
                }
                
            }
        }

        public void Initialize(int health)
        {
            // Sets the value without touching the images or the break effect.
            _health = health;
        }
        
        
    }
}
