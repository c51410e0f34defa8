/*
 * Brings the local SQLite store up to date by creating the table for each user model type in one
 * transaction, then running data migrations chosen by the previous version's major and minor
 * numbers. Each migration block commits its own transaction. The version ranges overlap, so an
 * install from 1.2.x runs all three blocks in order. Any exception is logged and Rollback is
 * called on the connection.
 */
using System;
using System.Collections.Generic;
using IXNETEC.Models.DB;
using UnityEngine;

namespace Melsatra.Data
{
	/// <summary>
	/// IXNETEC SQLite database service.
	/// </summary>
	public class TTBSQLiteDatabaseService : SQLiteDatabaseService
	{
		/// <summary>
		/// previousVersion is read as major, minor, patch; for example {1, 5, 0} skips the 1.2-only
		/// block but runs the other two.
		/// </summary>
		public override void Upgrade(IList<int> previousVersion)
		{
			try
			{
				// Table creation runs on every upgrade and before the data steps, because the
				// statements below write to tables such as user_trader_level and user_world_map.
				Connection.BeginTransaction();
				Connection.CreateTable<UserAchievement>();
				Connection.CreateTable<UserBuff>();
				Connection.CreateTable<UserData>();
				Connection.CreateTable<UserDecoration>();
				Connection.CreateTable<UserDecorationTrader>();
				Connection.CreateTable<UserDecorationType>();
				Connection.CreateTable<UserInvestmentRecord>();
				Connection.CreateTable<UserMail>();
				Connection.CreateTable<UserNewsRecord>();
				Connection.CreateTable<UserPlayer>();
				Connection.CreateTable<UserPlayerInvestment>();
				Connection.CreateTable<UserPolice>();
				Connection.CreateTable<UserRecommendTrader>();
				Connection.CreateTable<UserSkill>();
				Connection.CreateTable<UserStats>();
				Connection.CreateTable<UserStoreProductBundle>();
				Connection.CreateTable<UserTapEvent>();
				Connection.CreateTable<UserTrader>();
				Connection.CreateTable<UserTraderInvestment>();
				Connection.CreateTable<UserTraderSpot>();
				Connection.CreateTable<UserTutorial>();
				Connection.CreateTable<UserPlayerCustom>();
				Connection.CreateTable<UserWorldMap>();
				Connection.CreateTable<UserTraderLevel>();
				Connection.CreateTable<UserInvestor>();
				Connection.CreateTable<UserIndexChart>();
				Connection.CreateTable<UserIndexCompany>();
				Connection.CreateTable<UserStoreProduct>();
				Connection.CreateTable<UserLendRecord>();
				Connection.CreateTable<UserLender>();
				Connection.CreateTable<UserLendChart>();
				Connection.CreateTable<UserQuest>();
				Connection.CreateTable<UserTask>();
				Connection.CreateTable<UserFacebookInvite>();
				Connection.Commit();
				
				// Any version list whose length is not three skips all data migration.
				if( previousVersion.Count == 3)
				{
					if( previousVersion[0] == 1 && previousVersion[1] == 2)
					{
						Debug.Log("upgrade from 1.2.x");
						Connection.BeginTransaction();
						
						// Rows from 1.2.x have no world map, so existing progress is assigned to
						// map 1.
						Connection.Execute("UPDATE user_data SET world_map_id = 1, user_token = 0, world_map_button_active=0;");
						Connection.Execute("UPDATE user_decoration_type SET world_map_id = 1;");
						Connection.Execute("UPDATE user_skill SET world_map_id = 1;");
						Connection.Execute("UPDATE user_tap_event SET world_map_id = 1;");
						Connection.Execute("UPDATE user_trader_investment SET world_map_id = 1, investment_type = 0;");
						Connection.Execute("UPDATE user_trader_spot SET world_map_id = 1;");
						// The two WHERE clauses are complements: 'None' and 'CoinHold' buffs get
						// map 0 and all others get map 1. Under SQL comparison rules a NULL
						// buff_type matches neither.
						Connection.Execute("UPDATE user_buff SET world_map_id = 1 WHERE buff_type != 'None' AND buff_type != 'CoinHold';");
						Connection.Execute("UPDATE user_buff SET world_map_id = 0 WHERE buff_type = 'None' OR buff_type = 'CoinHold';");
						// The trader's current level becomes its map 1 level, and maps 2 to 10
						// start at level 1.
						Connection.Execute("INSERT INTO user_trader_level (trader_id, level_wm_1, level_wm_2, level_wm_3, level_wm_4, level_wm_5, level_wm_6, level_wm_7, level_wm_8, level_wm_9, level_wm_10) SELECT trader_id, level, 1, 1, 1, 1, 1, 1, 1, 1, 1 FROM user_trader;");
						// Builds the map 1 row from user 1's coin, learning and max_profit, marked
						// as owned.
						Connection.Execute("INSERT INTO user_world_map (world_map_id, user_coin, user_learning, is_owned, player_max_coin) SELECT 1, user_coin, user_learning, 1, max_profit FROM user_data WHERE user_id = 1;");
						// Must follow the insert above, since it updates the map 1 row that the
						// insert creates.
						Connection.Execute("UPDATE user_world_map SET tap_seq_id = (SELECT sequence FROM user_tap_event WHERE user_tap_event_id = 1) WHERE world_map_id = 1;");
						Connection.Commit();
					}
					// Covers minors 2 through 9 inclusive, so a 1.2.x install reaches this block
					// right after the block above.
					if( previousVersion[0] == 1 && previousVersion[1] >= 2 && previousVersion[1] <= 9)
					{
						Connection.BeginTransaction();
						// Map 2's key flag copies map 3's ownership, then map 1's copies map 2's.
						// Both read is_owned, so the two updates do not feed into each other.
						Connection.Execute("UPDATE user_world_map SET is_key_earned = (SELECT is_owned FROM user_world_map WHERE world_map_id = 3) WHERE world_map_id = 2;");
						Connection.Execute("UPDATE user_world_map SET is_key_earned = (SELECT is_owned FROM user_world_map WHERE world_map_id = 2) WHERE world_map_id = 1;");
						// Clears the prerequisite so these two start dialogs no longer wait on
						// another tutorial.
						Connection.Execute("UPDATE user_tutorial SET require_tutorial_name = '' WHERE tutorial_name = 'JapanStartDialog' OR tutorial_name = 'SpookyStartDialog';");
						Connection.Commit();
					}
					// Any 1.x with minor 18 or lower, which also includes the 1.2 through 1.9
					// installs handled above.
					if( previousVersion[0] == 1 && previousVersion[1] <= 18)
					{
						Connection.BeginTransaction();
						// The subquery has no WHERE, so SQLite takes paid from the first
						// user_stats row it returns.
						Connection.Execute("UPDATE user_data SET remove_ads = (SELECT paid FROM user_stats);");
						Connection.Commit();
					}
				}
			}
			catch (Exception ex)
			{
				Debug.LogError("Database Upgrade error: " + ex.Message);
				Connection.Rollback();
			}
		}
	}
}
