/*
 * Row of equipment action buttons inside an EquipItem; Init binds buttons 0 to 2 to the panel's
 * upgrade, put-on and resolve handlers, and showing or hiding the row makes the item resize.
 */
using Logics;
using UI.Common;
using UI.Widgets;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Breed
{
	public class ButtonPanel : Widget
	{
		[System.Flags]
		public enum ButtonType
		{
			Upgrade = 1 << 0,
			Equip = 1 << 1,
			Resolve = 1 << 2,
		}

		public Button[] Buttons;

		EquipItem _parent;

		public override void Show()
		{
			base.Show();
			_parent.Resize();
		}

		public override void Hide()
		{
			base.Hide();
			_parent.Resize();
		}

		public void Init(EquipItem item, EquipPanel panel)
		{
			_parent = item;

			Buttons[0].onClick.AddListener(panel.OnUpgradeClick);
			Buttons[1].onClick.AddListener(panel.OnPutEquipClick);
			Buttons[2].onClick.AddListener(panel.OnResolveClick);
		}

		/// <summary>
		/// Only buttons whose flag is in types change: e.g. Upgrade | Resolve (5) with show false
		/// hides buttons 0 and 2 and leaves button 1 as it was.
		/// </summary>
		public void Show(ButtonType types, bool show)
		{
			// Buttons[i] goes with the flag 1 << i.
			for (int i = 0; i < Buttons.Length; i++)
			{
				if (((int)types & (1 << i)) != 0) Buttons[i].gameObject.SetActive(show);
			}
		}
	}
}
