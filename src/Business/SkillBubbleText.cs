/*
 * Maps a skill id to a fixed speech-bubble text by switching over hard-coded ids.
 */
namespace IXNETEC.Business
{
    public class SkillBubbleText
    {
        /// <summary>
        /// Returns string.Empty for any id without a case, such as 112 or 0, so callers test for
        /// empty rather than null.
        /// </summary>
        public static string GetSkillBubbleText(int skillId)
        {
            // Starting from string.Empty is what makes the default branch return an empty string
            // instead of null.
            string result = string.Empty;

            switch (skillId)
            {
                case 105:
                    result = "Kaaa-Ching!";
                    break;
                case 106:
                    result = "Auto-Trade!";
                    break;
                case 107:
                    result = "Major Trade!";
                    break;
                case 108:
                    result = "Motivate!!";
                    break;
                case 109:
                    result = "Learn and Share!";
                    break;
                case 110:
                    result = "Inspirational Leadership!";
                    break;
                case 111:
                    result = "Holding Honor!";
                    break;
                case 114:
                    result = "Looking to the Stars!";
                    break;
                // Case order has no effect in a switch, so listing 113 after 114 changes nothing.
                case 113:
                    result = "Gem Hunter!";
                    break;
                default:
                    break;
            }
            return result;
        }
    }
}
