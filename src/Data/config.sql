-- Config data of a new save: every table the config DAOs read (names as in IXNETEC.Models.DB)
-- and the rows a new game starts from. The database service runs this once, in one transaction,
-- when it creates the save.

CREATE TABLE achievement (achievement_id INTEGER PRIMARY KEY, social_achievement_id TEXT, title TEXT, rating INTEGER, achievement_type TEXT, icon TEXT, background_icon TEXT, amount INTEGER, reward_type TEXT, reward_amount INTEGER, new_player_only INTEGER, achievement_title_id TEXT);
CREATE TABLE bubble_text (bubble_text_id INTEGER PRIMARY KEY, bubble_text_key TEXT, bubble_text_type TEXT, bubble_character_type TEXT, trader_id INTEGER, text TEXT);
CREATE TABLE daily_bonus (daily_bonus_id INTEGER PRIMARY KEY, group_id INTEGER, day INTEGER, reward_type TEXT, reward_id INTEGER, reward_id_female INTEGER, reward_amount INTEGER);
CREATE TABLE decoration (decoration_id INTEGER PRIMARY KEY, name TEXT, sell_dialog TEXT, decoration_type TEXT, image TEXT, currency_type TEXT, currency_amount INTEGER, earn_currency_type TEXT, earn_currency_amount INTEGER, earn_cooldown_time INTEGER, decoration_trader_chance REAL, min_discount REAL, max_discount REAL, trader_only INTEGER, new_player_only INTEGER, "default" INTEGER, world_map_id INTEGER, theme_id INTEGER, skill_id INTEGER, skill_amount REAL, skill_rank INTEGER);
CREATE TABLE default_period_count (total_payment_count INTEGER, payment_count INTEGER);
CREATE TABLE event_gacha (event_id INTEGER, item_id INTEGER, item_type TEXT, item_rare_type TEXT, chance REAL);
CREATE TABLE event_store_product (event_id INTEGER, type INTEGER, store_product_id INTEGER);
CREATE TABLE facebook_invite (invite_amount INTEGER PRIMARY KEY);
CREATE TABLE general_config (actual_buffer REAL, ads_gem_cooldown_time INTEGER, base_trader_gem_trade_chance REAL, coin_getcha_duplicate_learning INTEGER, decoration_trader_cooldown_time INTEGER, decoration_trader_max_coin_multiplier REAL, decoration_trader_period INTEGER, distinct_trader_count INTEGER, event_gacha_unique_min INTEGER, event_gacha_unique_max INTEGER, event_start_gacha_requirement INTEGER, first_starter_bundle INTEGER, five_star_gem_gacha_duplicate_token INTEGER, four_star_gem_gacha_duplicate_token INTEGER, gem_getcha_duplicate_learning INTEGER, gem_tap_count_min INTEGER, gem_tap_count_max INTEGER, index_chart_refresh_interval INTEGER, index_trading_refresh_learning_cost_per_minute INTEGER, index_trading_success_count INTEGER, index_trading_success_token_reward INTEGER, learning_tap_count_min INTEGER, learning_tap_count_max INTEGER, lend_chart_refresh_interval INTEGER, lend_success_count INTEGER, lend_success_token_reward INTEGER, mail_coin_cap INTEGER, mail_coin_min_value INTEGER, mail_cooldown_time INTEGER, min_default_rate REAL, max_default_rate REAL, max_trade_chance REAL, max_trader_spot INTEGER, news_cooldown_time INTEGER, offline_vault_cap_percentage REAL, player_disable_period INTEGER, quest_refresh_time REAL, recommend_trader_cooldown_time INTEGER, recommend_trader_period INTEGER, tap_event_duration INTEGER, tap_event_learning_multiplier REAL, token_gacha_duplicate_gem INTEGER, token_tap_count_min INTEGER, token_tap_count_max INTEGER);
CREATE TABLE historical_default_config (historical_default_rate REAL, default_rate REAL);
CREATE TABLE index_chart_pattern (pattern_id INTEGER, pattern_type TEXT, index_price INTEGER, pattern_count INTEGER, price_flat_chance REAL, price_rise_chance REAL, change_price_unit INTEGER, max_unit_change INTEGER);
CREATE TABLE index_company (index_company_id INTEGER PRIMARY KEY, company_name TEXT, company_description TEXT, icon TEXT, unlock_currency_type TEXT, unlock_amount INTEGER, price_multiplier REAL, max_lot INTEGER, cooldown_time INTEGER, upgrade_skill_id INTEGER);
CREATE TABLE index_recommendation_config (index_recommendation_config_id INTEGER PRIMARY KEY, index_company_id INTEGER, index_trading_price INTEGER, target_index_price INTEGER, target_price_refresh_count INTEGER, appear_chance REAL, win_bonus REAL, high_bonus REAL, low_bonus REAL, bonus_currency_type TEXT);
CREATE TABLE initial_config (first_getcha_trader_id INTEGER, initial_coin INTEGER, initial_gem INTEGER, initial_learning INTEGER, initial_tap_event_require_amount INTEGER, initial_trader_investment_profit_count INTEGER, world_map_id INTEGER);
CREATE TABLE interest_default_config (lender_class_type INTEGER, lend_period TEXT, interest_rate INTEGER, min_default_rate REAL, max_default_rate REAL);
CREATE TABLE investor (investor_id INTEGER PRIMARY KEY, investor_name_key TEXT, unlock_world_map_id INTEGER, min_tap_event_jump INTEGER, max_tap_event_jump INTEGER);
CREATE TABLE lend_chart_pattern (pattern_id INTEGER, pattern_type TEXT, index_price INTEGER, pattern_count INTEGER, price_flat_chance REAL, price_rise_chance REAL, change_price_unit INTEGER, max_unit_change INTEGER);
CREATE TABLE lender (lender_id INTEGER PRIMARY KEY, lender_name TEXT, lender_class_type INTEGER, lend_period TEXT, display_chance REAL);
CREATE TABLE lender_class_type_unlock (lender_class_type INTEGER PRIMARY KEY, lender_class_name TEXT, lender_class_description TEXT, requirement_type TEXT, requirement_amount INTEGER);
CREATE TABLE lender_config (lender_class_type INTEGER, lend_period TEXT, currency TEXT, investment_cap INTEGER, min_lend_amount INTEGER, min_period_count INTEGER, max_period_count INTEGER, min_lend_portion REAL, max_lend_portion REAL, interest_return_period INTEGER);
CREATE TABLE lender_refresh (popularity INTEGER PRIMARY KEY, refresh_time REAL);
CREATE TABLE mail (mail_id INTEGER PRIMARY KEY, mail_type TEXT, amount REAL, duration INTEGER, chance REAL, "unique" INTEGER, watch_ads INTEGER);
CREATE TABLE news (news_id INTEGER PRIMARY KEY, news_type TEXT, investment_id INTEGER, price_change_factor INTEGER);
CREATE TABLE news_config (news_type TEXT PRIMARY KEY, chance REAL);
CREATE TABLE player_custom (player_custom_id INTEGER PRIMARY KEY, type TEXT, gender TEXT, image_name TEXT, item_name TEXT, sequence INTEGER, skill_id INTEGER, skill_amount REAL, skill_rank INTEGER, unlock_type TEXT, unlock_value TEXT);
CREATE TABLE player_investment (player_investment_id INTEGER PRIMARY KEY, investment_name TEXT, icon TEXT, investment_type TEXT, world_map_id INTEGER, min_price REAL, max_price REAL, change_price_unit REAL, lot INTEGER, max_lot INTEGER, investment_refresh_time INTEGER, unlock_currency_type TEXT, unlock_currency_amount INTEGER);
CREATE TABLE player_investment_pattern (player_investment_pattern_id INTEGER PRIMARY KEY, investment_id INTEGER, pattern INTEGER, count INTEGER, accuracy REAL, change_price_bound INTEGER);
CREATE TABLE police_config (trader_count INTEGER PRIMARY KEY, police_standby_count INTEGER, police_active_min_count INTEGER, police_active_max_count INTEGER, police_leave_min_count INTEGER, police_leave_max_count INTEGER, bribery_min_coin_portion REAL, bribery_max_coin_portion REAL, bribery_min_success_chance REAL, bribery_max_success_chance REAL, jail_time INTEGER);
CREATE TABLE quest (quest_id INTEGER PRIMARY KEY, quest_type INTEGER, task_group_id INTEGER, prerequisite_quest_id INTEGER, location INTEGER, coin_unlock INTEGER, reward_type TEXT, reward_amount INTEGER, reward_amount_2 INTEGER);
CREATE TABLE skill (skill_id INTEGER PRIMARY KEY, skill_type TEXT, display_location TEXT, name TEXT, description TEXT, icon TEXT, require_skill_id INTEGER, require_skill_level INTEGER);
CREATE TABLE skill_upgrade (skill_upgrade_id INTEGER PRIMARY KEY, skill_id INTEGER, level INTEGER, currency_type TEXT, currency_cost INTEGER, amount REAL, duration INTEGER, cooldown_time INTEGER);
CREATE TABLE start_bundle_seq (store_product_id INTEGER PRIMARY KEY, next_buy_id INTEGER, next_not_buy_id INTEGER, bought_type INTEGER, not_bought_type INTEGER);
CREATE TABLE store_product (store_product_id INTEGER PRIMARY KEY, product_type TEXT, duration INTEGER, amount INTEGER, bonus TEXT, sku TEXT, purchase_type TEXT, purchase_cost REAL, icon TEXT, bundle_duration INTEGER, bundle_value TEXT, sequence INTEGER, is_enabled INTEGER, purchase_cooldown INTEGER, tab INTEGER, remove_ads INTEGER, bonus_percentage REAL, bonus_sku TEXT);
CREATE TABLE store_product_bundle (store_product_bundle_id INTEGER PRIMARY KEY, store_product_id INTEGER, currency_type TEXT, amount INTEGER, trader_id INTEGER, decoration_id INTEGER);
CREATE TABLE tap_event_new (tap_event_new_id INTEGER PRIMARY KEY, coin_tap_requirement INTEGER, max_jump_bound INTEGER, min_rand_cooldown_time INTEGER, max_rand_cool_down_time REAL);
CREATE TABLE tap_sequence (tap_sequence_id INTEGER PRIMARY KEY, sequence INTEGER, gem_min_tap_count INTEGER, gem_max_tap_count INTEGER, token_min_tap_count INTEGER, token_max_tap_count INTEGER, gem_reward_amount INTEGER, token_reward_amount INTEGER);
CREATE TABLE task_group (task_group_id INTEGER PRIMARY KEY, group_id INTEGER, task_id INTEGER, type TEXT, type_id_1 INTEGER, type_id_2 INTEGER, task_amount REAL);
CREATE TABLE trader (trader_id INTEGER PRIMARY KEY, trader_type TEXT, trader_grade TEXT, trader_rank INTEGER, platform TEXT, body TEXT, max_level INTEGER, base_accuracy REAL, base_earn_coin INTEGER, earn_coin_period INTEGER, earn_learning_period INTEGER, frenzy_coin_per_second INTEGER, getcha_chance REAL, trade_success_reward_chance REAL, trade_success_reward_currency_type TEXT, trade_success_reward_currency_amount INTEGER, trade_success_learning_multiplier REAL, trade_fail_learning_multiplier REAL, trade_fail_disable_period INTEGER, movement_speed REAL, teleport INTEGER, recommend_gem INTEGER, unlock_world_map_id INTEGER);
CREATE TABLE trader_config (trader_config_id INTEGER PRIMARY KEY, active_trader_count INTEGER, next_buy_recommend_time INTEGER, next_sell_recommend_time INTEGER, trader_sleep_cooldown_time INTEGER, premium_frenzy_chance REAL, normal_frenzy_chance REAL, investor_tap_event_add INTEGER, marginal_trade_cool_down_time REAL);
CREATE TABLE trader_dialog (trader_dialog_id INTEGER PRIMARY KEY, trader_id INTEGER, trader_dialog_type TEXT, dialog TEXT);
CREATE TABLE trader_getcha (trader_getcha_id INTEGER PRIMARY KEY, currency_type TEXT, trader_rank INTEGER, chance REAL);
CREATE TABLE trader_getcha_config (trader_getcha_config_id INTEGER PRIMARY KEY, coin_getcha_count INTEGER, trader_getcha_coin INTEGER, world_map_id INTEGER);
CREATE TABLE trader_investment (trader_investment_id INTEGER PRIMARY KEY, icon TEXT, investment_type TEXT, currency_type TEXT, max_price REAL, min_price REAL, change_price_unit REAL, lot INTEGER, max_total_price INTEGER, max_total_price_reduce_portion REAL, investment_recommend_time INTEGER, world_map_id INTEGER, tid TEXT);
CREATE TABLE trader_investment_config (trader_investment_config_id INTEGER PRIMARY KEY, investment_type TEXT, currency_type TEXT, trader_rank INTEGER, buy_accuracy REAL, buy_change_price_unit_multiplier INTEGER, sell_accuracy REAL, sell_change_price_unit_multiplier INTEGER, investment_duration INTEGER, min_portion REAL, max_portion REAL, min_marginal_portion REAL, max_marginal_portion REAL, recover_gem INTEGER, world_map_id INTEGER, coin_portion_buy_multiplier REAL, coin_portion_sell_multiplier REAL);
CREATE TABLE trader_skill (trader_skill_id INTEGER PRIMARY KEY, trader_id INTEGER, skill_id INTEGER, skill_unlock_level INTEGER, amount REAL);
CREATE TABLE trader_upgrade (trader_upgrade_id INTEGER PRIMARY KEY, trader_rank INTEGER, level INTEGER, earn_coin INTEGER, accuracy REAL, upgrade_currency_type TEXT, upgrade_currency_cost INTEGER, world_map_id INTEGER);
CREATE TABLE translation_new (translation_id INTEGER PRIMARY KEY, "key" TEXT, eng TEXT, cn TEXT, zh TEXT, jp TEXT, fr TEXT, ptbr TEXT, kr TEXT);
CREATE TABLE world_map (world_map_id INTEGER PRIMARY KEY, sequence INTEGER, location TEXT, unlock_by_world_map_id_currency INTEGER, unlock_currency TEXT, unlock_requirement TEXT, unlock_amount INTEGER, gain_key_target INTEGER, icon_name TEXT, difficulty TEXT, min_gem_investment_cap INTEGER, max_gem_investment_cap INTEGER, min_trader_investment_cap INTEGER, max_trader_investment_cap INTEGER, initial_trader_id INTEGER, "default" INTEGER, is_hidden INTEGER);

-- World maps: 1 US is owned at start; 2, 3 and 5 are unlocked with one key each; 4 is not open yet.
INSERT INTO world_map VALUES
(1, 1, 'US',      0, 'Coin',   'Key',    0, 1000000,  'icon_region_us',      'Easy',   5, 20,  1000,  20000,  0,   1, 0),
(2, 2, 'Japan',   1, 'Coin',   'Key',    1, 2000000,  'icon_region_japan',   'Medium', 5, 30,  2000,  50000,  201, 0, 0),
(3, 3, 'Spooky',  2, 'Coin',   'Key',    1, 5000000,  'icon_region_spooky',  'Medium', 5, 40,  5000,  100000, 301, 0, 0),
(4, 4, 'Egypt',   3, 'Locked', 'Locked', 1, 10000000, 'icon_region_egypt',   'Hard',   5, 50,  10000, 200000, 0,   0, 0),
(5, 5, 'England', 3, 'Coin',   'Key',    1, 10000000, 'icon_region_england', 'Hard',   5, 50,  10000, 200000, 501, 0, 0);

INSERT INTO initial_config VALUES (1, 1000, 50, 0, 50, 3, 1);

INSERT INTO general_config VALUES (
  0.2,     -- actual_buffer
  600,     -- ads_gem_cooldown_time
  0.1,     -- base_trader_gem_trade_chance
  20,      -- coin_getcha_duplicate_learning
  180,     -- decoration_trader_cooldown_time
  0.5,     -- decoration_trader_max_coin_multiplier
  120,     -- decoration_trader_period
  2,       -- distinct_trader_count
  3, 6,    -- event_gacha_unique_min, _max
  10,      -- event_start_gacha_requirement (tokens)
  31,      -- first_starter_bundle
  20, 10,  -- five_star / four_star gem gacha duplicate token
  50,      -- gem_getcha_duplicate_learning
  80, 120, -- gem_tap_count_min, _max
  30,      -- index_chart_refresh_interval
  5,       -- index_trading_refresh_learning_cost_per_minute
  3, 5,    -- index_trading_success_count, _token_reward
  10, 20,  -- learning_tap_count_min, _max
  30,      -- lend_chart_refresh_interval
  3, 5,    -- lend_success_count, _token_reward
  1000000, 100, 60, -- mail_coin_cap, mail_coin_min_value, mail_cooldown_time
  0.01, 0.9, -- min_default_rate, max_default_rate
  0.95,    -- max_trade_chance
  6,       -- max_trader_spot
  20,      -- news_cooldown_time
  10,      -- offline_vault_cap_percentage
  5,       -- player_disable_period
  600,     -- quest_refresh_time
  180, 120, -- recommend_trader_cooldown_time, _period
  20, 0.5, -- tap_event_duration, tap_event_learning_multiplier
  5,       -- token_gacha_duplicate_gem
  150, 250 -- token_tap_count_min, _max
);

-- Traders. 107 is the easter egg reward, 601 and 602 are event items, 201/301/501 come with their world.
INSERT INTO trader VALUES
(1,   'Trader', 'Normal',  1, '', 'n01', 10, 0.50, 5,  5, 10, 2, 0.3, 0.1, 'Gem', 1, 0.2, 0.1, 10, 1.0, 0, 0,  0),
(2,   'Trader', 'Normal',  1, '', 'n02', 10, 0.50, 5,  5, 10, 2, 0.3, 0.1, 'Gem', 1, 0.2, 0.1, 10, 1.0, 0, 0,  0),
(3,   'Trader', 'Normal',  2, '', 'n03', 10, 0.55, 10, 5, 10, 3, 0.2, 0.1, 'Gem', 1, 0.2, 0.1, 10, 1.0, 0, 0,  0),
(4,   'Trader', 'Normal',  2, '', 'n04', 10, 0.55, 10, 5, 10, 3, 0.2, 0.1, 'Gem', 1, 0.2, 0.1, 10, 1.0, 0, 0,  0),
(5,   'Trader', 'Normal',  3, '', 'n05', 10, 0.60, 15, 5, 10, 4, 0.1, 0.1, 'Gem', 1, 0.2, 0.1, 10, 1.0, 0, 0,  0),
(6,   'Trader', 'Normal',  3, '', 'n06', 10, 0.60, 15, 5, 10, 4, 0.1, 0.1, 'Gem', 1, 0.2, 0.1, 10, 1.0, 0, 0,  0),
(101, 'Trader', 'Premium', 4, '', 'p01', 10, 0.65, 20, 5, 8,  5, 0.1, 0.2, 'Gem', 2, 0.3, 0.1, 8,  1.2, 0, 30, 0),
(102, 'Trader', 'Premium', 4, '', 'p02', 10, 0.65, 20, 5, 8,  5, 0.1, 0.2, 'Gem', 2, 0.3, 0.1, 8,  1.2, 0, 30, 0),
(103, 'Trader', 'Premium', 5, '', 'p03', 10, 0.70, 30, 5, 8,  6, 0.1, 0.2, 'Gem', 3, 0.3, 0.1, 8,  1.2, 0, 60, 0),
(104, 'Trader', 'Premium', 5, '', 'p04', 10, 0.70, 30, 5, 8,  6, 0.1, 0.2, 'Gem', 3, 0.3, 0.1, 8,  1.2, 0, 0,  0),
(105, 'Trader', 'Premium', 4, '', 'p05', 10, 0.65, 20, 5, 8,  5, 0.1, 0.2, 'Gem', 2, 0.3, 0.1, 8,  1.2, 0, 0,  0),
(106, 'Trader', 'Premium', 5, '', 'p06', 10, 0.70, 30, 5, 8,  6, 0.1, 0.2, 'Gem', 3, 0.3, 0.1, 8,  1.2, 0, 0,  0),
(107, 'Trader', 'Premium', 5, '', 'p07', 10, 0.75, 35, 5, 8,  7, 0.0, 0.2, 'Gem', 3, 0.3, 0.1, 8,  1.5, 1, 0,  0),
(201, 'Trader', 'Normal',  3, '', 'j01', 10, 0.60, 15, 5, 10, 4, 0.1, 0.1, 'Gem', 1, 0.2, 0.1, 10, 1.0, 0, 0,  2),
(301, 'Trader', 'Normal',  3, '', 's01', 10, 0.60, 15, 5, 10, 4, 0.1, 0.1, 'Gem', 1, 0.2, 0.1, 10, 1.0, 0, 0,  3),
(501, 'Trader', 'Normal',  3, '', 'e01', 10, 0.60, 15, 5, 10, 4, 0.1, 0.1, 'Gem', 1, 0.2, 0.1, 10, 1.0, 0, 0,  5),
(601, 'Trader', 'Premium', 4, '', 'v01', 10, 0.65, 20, 5, 8,  5, 0.0, 0.2, 'Gem', 2, 0.3, 0.1, 8,  1.2, 0, 0,  0),
(602, 'Trader', 'Premium', 5, '', 'v02', 10, 0.70, 30, 5, 8,  6, 0.0, 0.2, 'Gem', 3, 0.3, 0.1, 8,  1.2, 0, 0,  0);

-- One skill per trader; amounts are percents except 217, 218, 228 and 238.
INSERT INTO trader_skill (trader_id, skill_id, skill_unlock_level, amount) VALUES
(1, 201, 1, 10), (2, 202, 1, 20), (3, 203, 1, 10), (4, 205, 1, 5), (5, 208, 1, 20), (6, 219, 1, 5),
(101, 204, 1, 10), (102, 216, 1, 20), (103, 217, 1, 1), (104, 211, 1, 10), (105, 221, 1, 10),
(106, 223, 1, 10), (107, 212, 1, 50), (201, 228, 1, 0.6), (301, 238, 1, 0.5), (501, 226, 1, -10),
(601, 215, 1, 20), (602, 218, 1, 1);

-- Levels 1-10 of every rank on worlds 1-5; the cost is paid to reach that level.
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 10)
INSERT INTO trader_upgrade (trader_rank, level, earn_coin, accuracy, upgrade_currency_type, upgrade_currency_cost, world_map_id)
SELECT r.i, l.i, 2 * r.i * (l.i - 1) * w.i, 0.02 * (l.i - 1), 'Coin', CASE WHEN l.i = 1 THEN 0 ELSE 20 * r.i * l.i * l.i * w.i * w.i END, w.i
FROM n w, n r, n l WHERE w.i <= 5 AND r.i <= 5 ORDER BY w.i, r.i, l.i;

INSERT INTO trader_config (active_trader_count, next_buy_recommend_time, next_sell_recommend_time, trader_sleep_cooldown_time, premium_frenzy_chance, normal_frenzy_chance, investor_tap_event_add, marginal_trade_cool_down_time) VALUES
(0, 10, 5, 60, 0.2, 0.1, 0, 60),
(1, 10, 5, 60, 0.2, 0.1, 0, 60),
(2, 8,  5, 50, 0.2, 0.1, 1, 60),
(3, 6,  4, 40, 0.2, 0.1, 1, 60);

-- Draw chances per currency; each list sums a little over 1 so that a draw always lands.
INSERT INTO trader_getcha (currency_type, trader_rank, chance) VALUES
('Coin', 1, 0.6), ('Coin', 2, 0.3), ('Coin', 3, 0.2),
('Gem', 3, 0.5), ('Gem', 4, 0.4), ('Gem', 5, 0.2);

-- The coin price of the next coin draw by the number of coin draws made; the last row covers the rest.
INSERT INTO trader_getcha_config (coin_getcha_count, trader_getcha_coin, world_map_id) VALUES
(0, 100, 0), (1, 300, 0), (2, 1000, 0), (3, 3000, 0), (4, 10000, 0);

WITH t(type) AS (VALUES ('Buy'), ('SellProfit'), ('SellLoss'))
INSERT INTO trader_dialog (trader_id, trader_dialog_type, dialog)
SELECT trader_id, type, 'Trader' || type || trader_id FROM trader, t ORDER BY trader_id;

-- Tap events: an investor raises the event id as the player keeps up.
INSERT INTO tap_event_new VALUES
(1, 50, 3, 30, 60), (2, 100, 3, 30, 60), (3, 200, 3, 40, 80), (4, 400, 3, 40, 80), (5, 800, 3, 60, 120),
(6, 1500, 3, 60, 120), (7, 3000, 3, 60, 120), (8, 6000, 3, 90, 180), (9, 12000, 3, 90, 180), (10, 25000, 3, 90, 180);

INSERT INTO tap_sequence VALUES
(1, 1, 30, 50, 60, 100, 1, 1),
(2, 2, 60, 90, 120, 180, 2, 1),
(3, 3, 80, 120, 150, 250, 3, 2);

INSERT INTO investor VALUES
(1, 'InvestorName1', 1, -1, 2),
(2, 'InvestorName2', 2, -1, 2),
(3, 'InvestorName3', 3, -1, 2),
(5, 'InvestorName5', 5, -1, 2);

-- Skills. 101-104 are kept once for all worlds, 105-114 on every owned world, 126 on Japan,
-- 115/116 on Spooky (index), 127/128 on England (bank). 2xx trader, 3xx outfit, 4xx decoration
-- and 5xx daily bonus skills are not player skills.
INSERT INTO skill VALUES
(101, 'Player_Unique',  'Menu',  'SkillName101', 'SkillDescription101', 'icon_skill_101', 0, 0),
(102, 'Player_Unique',  'Menu',  'SkillName102', 'SkillDescription102', 'icon_skill_102', 0, 0),
(103, 'Player_Unique',  'Menu',  'SkillName103', 'SkillDescription103', 'icon_skill_103', 0, 0),
(104, 'Player_Unique',  'Menu',  'SkillName104', 'SkillDescription104', 'icon_skill_104', 0, 0),
(105, 'Player_All',     'Menu',  'SkillName105', 'SkillDescription105', 'icon_skill_105', 0, 0),
(106, 'Player_All',     'Menu',  'SkillName106', 'SkillDescription106', 'icon_skill_106', 105, 1),
(107, 'Player_All',     'Menu',  'SkillName107', 'SkillDescription107', 'icon_skill_107', 105, 1),
(108, 'Player_All',     'Menu',  'SkillName108', 'SkillDescription108', 'icon_skill_108', 0, 0),
(109, 'Player_All',     'Menu',  'SkillName109', 'SkillDescription109', 'icon_skill_109', 108, 1),
(110, 'Player_All',     'Menu',  'SkillName110', 'SkillDescription110', 'icon_skill_110', 108, 1),
(111, 'Player_All',     'Menu',  'SkillName111', 'SkillDescription111', 'icon_skill_111', 0, 0),
(113, 'Player_All',     'Menu',  'SkillName113', 'SkillDescription113', 'icon_skill_113', 0, 0),
(114, 'Player_All',     'Menu',  'SkillName114', 'SkillDescription114', 'icon_skill_114', 113, 1),
(126, 'Player_Japan',   'Menu',  'SkillName126', 'SkillDescription126', 'icon_skill_126', 0, 0),
(115, 'Player_Spooky',  'Index', 'SkillName115', 'SkillDescription115', 'icon_skill_115', 0, 0),
(116, 'Player_Spooky',  'Index', 'SkillName116', 'SkillDescription116', 'icon_skill_116', 0, 0),
(127, 'Player_England', 'Bank',  'SkillName127', 'SkillDescription127', 'icon_skill_127', 0, 0),
(128, 'Player_England', 'Bank',  'SkillName128', 'SkillDescription128', 'icon_skill_128', 0, 0);
WITH s(id, type) AS (VALUES
  (201, 'Trader'), (202, 'Trader'), (203, 'Trader'), (204, 'Trader'), (205, 'Trader'), (208, 'Trader'),
  (211, 'Trader'), (212, 'Trader'), (215, 'Trader'), (216, 'Trader'), (217, 'Trader'), (218, 'Trader'),
  (219, 'Trader'), (221, 'Trader'), (223, 'Trader'), (226, 'Trader'), (228, 'Trader'), (238, 'Trader'),
  (301, 'PlayerCustom'), (302, 'PlayerCustom'), (303, 'PlayerCustom'), (304, 'PlayerCustom'),
  (305, 'PlayerCustom'), (306, 'PlayerCustom'), (307, 'PlayerCustom'), (308, 'PlayerCustom'),
  (401, 'Decoration'), (402, 'Decoration'), (403, 'Decoration'), (405, 'Decoration'), (406, 'Decoration'), (407, 'Decoration'),
  (501, 'DailyBonus'), (502, 'DailyBonus'), (503, 'DailyBonus'), (504, 'DailyBonus'))
INSERT INTO skill SELECT id, type, '', 'SkillName' || id, 'SkillDescription' || id, 'icon_skill_' || id, 0, 0 FROM s;

-- Player skill levels: amount = a + step * (level - 1), cost = c * level * level in learning.
-- Amounts: 101 coins a tap, 102-104/115/116 percent more lots or bonus, 105/109 coins,
-- 106 coins a second, 107/108/110 percent, 111 taps a second, 113/114 percent of the tap target,
-- 127 extra interest (0.015 = 1 point), 128 share of the payment period saved.
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 10),
s(id, maxlv, c, a, step, dur, cd) AS (VALUES
  (101, 10, 5, 1, 2, 0, 0), (102, 5, 10, 10, 10, 0, 0), (103, 5, 10, 10, 10, 0, 0), (104, 5, 10, 10, 10, 0, 0),
  (105, 5, 5, 200, 200, 10, 120), (106, 5, 5, 5, 5, 15, 120), (107, 5, 5, 20, 10, 20, 180),
  (108, 5, 5, 20, 10, 20, 180), (109, 5, 5, 100, 100, 10, 120), (110, 5, 5, 10, 5, 20, 180),
  (111, 5, 5, 4, 2, 10, 120), (113, 5, 5, 20, 5, 0, 300), (114, 5, 5, 20, 5, 0, 300),
  (126, 5, 5, 10, 5, 10, 120), (115, 5, 20, 20, 10, 10, 0), (116, 5, 20, 10, 10, 10, 0),
  (127, 5, 20, 0.015, 0.01, 0, 0), (128, 5, 20, 0.05, 0.05, 0, 0))
INSERT INTO skill_upgrade (skill_id, level, currency_type, currency_cost, amount, duration, cooldown_time)
SELECT id, i, 'Learning', c * i * i, a + step * (i - 1), dur, cd FROM s, n WHERE i <= maxlv ORDER BY id, i;
-- Daily bonus buffs (501 cheaper gem recovery, 502 more margin borrowing, 503 better accuracy,
-- 504 refresh time multiplier): the level 1 amount, and the duration in hours.
INSERT INTO skill_upgrade (skill_id, level, currency_type, currency_cost, amount, duration, cooldown_time) VALUES
(501, 1, '', 0, 0.5, 2, 0), (502, 1, '', 0, 0.1, 2, 0), (503, 1, '', 0, 0.1, 2, 0), (504, 1, '', 0, 0.75, 2, 0);

-- Outfit items. Ids below 100 are the defaults every player owns; gender '' fits both.
-- skill_amount is in hundredths (10 = 0.1).
INSERT INTO player_custom VALUES
(1,   'Head',      'Male',   'm_head01',  'PlayerCustomName1',   1, 0,   0,  0, 'Gem',         '0'),
(2,   'Body',      'Male',   'm_body01',  'PlayerCustomName2',   1, 0,   0,  0, 'Gem',         '0'),
(3,   'Head',      'Female', 'f_head01',  'PlayerCustomName3',   1, 0,   0,  0, 'Gem',         '0'),
(4,   'Body',      'Female', 'f_body01',  'PlayerCustomName4',   1, 0,   0,  0, 'Gem',         '0'),
(5,   'Accessory', '',       '',          'PlayerCustomName5',   1, 0,   0,  0, 'Gem',         '0'),
(101, 'Head',      'Male',   'm_head02',  'PlayerCustomName101', 2, 301, 10, 0, 'Gem',         '50'),
(102, 'Head',      'Female', 'f_head02',  'PlayerCustomName102', 2, 301, 10, 0, 'Gem',         '50'),
(103, 'Body',      'Male',   'm_body02',  'PlayerCustomName103', 2, 305, 10, 0, 'Coin',        '5000'),
(104, 'Body',      'Female', 'f_body02',  'PlayerCustomName104', 2, 305, 10, 0, 'Coin',        '5000'),
(105, 'Accessory', '',       'glasses01', 'PlayerCustomName105', 2, 308, 10, 0, 'Max Coin',    '20000'),
(106, 'Accessory', '',       'watch01',   'PlayerCustomName106', 3, 306, 50, 0, 'Achievement', 'CollectPlayerCustomization_1'),
(107, 'Fire',      '',       'fire01',    'PlayerCustomName107', 1, 303, 10, 0, 'Event',       '1'),
(108, 'Head',      'Male',   'm_head03',  'PlayerCustomName108', 3, 304, -10, 0, 'Daily',       '1'),
(109, 'Head',      'Female', 'f_head03',  'PlayerCustomName109', 3, 304, -10, 0, 'Daily',       '1'),
(110, 'Body',      'Male',   'm_body03',  'PlayerCustomName110', 3, 307, -10, 0, 'Gem',         '80'),
(111, 'Body',      'Female', 'f_body03',  'PlayerCustomName111', 3, 307, -10, 0, 'Gem',         '80'),
(112, 'Fire',      '',       'fire02',    'PlayerCustomName112', 2, 302, 10, 5, 'Token',       '20');

-- Decorations. Every open world has a default item of each decoration type, plus two for sale
-- and two that only the decoration trader sells. theme_id = the CollectTheme achievement set.
WITH w(id, theme, f) AS (VALUES (1, 1, 1), (2, 2, 10), (3, 3, 100), (5, 4, 1000)),
t(k, type) AS (VALUES (1, 'Desk'), (2, 'Computer'), (3, 'Chair'), (4, 'Boss Spot'), (5, 'Plant'), (6, 'Painting'))
INSERT INTO decoration
SELECT w.id * 1000 + t.k, 'DecorationName' || (w.id * 1000 + t.k), 'DecorationSellDialog' || (w.id * 1000 + t.k), t.type,
  'deco_' || lower(replace(t.type, ' ', '_')) || '_' || w.id || '_01', 'Coin', 0, 'Coin', 0, 0, 0, 0, 0, 0, 0, 1, w.id, 0, 0, 0, 0
FROM w, t ORDER BY w.id, t.k;
WITH w(id, theme, f) AS (VALUES (1, 1, 1), (2, 2, 10), (3, 3, 100), (5, 4, 1000)),
x(k, type, cur, price, earn, earn_amount, earn_cd, chance, min_d, max_d, trader_only, skill, skill_amount, skill_rank) AS (VALUES
  (11, 'Desk',     'Coin', 3000, 'Coin',     10, 30,  0, 0,   0,   0, 402, 10, 0),
  (12, 'Plant',    'Gem',  20,   'Gem',      1,  600, 0, 0,   0,   0, 401, 10, 0),
  (13, 'Painting', 'Coin', 2000, 'Learning', 1,  60,  1, 0.7, 0.9, 1, 403, -10, 0),
  (14, 'Chair',    'Gem',  30,   'Token',    1,  900, 1, 0.8, 0.9, 1, 405, 5,  4))
INSERT INTO decoration
SELECT w.id * 1000 + x.k, 'DecorationName' || (w.id * 1000 + x.k), 'DecorationSellDialog' || (w.id * 1000 + x.k), x.type,
  'deco_' || lower(x.type) || '_' || w.id || '_' || x.k, x.cur, CASE WHEN x.cur = 'Coin' THEN x.price * w.f ELSE x.price END,
  x.earn, CASE WHEN x.earn = 'Coin' THEN x.earn_amount * w.f ELSE x.earn_amount END, x.earn_cd, x.chance, x.min_d, x.max_d,
  x.trader_only, x.trader_only, 0, w.id, w.theme, x.skill, x.skill_amount, x.skill_rank
FROM w, x ORDER BY w.id, x.k;
-- Event item (theme 6), given by the event gacha only: not for sale, and the trader never brings it.
INSERT INTO decoration VALUES
(1901, 'DecorationName1901', 'DecorationSellDialog1901', 'Plant', 'deco_plant_event_01', 'Gem', 0, 'Gem', 1, 600, 0, 0, 0, 1, 0, 0, 1, 6, 407, 10, 5);

-- Player investments: a free stock on US and Japan, the rest unlocked with coins.
INSERT INTO player_investment VALUES
(201, 'PlayerInvestmentName201', 'icon_investment_201', 'Stock',    1, 10,  30,  1,  10, 20, 30, 'Coin', 0),
(202, 'PlayerInvestmentName202', 'icon_investment_202', 'Stock',    1, 50,  150, 5,  10, 20, 45, 'Coin', 20000),
(203, 'PlayerInvestmentName203', 'icon_investment_203', 'Artifact', 1, 20,  60,  2,  5,  20, 60, 'Coin', 5000),
(204, 'PlayerInvestmentName204', 'icon_investment_204', 'Bond',     1, 80,  120, 2,  10, 20, 60, 'Coin', 10000),
(211, 'PlayerInvestmentName211', 'icon_investment_211', 'Stock',    2, 100, 300, 10, 10, 20, 30, 'Coin', 0),
(212, 'PlayerInvestmentName212', 'icon_investment_212', 'Artifact', 2, 200, 600, 20, 10, 20, 45, 'Coin', 50000),
(213, 'PlayerInvestmentName213', 'icon_investment_213', 'Bond',     2, 500, 900, 20, 10, 20, 60, 'Coin', 100000);

-- Two price patterns for each: mostly rising and mostly falling.
INSERT INTO player_investment_pattern
SELECT player_investment_id * 10 + 1, player_investment_id, 1, 5, 0.7, 3 FROM player_investment UNION ALL
SELECT player_investment_id * 10 + 2, player_investment_id, 2, 5, 0.3, 3 FROM player_investment ORDER BY 1;

-- Trader deals: three coin deals and one gem deal on each open world.
WITH w(id, f) AS (VALUES (1, 1), (2, 10), (3, 100), (5, 1000)),
x(k, type, cur, min_p, max_p, unit, lot) AS (VALUES
  (1, 'Stock', 'Coin', 5, 15, 0.5, 10), (2, 'Bond', 'Coin', 20, 40, 1, 10),
  (3, 'Artifact', 'Coin', 50, 100, 5, 2), (4, 'Stock', 'Gem', 1, 3, 1, 1))
INSERT INTO trader_investment
SELECT w.id * 100 + x.k, 'icon_' || lower(x.type), x.type, x.cur, x.max_p, x.min_p, x.unit, x.lot,
  100000 * w.f, 0.3, 30, w.id, 'TraderInvestmentName' || (w.id * 100 + x.k)
FROM w, x ORDER BY w.id, x.k;

-- One deal config for every world, type, currency and trader rank in use; accuracy 0 so every
-- trader qualifies.
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 5)
INSERT INTO trader_investment_config (investment_type, currency_type, trader_rank, buy_accuracy, buy_change_price_unit_multiplier,
  sell_accuracy, sell_change_price_unit_multiplier, investment_duration, min_portion, max_portion, min_marginal_portion,
  max_marginal_portion, recover_gem, world_map_id, coin_portion_buy_multiplier, coin_portion_sell_multiplier)
SELECT t.investment_type, t.currency_type, n.i, 0, 3 + n.i, 0, 3, 20, 0.1, 0.3, 0.3, 0.6, 5, t.world_map_id, 1.1 + 0.05 * n.i, 0.8
FROM (SELECT DISTINCT world_map_id, investment_type, currency_type FROM trader_investment) t, n
ORDER BY t.world_map_id, t.investment_type, t.currency_type, n.i;

-- Index trading (Spooky). Prices run 10000-30000 in steps of 1000; every pattern covers every step.
INSERT INTO index_company VALUES
(1, 'IndexCompanyName1', 'IndexCompanyDescription1', 'icon_index_company_1', 'Coin', 0,     0.05, 5, 60,  115),
(2, 'IndexCompanyName2', 'IndexCompanyDescription2', 'icon_index_company_2', 'Coin', 50000, 0.1,  5, 120, 115);
WITH RECURSIVE p(price) AS (SELECT 10000 UNION ALL SELECT price + 1000 FROM p WHERE price < 30000),
k(id, type, flat, rise) AS (VALUES (1, 'Stable', 0.6, 0.5), (2, 'Rise', 0.1, 0.8), (3, 'Fall', 0.1, 0.2))
INSERT INTO index_chart_pattern
SELECT id, type, price, 5, flat, rise, 1000, 2 FROM k, p ORDER BY price <> 20000, id, price;
WITH RECURSIVE p(price) AS (SELECT 10000 UNION ALL SELECT price + 1000 FROM p WHERE price < 30000)
INSERT INTO index_recommendation_config (index_company_id, index_trading_price, target_index_price, target_price_refresh_count,
  appear_chance, win_bonus, high_bonus, low_bonus, bonus_currency_type)
SELECT index_company_id, price, price + 1000, 3, 1, 0, 0.1, 0.05, 'Coin' FROM index_company, p UNION ALL
SELECT index_company_id, price, price - 1000, 3, 1, 1, 0, 0, 'Token' FROM index_company, p
ORDER BY 1, 2, 3;

-- Lending (England). Interest rates run 2-12; every pattern covers every rate.
INSERT INTO lender_class_type_unlock VALUES
(1, 'LenderClassName1', 'LenderClassDescription1', 'Coin', 0),
(2, 'LenderClassName2', 'LenderClassDescription2', 'Coin', 20000);
INSERT INTO lender VALUES
(1, 'LenderName1', 1, 'Short', 1), (2, 'LenderName2', 1, 'Long', 1),
(3, 'LenderName3', 2, 'Short', 1), (4, 'LenderName4', 2, 'Long', 1);
INSERT INTO lender_config VALUES
(1, 'Short', 'Coin', 20000,  1000, 2, 4, 0.1, 0.3, 20),
(1, 'Long',  'Coin', 50000,  1000, 4, 7, 0.1, 0.3, 40),
(2, 'Short', 'Coin', 100000, 5000, 2, 4, 0.2, 0.4, 20),
(2, 'Long',  'Coin', 200000, 5000, 4, 7, 0.2, 0.4, 40);
WITH RECURSIVE r(rate) AS (SELECT 2 UNION ALL SELECT rate + 1 FROM r WHERE rate < 12)
INSERT INTO interest_default_config
SELECT c.lender_class_type, c.lend_period, rate, 0.02 * rate - 0.02, 0.03 * rate FROM lender_config c, r ORDER BY 1, 2, 3;
WITH RECURSIVE r(rate) AS (SELECT 2 UNION ALL SELECT rate + 1 FROM r WHERE rate < 12),
k(id, type, flat, rise) AS (VALUES (1, 'Stable', 0.6, 0.5), (2, 'Rise', 0.1, 0.8), (3, 'Fall', 0.1, 0.2))
INSERT INTO lend_chart_pattern
SELECT id, type, rate, 5, flat, rise, 1, 2 FROM k, r ORDER BY rate <> 6, id, rate;
INSERT INTO lender_refresh VALUES (0, 60), (1, 50), (2, 40), (3, 30), (4, 20), (5, 10);
INSERT INTO default_period_count VALUES (2, 1), (3, 1), (3, 2), (4, 2), (5, 2), (5, 3), (6, 3);
INSERT INTO historical_default_config VALUES (0.2, 0), (0.5, 0.1), (1, 0.3);

-- Mail: coin drop amount is a percent of the max coin; buffs last duration seconds.
INSERT INTO mail VALUES
(1, 'CoinDrop', 5, 0, 3, 0, 0),
(2, 'GemDrop', 2, 0, 2, 0, 0),
(3, 'GemDrop', 5, 0, 1, 0, 1),
(4, 'MajorTrade', 0.5, 60, 1, 0, 0),
(5, 'AutomatedTrading', 1, 30, 1, 0, 0);

-- News. Random news is drawn by news_config; the others are pushed by the game.
INSERT INTO news (news_id, news_type, investment_id, price_change_factor) VALUES
(1, 'StartGame', 0, 0), (2, 'NoEffect', 0, 0), (3, 'NoEffect', 0, 0), (4, 'InactiveTrader', 0, 0), (5, 'IndexTrading', 0, 0),
(6, 'EarnNormalTrader', 0, 0), (7, 'EarnPremiumTrader', 0, 0), (8, 'SendOnVacation', 0, 0), (9, 'NewMaxProfit', 0, 0),
(10, 'UnlockPlayerSkill', 0, 0), (11, 'UnlockPlayerInvestment', 0, 0), (12, 'TapEventSuccess', 0, 0),
(13, 'TapEventFail', 0, 0), (14, 'BuyTraderInvestment', 0, 0), (15, 'SellTraderInvestment', 0, 0);
INSERT INTO news (news_id, news_type, investment_id, price_change_factor)
SELECT 100 + player_investment_id * 2, 'OwnedPlayerInvestment', player_investment_id, 3 FROM player_investment UNION ALL
SELECT 101 + player_investment_id * 2, 'OwnedPlayerInvestment', player_investment_id, -3 FROM player_investment ORDER BY 1;
INSERT INTO news_config VALUES ('NoEffect', 0.4), ('OwnedPlayerInvestment', 0.3), ('InactiveTrader', 0.2), ('IndexTrading', 0.1);

-- Police: the row for the owned trader count, the last row for more traders.
INSERT INTO police_config VALUES
(0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0),
(1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0),
(2, 2, 3, 4, 2, 3, 0.05, 0.1, 0.4, 0.6, 60),
(3, 2, 3, 4, 2, 3, 0.05, 0.15, 0.4, 0.6, 90);

INSERT INTO facebook_invite VALUES (1), (3), (5);

-- Achievements: one row per tier; title = achievement_type (no underscore: outfit unlock keys are
-- "{title}_{rating}").
WITH a(type, social, r1, r2, reward) AS (VALUES
  ('TapCount', '', 100, 1000, 5),
  ('CollectCoin', 'collect_coins', 10000, 1000000, 5),
  ('CoinPerSecond', 'coin_second_breakthrough', 10, 100, 5),
  ('CoinPerSecond2', '', 1000, 10000, 10),
  ('MaxCoin', '', 100000, 1000000, 5),
  ('MaxCoinUS', '', 1000000, 0, 10),
  ('MaxCoinJapan', '', 10000000, 0, 10),
  ('MaxCoinSpooky', '', 100000000, 0, 10),
  ('MaxCoinEngland', '', 1000000000, 0, 10),
  ('KatchingMomentCount', '', 5, 50, 5),
  ('LearnAndShareCount', '', 5, 50, 5),
  ('InspirationalLeadershipCount', '', 5, 50, 5),
  ('HoldingHonorCount', '', 5, 50, 5),
  ('CollectPlayerCustomization', '', 3, 8, 10),
  ('TraderSellStock', 'stock_trade', 10, 100, 5),
  ('TraderSellBond', 'bonds_trade', 10, 100, 5),
  ('TraderSellArtifact', 'artifact_trade', 10, 100, 5),
  ('MarginalTradingCount', '', 5, 50, 5),
  ('TraderLevelUpCount', 'level_up_traders', 10, 100, 5),
  ('TraderLevelUpCount2', '', 200, 0, 10),
  ('MailCollectCount', 'open_gift_mails', 5, 50, 5),
  ('MailCollectCount2', '', 200, 0, 10),
  ('InvestorSuccessCount', 'impress_investors', 5, 50, 5),
  ('InvestorSuccessCountJp', '', 5, 50, 5),
  ('CollectTheme01', 'funiture_collector', 4, 0, 10),
  ('CollectTheme02', '', 4, 0, 10),
  ('CollectTheme03', '', 4, 0, 10),
  ('CollectTheme04', '', 4, 0, 10),
  ('CollectTheme06', '', 1, 0, 10),
  ('EventId1', '', 3, 0, 10),
  ('EventId4', '', 3, 0, 10)),
t(type, social, rating, amount, reward) AS (
  SELECT type, social, 1, r1, reward FROM a UNION ALL
  SELECT type, social, 2, r2, reward * 2 FROM a WHERE r2 > 0)
INSERT INTO achievement (social_achievement_id, title, rating, achievement_type, icon, background_icon, amount, reward_type,
  reward_amount, new_player_only, achievement_title_id)
SELECT social, type, rating, type, 'icon_achievement_' || lower(type), 'bg_achievement_' || rating, amount, 'Gem', reward, 1,
  'AchievementTitle' || type || rating
FROM t ORDER BY type, rating;

-- Quests. 1-7 are the basic chain, 101-103 the dynamic ones (after quest 3). task_group.group_id =
-- quest.task_group_id; task_id = TaskId; type_id_1/2 name the target (see TaskId).
INSERT INTO quest VALUES
(1, 0, 1, 0, 0, 0, 'Coin', 500, 0),
(2, 0, 2, 1, 0, 0, 'Gem', 10, 0),
(3, 0, 3, 2, 0, 0, 'Coin', 1000, 0),
(4, 0, 4, 3, 0, 0, 'PlayerCustom', 110, 111),
(5, 0, 5, 4, 0, 0, 'Decoration', 1012, 0),
(6, 0, 6, 5, 0, 0, 'Key', 1, 0),
(7, 0, 7, 6, 1, 0, 'Trader', 102, 0),
(101, 1, 101, 3, 1, 0, 'Gem', 5, 0),
(102, 1, 102, 3, 1, 0, 'Token', 3, 0),
(103, 1, 103, 3, 1, 0, 'Coin', 2000, 0);
INSERT INTO task_group VALUES
(1, 1, 1, 'Tap', 0, 0, 20),
(2, 2, 11, 'Trader', 0, 0, 1),
(3, 3, 14, 'Trader', 0, 0, 2),
(4, 4, 4, 'PlayerInvestment', 201, 0, 100),
(5, 5, 30, 'TraderInvestment', 0, 0, 1),
(6, 5, 21, 'TraderInvestment', 0, 0, 1),
(7, 6, 18, 'Skill', 101, 0, 2),
(8, 6, 19, 'Decoration', 1011, 0, 1),
(9, 7, 25, 'WorldMap', 2, 0, 1),
(10, 101, 24, 'WorldMap', 1, 0, 10000),
(11, 102, 16, 'Skill', 105, 0, 1),
(12, 103, 2, 'Investor', 1, 0, 1),
(13, 103, 20, 'PlayerCustom', 101, 102, 1);

-- Daily bonus: group 1 (seven days), then group 2. Skill 501-504 gives a buff, PlayerCustom an
-- outfit (female id in reward_id_female), the others reward_amount of that currency.
INSERT INTO daily_bonus VALUES
(1, 1, 1, 'Coin', 0, 0, 1000),
(2, 1, 2, 'Gem', 0, 0, 10),
(3, 1, 3, 'Skill', 501, 501, 1),
(4, 1, 4, 'Token', 0, 0, 5),
(5, 1, 5, 'Skill', 503, 503, 1),
(6, 1, 6, 'PlayerCustom', 108, 109, 1),
(7, 1, 7, 'Skill', 504, 504, 1),
(8, 2, 1, 'Coin', 0, 0, 2000),
(9, 2, 2, 'Skill', 502, 502, 1),
(10, 2, 3, 'Gem', 0, 0, 20);

-- Store. tab: 1 gems (paid), 2 currencies for gems, 3 boosts, 4 bundles, 0 shown elsewhere.
INSERT INTO store_product VALUES
(1,  'Gem',              0,    100,   '',    'ixnetec.gem.100',     'IAP',             0.99, 'icon_store_gem_1',    0,     '', 1,  1, 0,    1, 0, 0,  ''),
(2,  'Gem',              0,    550,   '10%', 'ixnetec.gem.550',     'IAP',             4.99, 'icon_store_gem_2',    0,     '', 2,  1, 0,    1, 0, 10, ''),
(3,  'Gem',              0,    1200,  '20%', 'ixnetec.gem.1200',    'IAP',             9.99, 'icon_store_gem_3',    0,     '', 3,  1, 0,    1, 0, 20, ''),
(11, 'Coin',             0,    10000, '',    '',                    'Gem',             10,   'icon_store_coin',     0,     '', 11, 1, 0,    2, 0, 0,  ''),
(12, 'Learning',         0,    100,   '',    '',                    'Gem',             10,   'icon_store_learning', 0,     '', 12, 1, 0,    2, 0, 0,  ''),
(13, 'Key',              0,    1,     '',    '',                    'Gem',             100,  'icon_store_key',      0,     '', 13, 1, 0,    2, 0, 0,  ''),
(14, 'CoinHold',         300,  5,     '',    '',                    'Gem',             20,   'icon_store_coinhold', 0,     '', 14, 1, 0,    3, 0, 0,  ''),
(15, 'Overpowered',      300,  2,     '',    '',                    'Gem',             30,   'icon_store_overpowered', 0,  '', 15, 1, 0,    3, 0, 0,  ''),
(16, 'RefreshSkill',     0,    0,     '',    '',                    'Gem',             10,   'icon_store_refresh',  0,     '', 16, 1, 0,    3, 0, 0,  ''),
(17, 'FacebookShare',    0,    5,     '',    '',                    'FacebookShare',   0,    'icon_store_share',    0,     '', 17, 1, 0,    0, 0, 0,  ''),
(18, 'TapjoyOfferwall',  0,    0,     '',    '',                    'TapjoyOfferwall', 0,    'icon_store_offerwall', 0,    '', 18, 1, 0,    0, 0, 0,  ''),
(21, 'Bundle',           0,    0,     '',    'ixnetec.bundle.trader', 'IAP',           4.99, 'icon_store_bundle_1', 0,     '', 21, 1, 0,    4, 1, 0,  ''),
(22, 'ConsumableBundle', 0,    0,     '',    'ixnetec.bundle.coins',  'IAP',           1.99, 'icon_store_bundle_2', 0,     '', 22, 1, 3600, 4, 0, 0,  ''),
(23, 'PackageBundle',    0,    0,     '',    'ixnetec.bundle.package', 'IAP',          2.99, 'icon_store_bundle_3', 0,     '', 23, 1, 0,    4, 0, 0,  ''),
(31, 'StarterBundle',    0,    0,     '',    'ixnetec.starter.1',   'IAP',             0.99, 'icon_store_starter',  86400, '', 31, 1, 0,    0, 0, 0,  ''),
(32, 'StarterBundle',    0,    0,     '',    'ixnetec.starter.2',   'IAP',             2.99, 'icon_store_starter',  86400, '', 32, 1, 0,    0, 0, 0,  ''),
(33, 'StarterBundle',    0,    0,     '',    'ixnetec.starter.3',   'IAP',             0.99, 'icon_store_starter',  86400, '', 33, 1, 0,    0, 0, 0,  ''),
(41, 'EventBundle',      0,    0,     '',    'ixnetec.event.1',     'IAP',             4.99, 'icon_store_event',    86400, '', 41, 1, 0,    0, 0, 0,  ''),
(42, 'EventBundle',      0,    0,     '',    'ixnetec.event.2',     'IAP',             1.99, 'icon_store_event',    86400, '', 42, 1, 0,    0, 0, 0,  '');
INSERT INTO store_product_bundle (store_product_id, currency_type, amount, trader_id, decoration_id) VALUES
(21, 'Gem', 300, 0, 0), (21, '', 0, 104, 0),
(22, 'Coin', 50000, 0, 0), (22, 'Gem', 50, 0, 0),
(23, 'Gem', 200, 0, 0), (23, 'Token', 20, 0, 0), (23, 'Key', 1, 0, 0),
(31, 'Gem', 100, 0, 0), (31, 'Coin', 10000, 0, 0),
(32, 'Gem', 300, 0, 0), (32, '', 0, 105, 0),
(33, 'Gem', 150, 0, 0), (33, 'Learning', 200, 0, 0),
(41, 'Gem', 500, 0, 0), (41, '', 0, 106, 0),
(42, 'Gem', 200, 0, 0), (42, '', 0, 0, 1014);
-- Starter chain: 31, then 32 when bought or 33 when it ran out; then the event bundle of type 1 or 2.
INSERT INTO start_bundle_seq VALUES (31, 32, 33, 0, 0), (32, 0, 0, 1, 1), (33, 0, 0, 2, 2);
-- Event 0 is no running event.
INSERT INTO event_store_product VALUES (0, 1, 41), (0, 2, 42), (1, 1, 41), (1, 2, 42);
INSERT INTO event_gacha VALUES
(1, 601, 'Trader', 'Rare', 1),
(1, 1901, 'Decoration', 'Normal', 3),
(1, 107, 'PlayerCustom', 'Normal', 3),
(1, 602, 'Trader', 'Bonus', 0);

-- Speech bubbles; trader_id 0 = every trader.
INSERT INTO bubble_text VALUES
(1,  'BubbleText1',  'FrenzyEnd', 'Trader', 0, 'Phew, what a rush!'),
(2,  'BubbleText2',  'FrenzyEnd', 'Trader', 0, 'That was a good run.'),
(3,  'BubbleText3',  'TraderAccused', 'Trader', 0, 'It was not me, I swear!'),
(4,  'BubbleText4',  'TraderInvestmentBuyAccept', 'Player', 0, 'Go for it!'),
(5,  'BubbleText5',  'TraderInvestmentBuyReject', 'Player', 0, 'Not this time.'),
(6,  'BubbleText6',  'TraderInvestmentSellProfit', 'Player', 0, 'Nice profit!'),
(7,  'BubbleText7',  'TraderInvestmentSellLoss', 'Player', 0, 'We will win it back.'),
(8,  'BubbleText8',  'TraderInvestmentSellRecover', 'Player', 0, 'Safe and sound.'),
(9,  'BubbleText9',  'DebtCollectorSuccess', 'DebtCollector', 0, 'Every coin is back where it belongs.'),
(10, 'BubbleText10', 'DebtCollectorFail', 'DebtCollector', 0, 'They had nothing left to take.');

-- Texts. Only English is written; the other language columns are copied from it at the end.
INSERT INTO translation_new ("key", eng) VALUES
('UI_Loading_Loading', 'Loading'),
('UI_Menu_TapMessage', 'Tap the office to earn coins!'),
('UI_Achievement_AndroidAchievement', 'Achievements'),
('UI_Btn_LevelUp', 'Level up'),
('UI_Btn_SmallBuy', 'Buy'),
('UI_Common_LV', 'LV'),
('UI_Common_Unlock', 'Unlock'),
('UI_Time_min', 'min'),
('UI_Currency_Coin', 'coins'),
('UI_Currency_Gem', 'gems'),
('UI_Currency_Learning', 'learning'),
('UI_Currency_Token', 'tokens'),
('UI_Currency_Key', 'keys'),
('UI_Decoration_Earn_Coin', 'Earns [AMOUNT] coins every [TIME] seconds.'),
('UI_Decoration_Earn_Learning', 'Earns [AMOUNT] learning every [TIME] seconds.'),
('UI_Decoration_Earn_Gem', 'Finds [AMOUNT] gem every [TIME] seconds.'),
('UI_Decoration_Earn_Token', 'Finds [AMOUNT] token every [TIME] seconds.'),
('UI_IndexChart_InvestedHigh', 'Bet: high'),
('UI_IndexChart_InvestedLow', 'Bet: low'),
('UI_Lend_Borrow', 'Borrows'),
('UI_Lend_Period', 'Period'),
('UI_Lend_NextPaym', 'Next payment'),
('UI_Lend_Collectable', 'To collect'),
('UI_Lend_Collected', 'Collected'),
('UI_Lend_NewClient', 'Next client in [SECOND]'),
('UI_Lend_DirectSuccess', 'You earned [AMOUNT]!'),
('UI_Lend_DebtSuccess', 'The debt collector got it back!'),
('UI_Lend_DirectFail', 'You lost [AMOUNT].'),
('UI_Lend_DebtFail', 'The debt collector came back empty-handed.'),
('UI_Lend_DirectReturn', '[LENDER_NAME] paid back in full.'),
('UI_Lend_DebtReturn', '[LENDER_NAME] paid back through the debt collector.'),
('UI_Lend_Fail', '[LENDER_NAME] could not pay back.'),
('UI_PlayerCustom_MaxCoin', 'Reach {0} coins in the US office to claim.'),
('UI_PlayerCustom_Achievement', 'Complete "{0}" to claim.'),
('UI_PlayerCustom_LockedByEvent', 'Won in an event.'),
('UI_PlayerCustom_LockedByDailyBonus', 'A daily bonus reward.'),
('UI_PlayerInvestment_BuyMax', 'Buy max'),
('UI_PlayerInvestment_MaxLotCount', 'Max lots'),
('UI_PlayerInvestment_SellAll', 'Sell all'),
('UI_PlayerInvestment_Shares', 'shares'),
('UI_Quest_AnyTrader', 'any trader'),
('UI_TraderInvestment_Profit', 'Profit'),
('UI_TraderInvestment_Lost', 'Loss'),
('UI_WorldInfo_ReachAsset', 'Reach [AMOUNT] coins to earn a key.'),
('UI_WorldInfo_NotEnoughKey', 'You need a key to open this office.'),
('NpcTextPoliceIntro', 'Inspection! One of your traders is under suspicion.'),
('NpcTextTraderAccuse', 'That trader made too much money too fast.'),
('LocationName1', 'New York Office'), ('LocationName2', 'Tokyo Office'), ('LocationName3', 'Haunted Office'),
('LocationName4', 'Cairo Office'), ('LocationName5', 'London Office'),
('InfoInvestorDialogue1', 'Tap fast when I visit and I will invest with you.'),
('InfoInvestorDialogue2', 'Show me your speed and my money is yours.'),
('InfoInvestorDialogue3', 'Only the bravest tappers impress me.'),
('InfoInvestorDialogue4', 'This office is not ready yet.'),
('InfoInvestorDialogue5', 'Prove your worth and I will back you.'),
('InfoFeatureTitle1', 'Player investments'), ('InfoFeatureTitle2', 'Margin trading'), ('InfoFeatureTitle3', 'Index trading'),
('InfoFeatureTitle4', 'Coming soon'), ('InfoFeatureTitle5', 'Lending'),
('InfoFeatureDescription1', 'Buy and sell stocks, artifacts and bonds yourself.'),
('InfoFeatureDescription2', 'Traders can borrow to trade bigger amounts.'),
('InfoFeatureDescription3', 'Bet whether the index goes high or low.'),
('InfoFeatureDescription4', 'This office opens later.'),
('InfoFeatureDescription5', 'Lend coins to clients and collect interest.'),
('TaskDescription1', 'Tap the office [AMOUNT] times'),
('TaskDescription2', 'Impress [TYPEID] [AMOUNT] times'),
('TaskDescription3', 'Impress [TYPEID] with a skill [AMOUNT] times'),
('TaskDescription4', 'Buy [TYPEID] at [AMOUNT] or less'),
('TaskDescription5', 'Sell [TYPEID] at [AMOUNT] or more'),
('TaskDescription6', 'Make [AMOUNT]% profit on a player investment'),
('TaskDescription7', 'Unlock [TYPEID]'),
('TaskDescription8', 'Raise the stock licence to level [AMOUNT]'),
('TaskDescription9', 'Raise the bond licence to level [AMOUNT]'),
('TaskDescription10', 'Raise the artifact licence to level [AMOUNT]'),
('TaskDescription11', 'Hire [AMOUNT] traders'),
('TaskDescription12', 'Hire [AMOUNT] premium traders'),
('TaskDescription13', 'Raise [TYPEID] to level [AMOUNT]'),
('TaskDescription14', 'Raise any trader to level [AMOUNT]'),
('TaskDescription15', 'Raise [AMOUNT] traders to their top level'),
('TaskDescription16', 'Use [TYPEID] [AMOUNT] times'),
('TaskDescription17', 'Unlock [TYPEID]'),
('TaskDescription18', 'Raise [TYPEID] to level [AMOUNT]'),
('TaskDescription19', 'Get the [TYPEID]'),
('TaskDescription20', 'Get the [TYPEID]'),
('TaskDescription21', 'Make [AMOUNT] profitable trades'),
('TaskDescription22', 'Make [AMOUNT] profitable trades with [TYPEID]'),
('TaskDescription23', 'Recover [AMOUNT] trades with gems'),
('TaskDescription24', 'Earn [AMOUNT] coins in the [TYPEID]'),
('TaskDescription25', 'Open the [TYPEID]'),
('TaskDescription26', 'Make [AMOUNT]% on a margin trade'),
('TaskDescription27', 'Win [AMOUNT] index bets'),
('TaskDescription28', 'Unlock [TYPEID]'),
('TaskDescription29', 'Earn [AMOUNT] coins in the [TYPEID]'),
('TaskDescription30', 'Invest in [AMOUNT] deals of [TYPEID]'),
('TaskDescription31', 'Have [AMOUNT] traders at level 10'),
('TaskDescription32', 'Have [AMOUNT] traders at level 20'),
('TaskDescription33', 'Have [AMOUNT] traders at level 30'),
('TaskDescription34', 'Have [AMOUNT] traders at level 40'),
('TaskDescription35', 'Have [AMOUNT] traders at level 50'),
('TaskDescription36', 'Make [AMOUNT] profitable trades with rank [TYPEID] traders'),
('MainQuestTitle1', 'First taps'), ('MainQuestTitle2', 'Your first trader'), ('MainQuestTitle3', 'Training day'),
('MainQuestTitle4', 'Play the market'), ('MainQuestTitle5', 'Trust your traders'), ('MainQuestTitle6', 'Grow the office'),
('MainQuestTitle7', 'Go abroad'), ('MainQuestTitle101', 'Coin rush'), ('MainQuestTitle102', 'Show your skill'),
('MainQuestTitle103', 'Dress to impress');

WITH t(id, name, descr) AS (VALUES
  (1, 'Sam Rivers', 'Careful and steady.'), (2, 'Mia Chen', 'Always smiling, always selling.'),
  (3, 'Leo Park', 'Reads every report twice.'), (4, 'Ana Silva', 'Quick with numbers.'),
  (5, 'Tom Baker', 'Never misses the opening bell.'), (6, 'Ivy Moss', 'Knows a bargain when she sees one.'),
  (101, 'Max Gold', 'A star of the trading floor.'), (102, 'Zoe Hart', 'Her hunches are usually right.'),
  (103, 'Rex Stone', 'Works day and night.'), (104, 'Nina Vale', 'Turns every deal to gold.'),
  (105, 'Otto Lund', 'Friends with every inspector.'), (106, 'Kay Ford', 'Finds talent everywhere.'),
  (107, 'Sir Percy', 'A knight of the stock market.'), (201, 'Ken Mori', 'Borrows boldly, trades bigger.'),
  (301, 'Vlad Nox', 'Sees the market in the dark.'), (501, 'Ellie Brook', 'Tea, charts and patience.'),
  (601, 'Jade Wren', 'Only here for the festival.'), (602, 'Gus Finch', 'The festival''s grand prize.'))
INSERT INTO translation_new ("key", eng)
SELECT 'TraderName' || id, name FROM t UNION ALL
SELECT 'TraderDescription' || id, descr FROM t UNION ALL
SELECT 'RecommendDialogue' || id, 'Hire me and I will make you rich!' FROM t UNION ALL
SELECT 'TraderBuy' || id, 'I have a good feeling about this one.' FROM t UNION ALL
SELECT 'TraderSellProfit' || id, 'Told you so. Time to cash in!' FROM t UNION ALL
SELECT 'TraderSellLoss' || id, 'Sorry, boss. Let us cut the loss.' FROM t;

WITH s(id, name, descr) AS (VALUES
  (101, 'Office Tap', 'Coins for each tap.'), (102, 'Stock Licence', 'More stock lots.'),
  (103, 'Artifact Licence', 'More artifact lots.'), (104, 'Bond Licence', 'More bond lots.'),
  (105, 'Cash Moment', 'Collect a pile of coins when it ends.'), (106, 'Auto Trade', 'Earn coins every second.'),
  (107, 'Big Deal', 'Taps and moments pay more.'), (108, 'Pep Talk', 'Traders earn more.'),
  (109, 'Share Knowledge', 'Coins now and more learning.'), (110, 'Lead by Example', 'Traders earn more and trade better.'),
  (111, 'Steady Hand', 'Hold to keep tapping.'), (113, 'Gem Finder', 'Fill the gem bar faster.'),
  (114, 'Token Finder', 'Fill the token bar faster.'), (126, 'Market Sense', 'A feel for the Tokyo market.'),
  (115, 'Bigger Bets', 'More index lots.'), (116, 'Better Odds', 'Higher index bonus.'),
  (127, 'Hard Bargain', 'Extra interest on loans.'), (128, 'Quick Payback', 'Shorter payment periods.'),
  (201, 'Stock Earner', 'Earns more coins.'), (202, 'Gift Wrapper', 'Better mail gifts.'),
  (203, 'Tap Coach', 'Taps pay more.'), (204, 'Team Player', 'Traders of this rank earn more.'),
  (205, 'Sharp Eye', 'Trades more accurately.'), (208, 'Bookworm', 'Learns faster.'),
  (211, 'Night Shift', 'A bigger offline vault.'), (212, 'Hyper', 'Bigger and more frequent frenzies.'),
  (215, 'Long Frenzy', 'Frenzies last longer.'), (216, 'Excitable', 'Frenzies more often.'),
  (217, 'Money Never Sleeps', 'Nobody sleeps in the office.'), (218, 'Alarm Clock', 'Wakes everyone up.'),
  (219, 'Investor Magnet', 'Investors come back sooner.'), (221, 'Smooth Talker', 'Bribes work more often.'),
  (223, 'Talent Scout', 'Better traders from the gems draw.'), (226, 'Good Lawyer', 'Shorter jail time.'),
  (228, 'Trade Loan', 'Borrows to trade bigger.'), (238, 'High Target', 'Aims for a higher price.'),
  (301, 'Charm', 'Bribes work more often.'), (302, 'Lucky', 'Better traders from the gems draw.'),
  (303, 'Energy', 'Traders frenzy more often.'), (304, 'Focus', 'Shorter skill cooldowns.'),
  (305, 'Style', 'Traders earn more.'), (306, 'Wisdom', 'More learning from taps.'),
  (307, 'Good Lawyer', 'Shorter jail time.'), (308, 'Golden Touch', 'Taps pay more.'),
  (401, 'Lively', 'Traders frenzy [AMOUNT]% more often.'), (402, 'Comfy', 'Taps pay [AMOUNT]% more.'),
  (403, 'Calm', 'Jail time [AMOUNT]% shorter.'), (405, 'Inspiring', 'Traders of one rank trade [AMOUNT]% better.'),
  (406, 'Welcoming', 'Investors come back sooner.'), (407, 'Lucky Charm', '[AMOUNT]% better traders from the gems draw.'),
  (501, 'Cheap Rescue', 'Recovering a trade costs fewer gems.'), (502, 'Bigger Loans', 'Margin traders borrow more.'),
  (503, 'Sharp Team', 'All traders trade better.'), (504, 'Fast Market', 'Player investments refresh sooner.'))
INSERT INTO translation_new ("key", eng)
SELECT 'SkillName' || id, name FROM s UNION ALL
SELECT 'SkillDescription' || id, descr FROM s;
INSERT INTO translation_new ("key", eng)
SELECT 'TraderSkillName' || ts.trader_id, t.eng FROM trader_skill ts JOIN translation_new t ON t."key" = 'SkillName' || ts.skill_id;

WITH p(id, name, descr) AS (VALUES
  (1, '100 Gems', 'A small pouch of gems.'), (2, '550 Gems', 'A bag of gems.'), (3, '1200 Gems', 'A chest of gems.'),
  (11, 'Coins', 'A stack of coins for this office.'), (12, 'Learning', 'Learning for this office.'),
  (13, 'Key', 'Opens a new office.'), (14, 'Auto Tapper', 'Keeps tapping for you for 5 minutes.'),
  (15, 'Power Hour', 'Everything pays more for 5 minutes.'), (16, 'Skill Refresh', 'All skills ready again.'),
  (17, 'Share', 'Share the game and get gems.'), (18, 'Free Gems', 'Complete offers for gems.'),
  (21, 'Star Trader Pack', 'Gems and a star trader. No ads.'), (22, 'Coin Crate', 'Coins and gems.'),
  (23, 'Office Package', 'Gems, tokens and a key.'), (31, 'Starter Pack', 'Gems and coins to get going.'),
  (32, 'Second Pack', 'Gems and a premium trader.'), (33, 'Welcome Back Pack', 'Gems and learning.'),
  (41, 'Festival Pack', 'Gems and a festival trader.'), (42, 'Festival Box', 'Gems and a rare chair.'))
INSERT INTO translation_new ("key", eng)
SELECT 'StoreProduct' || id, name FROM p UNION ALL
SELECT 'StoreDescription' || id, descr FROM p;

INSERT INTO translation_new ("key", eng) VALUES
('InvestorName1', 'Mr. Big'), ('InvestorName2', 'Ms. Sato'), ('InvestorName3', 'The Count'), ('InvestorName5', 'Lady Ashby'),
('LenderName1', 'Corner Bakery'), ('LenderName2', 'Family Farm'), ('LenderName3', 'Shipping Co.'), ('LenderName4', 'Railway Co.'),
('LenderClassName1', 'Small business'), ('LenderClassName2', 'Big business'),
('LenderClassDescription1', 'Small loans to local shops.'), ('LenderClassDescription2', 'Unlock for [AMOUNT] coins.'),
('IndexCompanyName1', 'Ghost Index'), ('IndexCompanyName2', 'Moon Index'),
('IndexCompanyDescription1', 'Will the index rise or fall?'), ('IndexCompanyDescription2', 'Bigger bets on the same index.'),
('PlayerInvestmentName201', 'Apple Grove Stock'), ('PlayerInvestmentName202', 'Steel Works Stock'),
('PlayerInvestmentName203', 'Old Coin'), ('PlayerInvestmentName204', 'City Bond'),
('PlayerInvestmentName211', 'Rail Stock'), ('PlayerInvestmentName212', 'Tea Bowl'), ('PlayerInvestmentName213', 'Harbour Bond'),
('PlayerCustomName1', 'Short Hair'), ('PlayerCustomName2', 'Grey Suit'), ('PlayerCustomName3', 'Long Hair'),
('PlayerCustomName4', 'Blue Suit'), ('PlayerCustomName5', 'Nothing'), ('PlayerCustomName101', 'Top Hat'),
('PlayerCustomName102', 'Sun Hat'), ('PlayerCustomName103', 'Black Suit'), ('PlayerCustomName104', 'Red Dress'),
('PlayerCustomName105', 'Gold Glasses'), ('PlayerCustomName106', 'Lucky Watch'), ('PlayerCustomName107', 'Festival Sparks'),
('PlayerCustomName108', 'Cap'), ('PlayerCustomName109', 'Beret'), ('PlayerCustomName110', 'Tweed Suit'),
('PlayerCustomName111', 'Tweed Dress'), ('PlayerCustomName112', 'Blue Flame');
INSERT INTO translation_new ("key", eng)
SELECT 'TraderInvestmentName' || trader_investment_id, investment_type || CASE currency_type WHEN 'Gem' THEN ' (gems)' ELSE '' END
FROM trader_investment;
INSERT INTO translation_new ("key", eng)
SELECT 'DecorationName' || decoration_id, CASE WHEN "default" = 1 THEN 'Plain ' || lower(decoration_type) ELSE 'Fancy ' || lower(decoration_type) END
FROM decoration UNION ALL
SELECT 'DecorationSellDialog' || decoration_id, 'A fine ' || lower(decoration_type) || ' for your office. Interested?' FROM decoration;
INSERT INTO translation_new ("key", eng)
SELECT 'LenderPaymentSuccess' || lender_id, 'Thank you, here is your money back with interest.' FROM lender UNION ALL
SELECT 'LenderPaymentFail' || lender_id, 'I am sorry, I cannot pay you back.' FROM lender;
WITH n(type, name) AS (VALUES
  ('TapCount', 'Busy Fingers'), ('CollectCoin', 'Coin Collector'), ('CoinPerSecond', 'Money Flow'),
  ('CoinPerSecond2', 'Money River'), ('MaxCoin', 'Rich'), ('MaxCoinUS', 'Big in New York'), ('MaxCoinJapan', 'Big in Tokyo'),
  ('MaxCoinSpooky', 'Big in the Dark'), ('MaxCoinEngland', 'Big in London'), ('KatchingMomentCount', 'Cash Moments'),
  ('LearnAndShareCount', 'Teacher'), ('InspirationalLeadershipCount', 'Leader'), ('HoldingHonorCount', 'Steady Hand'),
  ('CollectPlayerCustomization', 'Fashion Fan'), ('TraderSellStock', 'Stock Seller'), ('TraderSellBond', 'Bond Seller'),
  ('TraderSellArtifact', 'Artifact Seller'), ('MarginalTradingCount', 'Margin Trader'), ('TraderLevelUpCount', 'Coach'),
  ('TraderLevelUpCount2', 'Head Coach'), ('MailCollectCount', 'Mail Opener'), ('MailCollectCount2', 'Mail Lover'),
  ('InvestorSuccessCount', 'Investor Friend'), ('InvestorSuccessCountJp', 'Tokyo Investor Friend'),
  ('CollectTheme01', 'New York Decorator'), ('CollectTheme02', 'Tokyo Decorator'), ('CollectTheme03', 'Haunted Decorator'),
  ('CollectTheme04', 'London Decorator'), ('CollectTheme06', 'Festival Decorator'), ('EventId1', 'Festival Fan'),
  ('EventId4', 'Winter Fan'))
INSERT INTO translation_new ("key", eng)
SELECT 'AchievementTitle' || a.achievement_type || a.rating, n.name || CASE WHEN a.rating > 1 THEN ' ' || a.rating ELSE '' END
FROM achievement a JOIN n ON n.type = a.achievement_type;
INSERT INTO translation_new ("key", eng) SELECT bubble_text_key, text FROM bubble_text;
WITH n(type, text) AS (VALUES
  ('StartGame', 'Markets open: a new office starts trading today!'), ('NoEffect', 'Analysts expect another busy day.'),
  ('InactiveTrader', 'A trader on holiday is missing all the action.'), ('IndexTrading', 'Rumours move the index.'),
  ('EarnNormalTrader', 'A new trader joins the office.'), ('EarnPremiumTrader', 'A star trader joins the office!'),
  ('SendOnVacation', 'A trader goes on holiday.'), ('NewMaxProfit', 'Record profit for the office!'),
  ('UnlockPlayerSkill', 'The boss learns a new skill.'), ('UnlockPlayerInvestment', 'A new investment is open to the boss.'),
  ('TapEventSuccess', 'An investor leaves impressed.'), ('TapEventFail', 'An investor leaves unimpressed.'),
  ('BuyTraderInvestment', 'The office makes a new deal.'), ('SellTraderInvestment', 'The office closes a deal.'))
INSERT INTO translation_new ("key", eng)
SELECT 'News' || news_id, CASE WHEN news.news_type <> 'OwnedPlayerInvestment' THEN n.text
  WHEN price_change_factor > 0 THEN 'Good news for ' || (SELECT eng FROM translation_new WHERE "key" = 'PlayerInvestmentName' || investment_id) || '!'
  ELSE 'Bad news for ' || (SELECT eng FROM translation_new WHERE "key" = 'PlayerInvestmentName' || investment_id) || '.' END
FROM news LEFT JOIN n ON n.type = news.news_type ORDER BY news_id;

UPDATE translation_new SET cn = eng, zh = eng, jp = eng, fr = eng, ptbr = eng, kr = eng;
