/*
 * Holds one quest and its user tasks, indexed three ways: by user task id, by task group id and by
 * task id. AddUserTask fills the first two maps, and RemoveTaskRef deletes through the group map.
 * GetUserTaskIdByTaskId and TaskIdExist build cached views from the tasks present when they are
 * first read. StartQuest resets every task and saves each one before the quest itself.
 * CheckChangeToFinishState moves a started quest to Finished once every task has finished, and
 * IsQuestCanGetReward checks for that state.
 */
using System.Collections.Generic;
using System.Linq;
using IXNETEC.Models;

namespace IXNETEC.Business {
    public class UserQuest {
        public int QuestId { get; set; }

        public QuestType QuestType { get; set; }

        public QuestState QuestState { get; set; }

        public Quest Quest { get; set; }


        private Dictionary<int, UserTask> _userTaskDictionary;

        //TaskGroupId to UserTaskId
        private Dictionary<int, int> _taskGroupIdToUserTaskIdDictionary;
        private Dictionary<int, List<int>> _taskIdToUserTaskIdList;

        /// <summary>
        /// Each map is created on first access, so members can use them on a fresh instance without
        /// null checks.
        /// </summary>
        private Dictionary<int, UserTask> UserTaskDictionary {
            get {
                if (_userTaskDictionary == null) {
                    _userTaskDictionary = new Dictionary<int, UserTask>();
                }
                return _userTaskDictionary;
            }
        }

        private Dictionary<int, int> TaskGroupIdToUserTaskIdDictionary {
            get {
                if (_taskGroupIdToUserTaskIdDictionary == null) {
                    _taskGroupIdToUserTaskIdDictionary = new Dictionary<int, int>();
                }
                return _taskGroupIdToUserTaskIdDictionary;
            }
        }

        private Dictionary<int, List<int>> TaskIdToUserTaskIdList {
            get {
                if (_taskIdToUserTaskIdList == null) {
                    _taskIdToUserTaskIdList = new Dictionary<int, List<int>>();
                }
                return _taskIdToUserTaskIdList;
            }
        }

        public List<int> GetUserTaskIdByTaskId(int taskId) {
            if (!TaskIdToUserTaskIdList.ContainsKey(taskId)) {
                // Computed once per task id from the tasks present at that moment. Later calls
                // return the same cached list object, and AddUserTask and RemoveTaskRef do not
                // update it.
                TaskIdToUserTaskIdList[taskId] = UserTaskDictionary.Values.Where(x => x.TaskId == taskId).Select(x => x.UserTaskId).ToList();
            }
            return TaskIdToUserTaskIdList[taskId];
        }

        public void AddUserTask(UserTask ut) {
            // A task with an existing UserTaskId replaces the old one. A second task with the same
            // RefTaskGroupId moves the group mapping to the new task, while the earlier task stays
            // in the id map.
            UserTaskDictionary[ut.UserTaskId] = ut;
            TaskGroupIdToUserTaskIdDictionary[ut.RefTaskGroupId] = ut.UserTaskId;
        }


        public UserTask GetUserTask(int userTaskId) {
            if (UserTaskDictionary.ContainsKey(userTaskId)) {
                return UserTaskDictionary[userTaskId];
            }
            return null;
        }

        public UserTask GetUserTaskByTaskGroupId(int taskGroupId) {
            if (TaskGroupIdToUserTaskIdDictionary.ContainsKey(taskGroupId)) {
                var userTaskId = TaskGroupIdToUserTaskIdDictionary[taskGroupId];
                if (UserTaskDictionary.ContainsKey(userTaskId)) {
                    return UserTaskDictionary[userTaskId];
                }
            }
            return null;
        }


        /// <summary>
        /// Does nothing for an unknown group; otherwise it removes the group mapping and the task
        /// it points to.
        /// </summary>
        public void RemoveTaskRef(int taskGroupId) {
            if (TaskGroupIdToUserTaskIdDictionary.ContainsKey(taskGroupId)) {
                var userTaskId = TaskGroupIdToUserTaskIdDictionary[taskGroupId];
                TaskGroupIdToUserTaskIdDictionary.Remove(taskGroupId);
                if (UserTaskDictionary.ContainsKey(userTaskId)) {
                    UserTaskDictionary.Remove(userTaskId);
                }
            }
        }

        public int[] GetTaskGroupIdList() {
            // Copies the keys, so the caller can keep the array while tasks are added or removed.
            return TaskGroupIdToUserTaskIdDictionary.Keys.ToArray();
        }

        public IEnumerable<UserTask> AllUserTask {
            get { return UserTaskDictionary.Values; }
        }

        public void StartQuest() {
            QuestState = QuestState.Started;
            // Every task is set to Started with TotalAmount 0 and saved, and only then is the
            // quest saved.
            foreach (var item in AllUserTask) {
                item.TaskState = TaskState.Started;
                item.TotalAmount = 0;
                UserTaskDao.Save(item);
            }
            UserQuestDao.Save(this);
        }

        public bool CheckChangeToFinishState() {
            if (QuestState == QuestState.Started) {
                // With no tasks the loop never returns false, so an empty started quest finishes
                // at once.
                foreach (var item in UserTaskDictionary.Values) {
                    if (item.TaskState != TaskState.Finished) {
                        return false;
                    }
                }
                QuestState = QuestState.Finished;
                UserQuestDao.Save(this);
                // Returns true only on the call that makes the transition; later calls see
                // Finished and return false.
                return true;
            }
            return false;
        }

        public bool IsQuestCanGetReward() {
            return QuestState == QuestState.Finished;
        }

        private HashSet<int> _taskIdExist;

        public HashSet<int> TaskIdExist {

            get {
                // Built once on first read, so tasks added afterwards are not reflected.
                if (_taskIdExist == null) {
                    _taskIdExist = new HashSet<int>();
                    foreach (var item in UserTaskDictionary.Values) {
                        if (!_taskIdExist.Contains(item.TaskId)) {
                            _taskIdExist.Add(item.TaskId);
                        }
                    }
                }
                return _taskIdExist;
            }
        }

        private string _questTitleKey;

        public string QuestTitleKey {
            get {
                if (_questTitleKey == null) {
                    // Cached on first read; for example, QuestId 7 gives "MainQuestTitle7".
                    // Changing QuestId afterwards leaves the key unchanged.
                    _questTitleKey = string.Format("MainQuestTitle{0}", QuestId);
                }
                return _questTitleKey;
            }
        }
    }
}
