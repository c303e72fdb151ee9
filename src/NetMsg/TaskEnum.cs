/*
 * Numbers three task message kinds, GetTasksP as 0 to CompleteTaskP as 2.
 */
namespace NetMsg
{
    public enum TaskEnum
	{
		GetTasksP = 0,
		NewTaskP = 1,
		CompleteTaskP = 2,
	}
}
