/*
 * Plain record that pairs an invite definition with the user's invite amount and state, and raises
 * no change events.
 */
namespace IXNETEC.Business
{
    public class UserFacebookInvite
    {
        public UserFacebookInvite()
        {
        }

        public int InviteAmount { get; set; }

        public int State { get; set; }

        public FacebookInvite FacebookInvite { get; set; }
    }
}
