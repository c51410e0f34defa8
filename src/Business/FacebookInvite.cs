/*
 * One settable invite count with no logic.
 */
namespace IXNETEC.Business
{
    public class FacebookInvite
    {
        public int InviteAmount { get; set; }
    }
}
