/*
 * Three string values naming a tutorial step's progress, each equal to its identifier.
 */
namespace IXNETEC.Business
{
    public class TutorialActionType
    {
        public const string None               = "None";
		public const string Started            = "Started";
		public const string Finished           = "Finished";
    }
}
