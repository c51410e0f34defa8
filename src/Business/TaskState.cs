/*
 * A task's state, stored as a number: 0 while started, 1 once finished.
 */
namespace IXNETEC.Business
{
    public enum TaskState
    {
        Started = 0,
        Finished = 1
    }
}
