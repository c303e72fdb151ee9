/*
 * Caches the player's task list, loaded on first request and then kept current by server messages
 * through Dispatch. New-task and complete-task messages are ignored until the list has been
 * loaded. A later full list never replaces the first one.
 */
using Logics.Gates;
using NetWorkMsg;
using NetMsg;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace Logics.Players
{
    public class Mission : IServerModule
    {
        private List<TaskInfo> _tasks;

        #region Methods
        public void DayRefresh()
        {
        }

        public async Task<List<TaskInfo>> GetTaskAsync()
        {
            if (_tasks == null)
            {
                // The reply is discarded. The return value is the list Dispatch stored, or null if
                // none has arrived.
                var rsp = await Gate.SendAsync(new GetTasksQ(), true);
            }

            return _tasks;
        }

        public void Dispatch(TaskEnum tag, IUnPackable packable)
        {
            switch (tag)
            {
                case TaskEnum.GetTasksP:
                    if (_tasks != null)
                        return;
                    {
                        var rsp = (GetTasksP)packable;
                        _tasks = rsp.Tasks;
                    }
                    break;
                case TaskEnum.NewTaskP:
                    if (_tasks == null)
                        return;

                    // A new task starts with an empty item list.
                    _tasks.Add(new TaskInfo
                    {
                        TaskId = ((NewTaskP)packable).TaskId,
                        CfgId = ((NewTaskP)packable).CfgId,
                        HasItems = new List<TaskItem>()
                    });
                    break;

                case TaskEnum.CompleteTaskP:
                    {
                        if (_tasks == null)
                            return;

                        var p = (CompleteTaskP)packable;
                        // Only the first task with this id is removed. An unknown id changes
                        // nothing.
                        var task = _tasks.FirstOrDefault(e => e.TaskId == p.TaskId);
                        if (task != null)
                            _tasks.Remove(task);
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion
    }
}
