/*
 * Frame opened for an App: Show awaits the per-window CheckSynchronized hook, then shows itself,
 * becomes WindowManager's current window and calls OnRefresh. OnDisable stamps the hide time so
 * that WindowManager can destroy the window once it has stayed hidden long enough.
 */
using System;
using System.Threading.Tasks;
using Auxiliary.Algorithm;
using Auxiliary.Attribute;
using Logics;
using Logics.Gates;
using Logics.Players;
using NetMsg;
using UnityEngine;

namespace UI.Widgets
{

    /// <summary>
    /// 屏幕窗口
    /// </summary>
    public class Window : Frame
    {

        /// <summary>
        /// 隐藏时间戳
        /// </summary>
        private float _hideTimeStamp;

        protected override void Awake()
        {
            base.Awake();
            // float.MaxValue means not hidden, so CheckDestory stays false.
            _hideTimeStamp = float.MaxValue;
        }


        /// <summary>
        /// 显示窗口
        /// </summary>
        public async void Show(App app)
        {
            //取消可能存在的超时隐藏逻辑
            _hideTimeStamp = float.MaxValue;
            
            // The window stays hidden until the subclass's synchronization finishes.
            await CheckSynchronized(app);


            Show();
            WindowManager.Show(this);
            OnRefresh(app);
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _hideTimeStamp = Time.time;
        }

        /// <summary>
        /// 检查是否应该销毁
        /// </summary>
        /// <returns></returns>
        public virtual bool CheckDestory()
        {
            // If the window was hidden at t=100 with WaitTime 30, this turns true once Time.time
            // reaches 130.
            return Time.time - Gate.GateCfg.Cont.WaitTime >= _hideTimeStamp;
        }

        protected virtual async Task CheckSynchronized(App app) { await 0; }

        protected virtual void OnRefresh(App app) {}
    }
}
