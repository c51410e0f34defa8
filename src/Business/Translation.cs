/*
 * Language enum with none at 0 and seven language codes numbered 1 to 7, beside string fields for
 * only En, Zhtw and Zhcn.
 */
namespace IXNETEC.Business
{
    public class Translation
    {
        public enum Language
        {
            none = 0,
            en = 1,
            zhtw = 2,
            zhcn = 3,
            jp = 4,
            fr = 5,
            ptbr = 6,
            kr = 7
        };

        public string En { get; set; }

        public string Zhtw { get; set; }

        public string Zhcn { get; set; }
    }
}
