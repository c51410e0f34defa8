/*
 * Describes one world: its id, unlock rules, investment caps, difficulty and display data, plus
 * integer constants for known world ids. Text keys and sprite names are derived from WorldMapId or
 * Location on first read and cached in private fields, so later changes to those properties are
 * not reflected. The Is checks compare Location or Difficulty as exact strings.
 */
namespace IXNETEC.Business
{
    public class WorldMap
    {
        /// <summary>
        /// Ids 1 to 5 match the cases with the same world comments in UserTraderLevel.GetLevel and
        /// UserTrader.SetLevel.
        /// </summary>
        public const int All     = 0;
		public const int US      = 1;
		public const int Japan   = 2;
		public const int Spooky  = 3;
		public const int Egypt   = 4;
		public const int England = 5;
	    public const int MaxWorld = 6;
        public const int UnlockWorldKeyAmount = 1;

        private string _locationKey;
        private string _infoInvestorDialogKey;
        private string _infoFeatureTitleKey;
        private string _infoFeatureDescriptionKey;

        public int WorldMapId { get; set; }
        public int Sequence { get; set; }
        public string Location { get; set; }

        /// <summary>
        /// Example: WorldMapId 3 yields LocationName3, and the key stays cached even if WorldMapId
        /// later changes.
        /// </summary>
        public string LocationName { get
            {
                if (_locationKey == null)
                {
                    _locationKey = string.Format("LocationName{0}", WorldMapId);
                }
                return _locationKey;
            }
        }

		public int UnlockByWorldMapIdCurrency { get; set; }
        public string UnlockCurrency { get; set; }
        public string UnlockRequirement { get; set; }
        public long UnlockAmount { get; set; }
		public long GainKeyTarget { get; set; }

        public string IconName { get; set; }

        public string Difficulty { get; set; }
        public long MinGemInvestmentCap { get; set; }
        public long MaxGemInvestmentCap { get; set; }
        public long MinTraderInvestmentCap { get; set; }
        public long MaxTraderInvestmentCap { get; set; }

        public int InitialTraderId { get; set; }
        public bool Default { get; set; }
        public bool IsHidden { get; set; }

        public string InfoInvestorDialog { get
        {
            if (_infoInvestorDialogKey == null)
            {
                _infoInvestorDialogKey = string.Format("InfoInvestorDialogue{0}", WorldMapId);
            }

            return _infoInvestorDialogKey;
        }
        }

        public string InfoFeatureTitle { get
        {
            if (_infoFeatureTitleKey == null)
            {
                _infoFeatureTitleKey = string.Format("InfoFeatureTitle{0}", WorldMapId);
            }

            return _infoFeatureTitleKey;
        }
        }
        public string InfoFeatureDescription { get
        {
            if (_infoFeatureDescriptionKey == null)
            {
                _infoFeatureDescriptionKey = string.Format("InfoFeatureDescription{0}", WorldMapId);
            }

            return _infoFeatureDescriptionKey;
        }
        }

        /// <summary>
        /// An exact, case-sensitive match, so a Location of us, or a null Location, gives false.
        /// </summary>
        public bool IsUS()
        {
            return Location == "US";
        }

        public bool IsEasy()
        {
            // Compared by value with the WorldMapDifficulty strings; any other difficulty makes
            // IsEasy, IsMedium and IsHard all false.
            return Difficulty == WorldMapDifficulty.Easy;
        }

        public bool IsMedium()
        {
            return Difficulty == WorldMapDifficulty.Medium;
        }

        public bool IsHard()
        {
            return Difficulty == WorldMapDifficulty.Hard;
        }

        /// <summary>
        /// Only US, Japan and Spooky have flag names; Egypt, England and any other id return an
        /// empty string.
        /// </summary>
        public static string GetFlagSpriteName(int worldMapId)
        {
            switch (worldMapId)
            {
                case WorldMap.US:
                    return "flag_usa";
                case WorldMap.Japan:
                    return "flag_japan";
                case WorldMap.Spooky:
                    return "flag_spooky";
                default:
                    return string.Empty;
            }
        }
        private string _coinIconSpriteName;
        /// <summary>
        /// Non-US worlds append the lowercased Location, so Japan gives icon_coin_japan and US
        /// gives icon_coin. Location must be set before the first read for non-US worlds, since
        /// ToLower runs on it.
        /// </summary>
        public string CoinIconSpriteName { get
        {
            if (_coinIconSpriteName == null)
            {
                var spriteName = "icon_coin";
                if (!IsUS())
                {
                    spriteName = string.Format("{0}_{1}", spriteName, Location.ToLower());
                }
                _coinIconSpriteName = spriteName;
            }
            return _coinIconSpriteName;
        } }

        private string _learningSpriteName;
        public string LearningIconSpriteName { get
        {
            if (_learningSpriteName == null)
            {
                // The same rule as the coin icon: Japan gives icon_learning_japan.
                var spriteName = "icon_learning";
                if (!IsUS())
                {
                    spriteName = string.Format("{0}_{1}", spriteName, Location.ToLower());
                }
                _learningSpriteName = spriteName;
            }
            return _learningSpriteName;
         } }

        private string _worldIconSpriteName;
        public string WorldIconSpriteName
        {
            get
            {
                if (_worldIconSpriteName == null)
                {
                    // Unlike the coin and learning names, US is not special-cased here: a Location
                    // of US gives icon_us.
                    _worldIconSpriteName = string.Format("icon_{0}", Location.ToLower());
                }
                return _worldIconSpriteName;
            }
        }

    }
}
