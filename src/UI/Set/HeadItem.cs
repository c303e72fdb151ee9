/*
 * Pooled avatar button in the head picker. Init caches its Button and Image and makes clicks
 * report the stored head id to the page, so it must run before Display sets that id and icon.
 * Recycle hides and detaches the item, while Dispose destroys it.
 */
using Auxiliary.Algorithm;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Set
{
    public class HeadItem : MonoBehaviour, IRecyclable
    {
        private Image _headIcon;
        private int _headId;
        private Button _button;

        public void Init(SetHeadPage headPage)
        {
            _button = GetComponent<Button>();
            _headIcon = GetComponent<Image>();
            _button.onClick.AddListener(() =>
            {
                headPage.RefreshHeadSprite(_headId);
            });
        }

        public void Display(int headId)
        {
            _headId = headId;
            _headIcon.sprite = SetManager.Instance.GetHeadSprite(headId);
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(gameObject);
        }

        public void Recycle()
        {
            gameObject.SetActive(false);
            transform.SetParent(null, false);
        }
    }
}
