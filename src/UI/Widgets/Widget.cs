/*
 * Base UI behaviour whose visibility is its GameObject's active state; if it is a message
 * listener, it stays registered with UIRouter from Awake until it is destroyed.
 */
using Logics;
using Logics.Auxiliary;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Widgets
{
    public class Widget : UIBehaviour 
    {
        /// <summary>
        /// Uses activeInHierarchy, so this is false when any parent is inactive, even if this
        /// object itself is active.
        /// </summary>
        public bool IsVisible => gameObject.activeInHierarchy;

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }
        public virtual void Hide()
        {
            gameObject?.SetActive(false);
        }

        protected override void Awake()
        {
            base.Awake();
            if (this is IMessageListener listener) UIRouter.Register(listener);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            if (this is IMessageListener listener) UIRouter.UnRegister(listener);
        }
    }
}
