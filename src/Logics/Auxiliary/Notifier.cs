/*
 * Dispatch only adds a notice to a concurrent queue. Update takes one notice per call and runs the
 * single callback registered for its type, and a Lost notice also calls Gate.OnLost after that
 * callback. Separately, the class keeps notice flags as bits per AppType and tells the home page
 * when a type gets a flag or loses its last one.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Specialized;
using Logics.Gates;
using NetMsg;
using UI.HomePages;
using UI.Widgets;

namespace Logics.Auxiliary {
    public static class Notifier{
        private static readonly Action[] _event = new Action[11];

        //提示 [属性1, 属性2, 属性3, 属性4, 骑士. 恶魔. 简拜, 简拜战意. 咖啡屋. 恶魔王. 恶魔王->挑战. 惩罚. 绝灭之战. 游戏. 管理员]
        private static readonly BitVector32[] _notice = new BitVector32[15];

        private static ConcurrentQueue<Notice> _queue = new ConcurrentQueue<Notice>();

        /// <summary>
        /// Each type holds one callback, so registering again replaces the previous one.
        /// </summary>
        public static void Register(Notice type, Action action) {
            _event[(int) type] = action;
        }

        public static void UnRegister(Notice type) {
            _event[(int) type] = null;
        }

        public static void Dispatch(Notice type) {
            _queue.Enqueue(type);
        }

        public static void Update() {
            if (_queue.IsEmpty) {
                return;
            }

            if (_queue.TryDequeue(out Notice type) == false) {
                return;
            }

            _event[(int) type]?.Invoke();

            if (type == Notice.Lost) {
                Gate.OnLost();
            }
        }

        public static void Clear() {
            for (int i = 0; i < _event.Length; ++i) {
                _event[i] = null;
            }

            // A fresh queue drops pending notices without running them.
            _queue = new ConcurrentQueue<Notice>();
        }

        public static bool CheckNotice(int cfgId) => _notice[cfgId].Data != 0;

        /// <summary>
        /// BitVector32's int indexer treats its argument as a mask, so index selects bit 1 &lt;&lt;
        /// index and must be 0 to 31. For example, SetNotice(type, 3) sets bit 8. ClrNotice(type,
        /// 3) clears it and, when no other bit is left, turns the home page notice off.
        /// </summary>
        public static bool CheckNotice(AppType type, int index) => _notice[(int) type][1 << index];

        public static void SetNotice(AppType type, int index = 0) {
            _notice[(int) type][1 << index] = true;

            HomePage homePage = WindowManager.HomePage;
            if (homePage != null) {
                homePage.SetNotice((int) type, true);
            }
        }

        public static void ClrNotice(AppType type, int index = 0) {
            int cfgId = (int) type;
            _notice[cfgId][1 << index] = false;
            HomePage homePage = WindowManager.HomePage;
            if (homePage != null && _notice[cfgId].Data == 0) {
                homePage.SetNotice(cfgId, false);
            }
        }

        public static void SetNotice(bool has, AppType type, int index = 0) {
            if (has) {
                SetNotice(type, index);
            } else {
                ClrNotice(type, index);
            }
        }
    }
}
