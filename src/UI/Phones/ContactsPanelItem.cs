/*
 * A recyclable contact row. Display fills the head, number, name and online color from a contact
 * record, and RefreshOnlineStatus later changes only the color. Selecting the row shows its call
 * button and deselecting hides it. A press on that button hides it and calls the contact, with the
 * number parsed back from the row text. Recycle hides and detaches the row; Dispose destroys it.
 */
using Auxiliary.Algorithm;
using Logics.Players;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Phones
{
    public class ContactsPanelItem : Selectable, IRecyclable, IDisposable
    {
        public Image StatusIcon;
        public Image HeadIcon;
        public Text NameText;
        public Text PhoneText;
        public GameObject CallBntObj; //打电话按钮

        int _headIndex;
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            CallBntObj.gameObject.SetActive(true);
        }
        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            CallBntObj.gameObject.SetActive(false);
        }
        public override async void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            if (eventData.pointerEnter == CallBntObj)
            {
                CallBntObj.gameObject.SetActive(false);

                // long.Parse relies on PhoneText still holding the digits written by Display.
                await PhoneManager.Instance.OnThePhonePanel.CallPlayerAsync(long.Parse(PhoneText.text), NameText.text, HeadIcon.sprite, _headIndex);
            }
        }

        public void Display(ContactInfos info)
        {
            _headIndex = info.HeadIndex;
            HeadIcon.sprite = PhoneManager.Instance.GetHeadSprite(info.HeadIndex);

            PhoneText.text = info.PlayerId.ToString();
            NameText.text = info.Name;
            // Online and offline each use a fixed color; RefreshOnlineStatus repeats the same
            // pair, so the two must be changed together.
            StatusIcon.color = info.IsOnline ? new Color32(248, 233, 27, 255) : new Color32(128, 128, 128, 255);
        }

        #region IRecyclable
        public void Dispose()
        {
            GameObject.Destroy(gameObject);
        }
        public void Recycle()
        {
            gameObject.SetActive(false);
            transform.SetParent(null, false);
        }
        #endregion

        public void RefreshOnlineStatus(bool isOnline)
        {
            StatusIcon.color = isOnline ? new Color32(248, 233, 27, 255) : new Color32(128, 128, 128, 255);
        }
    }
}
