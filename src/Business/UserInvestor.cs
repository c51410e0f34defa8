/*
 * Holds one investor the user has: unlock state, amounts, the current action and its timers, and a
 * route made of InvestorLocationData entries. The route is kept twice, as the list and as the
 * LocationPath JSON string. ConvertLocationDataListToJsonStr rebuilds the string from the list,
 * and ConvertJsonStrToLocationDataList rebuilds the list from the string, so after changing one
 * side a caller has to run the matching method. Ratios are stored in the JSON as whole
 * percentages.
 */
using System.Collections.Generic;
using Melsatra.MailService.MiniJSON;

namespace IXNETEC.Business
{
    public class UserInvestor
    {
        public const string ActionTypeComeTransition = UserInvestorActionType.COME_TRANSITION;
        public const string ActionTypeLeaveTransition = UserInvestorActionType.LEAVE_TRANSITION;

        private bool _usedSkill;
        private List<InvestorLocationData> _investorLocationDataList;
        private string _iconStr;

        public UserInvestor()
        {
        }

        public int InvestorId { get; set; }

        public bool Unlocked { get; set; }

        public int TapSeqId { get; set; }

        public long Amount { get; set; }

        public long RequireAmount { get; set; }

        public string ActionType { get; set; }

        public float ActionRemainTime { get; set; }

        public bool NeedReset { get; set; }

        public int TargetWorldMapId { get; set; }

        public int OrgCoolDownTime { get; set; }

        public string LocationPath { get; set; }

        public Investor Investor { get; set; }

        public float LastUpdateTime { get; set; }

        public float TotalInvestTime { get; set; }

        public float InvestRemainTime { get; set; }

        public bool UsedSkill
        {
            get { return _usedSkill; }
            set { _usedSkill = value; }
        }

        /// <summary>
        /// The list is created the first time it is read, so callers never get null. There is no
        /// setter, so the list is only ever changed in place.
        /// </summary>
        public List<InvestorLocationData> InvestorLocationDataList
        {
            get
            {
                if (_investorLocationDataList == null) _investorLocationDataList = new List<InvestorLocationData>();
                return _investorLocationDataList;
            }
        }

        public void ConvertLocationDataListToJsonStr()
        {
            int[] worldMapArr = new int[InvestorLocationDataList.Count];
            int[] ratioArr = new int[InvestorLocationDataList.Count];

            for (int i = 0; i < InvestorLocationDataList.Count; i++)
            {
                worldMapArr[i] = InvestorLocationDataList[i].WorldMapId;
                // The ratio becomes an int percentage and is truncated, so 0.257 is stored as 25
                // and the round trip loses precision.
                ratioArr[i] = (int)(InvestorLocationDataList[i].Ratio * 100);
            }

            Dictionary<string, int[]> dict = new Dictionary<string, int[]>();
            dict["world_map_arr"] = worldMapArr;
            dict["ratio_arr"] = ratioArr;
            // The result is one object holding two parallel arrays, for example
            // {"world_map_arr":[3,5],"ratio_arr":[40,60]}.
            LocationPath = Json.Serialize(dict);
        }

        public void ConvertJsonStrToLocationDataList()
        {
            if (string.IsNullOrEmpty(LocationPath)) return;
            Dictionary<string, object> dict = Json.Deserialize(LocationPath) as Dictionary<string, object>;
            if (!dict.ContainsKey("world_map_arr") || !dict.ContainsKey("ratio_arr")) return;

            List<object> worldMapObjs = dict["world_map_arr"] as List<object>;
            List<object> ratioObjs = dict["ratio_arr"] as List<object>;

            // If the two arrays differ in length, the existing list is left untouched. Otherwise
            // the list is cleared and refilled, so the string fully replaces the previous route.
            if (worldMapObjs.Count != ratioObjs.Count) return;
            InvestorLocationDataList.Clear();

            for (int i = 0; i < worldMapObjs.Count; i++)
            {
                // Convert.ToInt32 accepts whichever numeric type the parser produced. Percentages
                // are scaled back to fractions, so 60 becomes 0.6.
                InvestorLocationDataList.Add(new InvestorLocationData()
                {
                    WorldMapId = System.Convert.ToInt32( worldMapObjs[i]),
                    Ratio = System.Convert.ToInt32( ratioObjs[i]) * 0.01f
                });
            }
        }

        public string DisplayIconStr
        {
            get
            {
                // The name is built once and then cached: an InvestorId of 3 gives
                // "investor_03_head_front_2". Changing InvestorId after the first read does not
                // change the cached string.
                if (_iconStr == null)
                    _iconStr = string.Format("investor_0{0}_head_front_2", InvestorId);
                return _iconStr;
            }
        }
    }
}
