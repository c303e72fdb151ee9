/*
 * Shows the pre-battle face-off. Play fills in the enemy and player names and portraits, activates
 * the object, fires the animator's comeon trigger and stores a callback. OnPlayEnd hides the
 * object and runs that callback.
 */
using Auxiliary.Attribute;
using Logics.Players;
using System;
using Extensions;
using UI.Common;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CardBattle
{
    public class ComeOnAnim : MonoBehaviour
    {
        [SerializeField]
        [FieldName("敌方名字")]
        private Text _enemyNameText;

        [SerializeField]
        [FieldName("敌方半身像")]
        private Image _enemyPortrait;
        [SerializeField]
        [FieldName("玩家名字")]
        private Text _playerNameText;

        [SerializeField]
        [FieldName("玩家半身像")]
        private Image _playerPortrait;

        private Action _action;

        public void Play(string enemyName, int enemyHead, Action action)
        {
            var mgr     = CardBattle.Instance;
            var player  = Player.Instance;
            var animator = GetComponent<Animator>();

            gameObject.SetActive(true);
            animator.SetTrigger("comeon");
            
            _enemyNameText.text             = enemyName;
            _enemyPortrait.sprite           = mgr.GetPortraitSprite(enemyHead);
            _playerNameText.text            = player.Name;
            _playerPortrait.sprite          = mgr.GetPortraitSprite(player.Head);
            _action                         = action;
        }

        /// <summary>
        /// Calls Invoke with no null check, so Play must have stored a non-null action before this
        /// runs.
        /// </summary>
        private void OnPlayEnd()
        {
            gameObject.SetActive(false);
            _action.Invoke();
        }
    }
}
