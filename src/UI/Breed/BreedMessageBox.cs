/*
 * Confirmation and notice popup for the breed screen, with three layouts in MutexObjs indexed by
 * BreedMessageType's value. Show either sets a plain message or stores a confirm action and a
 * count; ChangeType then shows the matching layout, title, position and cancel button. Sure runs
 * the stored action and closes; closing by any route clears the action, restores the background
 * size and lifts the backtrack block set on enable.
 */
using Config;
using Config.Script;
using Logics;
using System;
using UI.Widgets;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Breed
{
	public class BreedMessageBox : Widget, IPointerClickHandler
	{
		[SerializeField, Auxiliary.Attribute.FieldName("标题")]
		Text _titleText;

		public float MovePosY;
		public Button SureBt;
		public Button CancelBt;
		public GameObject[] MutexObjs;

		RectTransform _bgTrans;
		Text _materialCount;
		Text _dataCount;

		Action _action;
		BreedMessageType _type;
		Config.Untils.LazyScriptCfg<StringCfg> _strCfg;
		Vector2 _originBgSize;

		protected override void Awake()
		{
			SureBt.onClick.AddListener(() =>
			{
				_action?.Invoke();
				this.gameObject.gameObject.SetActive(false);
			});
			CancelBt.onClick.AddListener(() =>
			{
				this.gameObject.SetActive(false);
			});


			// The count labels are found by fixed child paths inside MutexObjs[1] and [2], so the
			// prefab hierarchy must keep that layout.
			_materialCount = MutexObjs[1].transform.GetChild(1).GetChild(0).GetComponent<Text>();
			_dataCount = MutexObjs[2].transform.GetChild(2).GetChild(1).GetComponent<Text>();
			_bgTrans = transform.GetChild(0).GetComponent<RectTransform>();
			_originBgSize = new Vector2(_bgTrans.sizeDelta.x, _bgTrans.sizeDelta.y);
			// Needs BreedManager.Instance, so BreedManager's Awake must have run first.
			_strCfg = BreedManager.Instance.StringCfgs;
		}

		public void Show(string msg)
		{
			MutexObjs[0].GetComponent<Text>().text = msg;
			ChangeType(BreedMessageType.Normal, 0);
		}

		public void Show(BreedMessageType type, int count, Action action)
		{
			gameObject.SetActive(true);
			_action = action;
			ChangeType(type, count);
		}

		void ChangeType(BreedMessageType type, int count)
		{
			gameObject.SetActive(true);
			// Runs from Normal to Uninstall by numeric value, so those enum values must be
			// consecutive indices into MutexObjs.
			for (int i = (int)BreedMessageType.Normal; i <= (int)BreedMessageType.Uninstall; i++)
			{
				MutexObjs[i].SetActive(type == (BreedMessageType)i);
			}
			switch (type)
			{
				case BreedMessageType.Normal:
					CancelBt.gameObject.SetActive(false);
					_titleText.text = _strCfg.Cont.Tip;
					_bgTrans.anchoredPosition = Vector2.zero;
					break;
				case BreedMessageType.Equip:
					CancelBt.gameObject.SetActive(true);
					_titleText.text = _strCfg.Cont.Reuse;
					_bgTrans.anchoredPosition = new Vector2(_bgTrans.anchoredPosition.x, MovePosY);
					_materialCount.text = count.ToString();
					break;
				case BreedMessageType.Uninstall:
					CancelBt.gameObject.SetActive(true);
					_titleText.text = _strCfg.Cont.Uninstall;
					// Height doubles from its current value; OnDisable restores the original, so
					// each opening starts from the same size.
					_bgTrans.sizeDelta = new Vector2(_bgTrans.sizeDelta.x, _bgTrans.sizeDelta.y * 2);
					_bgTrans.anchoredPosition = Vector2.zero;
					_dataCount.text = count.ToString();
					break;
			}
			_type = type;
		}

		/// <summary>
		/// Clicking the box closes only the plain notice; the other layouts need Sure or Cancel.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData)
		{
			if (_type == BreedMessageType.Normal)
			{
				gameObject.SetActive(false);
			}
		}

		protected override void OnEnable()
		{
			FrameStack.BlockBacktrack = true;
		}

		protected override void OnDisable()
		{
			FrameStack.BlockBacktrack = false;
			_action = null;
			_bgTrans.sizeDelta = _originBgSize;
		}
	}
}
