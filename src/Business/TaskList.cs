/*
 * Data row pairing a task id with its task type string.
 */
namespace IXNETEC.Business
{
    public class TaskList
    {
        public int TaskId { get; set; }

        public string TaskType { get; set; }
    }
}
