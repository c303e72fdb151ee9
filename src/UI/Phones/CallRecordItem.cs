/*
 * A recyclable list row for one call record. Display fills the row from a network record and picks
 * the direction icon by record type. It also keeps the head index so the record can be redialed.
 * The recall button is shown while the row is selected and hidden on deselect, on disable or when
 * pressed. A press that lands on that button starts a call through the phone manager, using the
 * number and name read back from the row's texts. Recycle hides and unparents the row for reuse;
 * Dispose destroys it.
 */
using Auxiliary.Algorithm;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Phones
{
    public class CallRecordItem : Selectable, IRecyclable, IDisposable
    {
        public Image HeadIcon;
        public Image CallShowIcon;
        public Text PhoneText;
        public Text NameText;
        public Text DateText;
        public GameObject RecallBntObj; //打电话按钮

        /// <summary>
        /// Kept from the record so a redial can pass the head index along with the sprite.
        /// </summary>
        int _headIndex;

        protected override void OnDisable()
        {
            base.OnDisable();
            RecallBntObj.gameObject.SetActive(false);
        }
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            RecallBntObj.gameObject.SetActive(true);
        }
        public override async void OnPointerDown(PointerEventData eventData)
        {
            base.OnPointerDown(eventData);
            // pointerEnter is the object under the pointer, so only a press whose hovered object
            // is the button object itself calls. A press elsewhere on the row only selects it.
            if (eventData.pointerEnter == RecallBntObj)
            {
                RecallBntObj.gameObject.SetActive(false);
                // The number is parsed back from PhoneText, which Display filled from PlayerId, so
                // the text must still hold only digits when the button is pressed.
                await PhoneManager.Instance.OnThePhonePanel.CallPlayerAsync(long.Parse(PhoneText.text), NameText.text, HeadIcon.sprite, _headIndex);
            }
        }
        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);
            RecallBntObj.gameObject.SetActive(false);
        }

        public void Display(NetMsg.TrafficRecordInfo record)
        {
            _headIndex = (int)record.HeadIndex;

            var phoneManager = PhoneManager.Instance;
            PhoneText.text = record.PlayerId.ToString();
            NameText.text = record.Name;
            DateText.text = Logics.Auxiliary.TimeUtils.TimerWheel.GetDateTime(record.TimeStamp).ToString("yyyy/MM/dd HH:mm");
            HeadIcon.sprite = phoneManager.GetHeadSprite((int)record.HeadIndex);

            string showIcon = string.Empty;
            switch (record.TRType)
            {
                case NetMsg.TrafficRecordType.AccessFailure: showIcon = phoneManager.PhoneCfg.Cont.MissedIcon; break;
                case NetMsg.TrafficRecordType.Sended: showIcon = phoneManager.PhoneCfg.Cont.CallOutIcon; break;
                case NetMsg.TrafficRecordType.Recved: showIcon = phoneManager.PhoneCfg.Cont.CallInIco; break;
            }
            CallShowIcon.sprite = phoneManager.Asset.LoadAsset<Sprite>(showIcon);
        }

        #region IRecyclable
        public void Dispose()
        {
            GameObject.Destroy(gameObject);
        }
        public void Recycle()
        {
            gameObject.SetActive(false);
            // Unparenting detaches the row from its list so the next owner can place it under its
            // own parent after Alloc.
            transform.SetParent(null, false);
        }
        #endregion
    }

}
