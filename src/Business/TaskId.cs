namespace IXNETEC.Business
{
    /// <summary>
    /// Quest goal kinds; the numbers are the TaskId of TaskGroup rows and of the
    /// "TaskDescription{n}" and "quest_icon_{n}" keys. TypeId1 names the target where a goal has
    /// one: investor (2, 3), player investment (4, 5, 7), trader (13, 22, 30; 0 = any trader for
    /// 30), skill (16-18), decoration (19), player custom (20, female in TypeId2), world map (24,
    /// 25, 29), index company (28), trader rank (36).
    /// </summary>
    public enum TaskId
    {
        GetBossTap = 1,
        GetInvestor = 2,
        GetInvestorPlayerSkill = 3,
        BuyPlayerInvestment = 4,
        SellPlayerInvestment = 5,
        ProfitPlayerInvestment = 6,
        UnlockPlayerInvestment = 7,
        UpgradeStockLicense = 8,
        UpgradeBondLicense = 9,
        UpgradeArtifactLicense = 10,
        HireNewTrader = 11,
        HirePremiumTrader = 12,
        UpgradeTrader = 13,
        UpgradeAnyTrader = 14,
        UpgradeMaxTrader = 15,
        UsePlayerSkill = 16,
        UnlockPlayerSkill = 17,
        UpgradePlayerSkill = 18,
        HaveDecoration = 19,
        HavePlayerCustom = 20,
        ProfitAllTraderInvestment = 21,
        ProfitTraderInvestment = 22,
        RecoverTraderInvestment = 23,
        HaveCoins = 24,
        UnlockWorld = 25,
        ProfitMarginalTrading = 26,
        ProfitIndexTrading = 27,
        UnlockIndexCompany = 28,
        MakeCoinsPercentage = 29,
        InvestTraderInvestment = 30,
        HaveLevelTraders10 = 31,
        HaveLevelTraders20 = 32,
        HaveLevelTraders30 = 33,
        HaveLevelTraders40 = 34,
        HaveLevelTraders50 = 35,
        ProfitTraderInvestmentByRank = 36
    }
}
