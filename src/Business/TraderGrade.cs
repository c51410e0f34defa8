/*
 * String constants for the two trader grades, Premium and Normal.
 */
namespace IXNETEC.Business
{
    public class TraderGrade
    {
        public const string Premium = "Premium";

        public const string Normal = "Normal";
    }
}
