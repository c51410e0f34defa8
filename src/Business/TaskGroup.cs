/*
 * Data row placing TaskId in GroupId, with a type string, two ids TypeId1 and TypeId2, and a float
 * task amount.
 */
namespace IXNETEC.Business
{
    public class TaskGroup
    {
        public int TaskGroupId { get; set; }

        public int GroupId { get; set; }

        public int TaskId { get; set; }

        public string Type { get; set; }

        public int TypeId1 { get; set; }

        public int TypeId2 { get; set; }

        public float TaskAmount { get; set; }
    }
}
