/*
 * Models one quest task for the user, whose goal is a per-task amount times a target multiplier.
 * Finishing snaps the progress total to that goal, marks the task finished and saves it through
 * UserTaskDao. The description key is built from TaskId on first read and cached.
 */
using IXNETEC.Models;

namespace IXNETEC.Business
{
    public class UserTask
    {
        private string _taskDescKey;

        public int UserTaskId { get; set; }
        public int TaskId { get; set; }
        public QuestType QuestType { get; set; }
        public int QuestId { get; set; }
        public TaskState TaskState { get; set; }
        public double TotalAmount { get; set; }
        public int TypeId1 { get; set; }
        public int TypeId2 { get; set; }
        public double TaskAmount { get; set; }
        public double TargetAmount { get; set; }
        /// <summary>
        /// Example: TaskAmount 5 and TargetAmount 2 give 10, which ChangeToFinishState copies into
        /// TotalAmount.
        /// </summary>
        public double FinalReachAmount { get { return TaskAmount * TargetAmount; } }
        public int RefTaskGroupId { get; set; }

        public UserTask()
        {
        }

        public void ChangeToFinishState()
        {
            TaskState = TaskState.Finished;
            TotalAmount = FinalReachAmount;
            UserTaskDao.Save(this);
        }

        public string TaskDescKey
        {
            get
            {
                // Cached once, so changing TaskId after the first read keeps the old key:
                // TaskDescription3 stays even after TaskId becomes 4.
                if (_taskDescKey == null)
                {
                    _taskDescKey = string.Format("TaskDescription{0}", TaskId);
                }
                return _taskDescKey;
            }
        }
    }
}
