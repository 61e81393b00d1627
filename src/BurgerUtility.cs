/*
 * Supplies the game's tuning numbers and coin maths from data tables and saved state. Most methods
 * look up a DRParam row by name in the DataTable component, parse its text value, and fall back to
 * a hard-coded default when the row is absent. GetDeactiveRewardCoinCount combines saved
 * ad-earning state, the player's level row and an analytics event to price time spent away.
 * BurgerCoin applies the three static multipliers to each sale, and ProductBoughtArgs is the event
 * NORTETECManager fires with purchase results.
 */
using System;
using System.Linq;
using GameFramework;
using GameFramework.DataTable;
using GameFramework.Event;
using GameFramework.Localization;
using GameFramework.Procedure;
using GameFramework.Resource;
using GameFramework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public static class BurgerUtility
    {
        /// <summary>
        /// BurgerCoin multiplies by CoinTimes, LobbyFactor and AdEarning; the static constructor
        /// starts all three at 1, so coin values pass through unchanged until other code raises
        /// them.
        /// </summary>
        public static int CoinTimes { get; set; }
        public static int LobbyFactor { get; set; }
        public static int AdEarning { get; set; }

        static BurgerUtility()
        {
            BurgerUtility.LobbyFactor = 1;
            BurgerUtility.AdEarning = 1;
            BurgerUtility.CoinTimes = 1;
        }

        /// <summary>
        /// Maps customer slots 0 to 6 to horizontal positions laid out symmetrically around 0, so
        /// slots 0 and 6 sit at ±3.75 and slot 3 at the centre. Any other index also returns 0, the
        /// same position as slot 3.
        /// </summary>
        public static float CustomerIndexToPos(int index)
        {
            switch (index)
            {
                case 0:
                    return -3.75f;
                case 1:
                    return -2.55f;
                case 2:
                    return -1.35f;
                case 3:
                    return 0f;
                case 4:
                    return 1.35f;
                case 5:
                    return 2.55f;
                case 6:
                    return 3.75f;
            }

            return 0f;
        }

        /// <summary>
        /// Returns the coin reward for an absence of interval seconds. Absences of 60 seconds or
        /// less earn nothing and send no event. Longer ones report the raw interval to analytics
        /// and cap it at the Offline_Reward parameter in minutes, or one hour without that row.
        /// They then pay the level row's OfflineReward scaled by the share of the cap used, doubled
        /// when ad earning covered the absence.
        /// </summary>
        public static BigInteger GetDeactiveRewardCoinCount(int interval)
        {
            int adFactor = 1;
            // The saved pair holds the ad-earning duration in seconds in First and its start time
            // in Second.
            ObjectPair adPair = GameEntry.PersistentData.GetAdEarning();
            if (adPair != null)
            {
                DateTime adTime = (DateTime)adPair.Second;
                DateTime oldTime = DateTime.Now.AddSeconds(-interval);
                // Doubling applies when the boost ends after the moment the player left. Example:
                // a 1800 s boost that started 1000 s ago ends 800 s from now; a 600 s absence
                // began 600 s ago, before that end, so adFactor is 2.
                if (oldTime < adTime.AddSeconds((int) adPair.First))
                {
                    adFactor = 2;
                }
            }
            
            if (interval > 60)
            {
                NORTETECManager sdkManager = Global.SDKManager.GetComponent<NORTETECManager>();
                // The payload is filled before SendEvent because SendEvent serializes it at call
                // time; the time reported is the interval before capping.
                sdkManager.OfflineReward.level = GameEntry.PersistentData.GetPlayerLevel();
                sdkManager.OfflineReward.time = interval;
                sdkManager.SendEvent(SDKStatisticsEventType.OfflineReward);

                int rewardInterval = 3600;//S
                DRParam dr = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Offline_Reward");
                if (dr != null)
                {
                    rewardInterval = int.Parse(dr.Value) * 60;//转换为S
                }
                if (interval > rewardInterval)
                {
                    interval = rewardInterval;
                }

                int playerLevel = GameEntry.PersistentData.GetPlayerLevel();
                if (playerLevel < 1)
                {
                    return new BigInteger(0);
                }
                DRPlayerLevel DRPlayerLevel = GameEntry.DataTable.GetDataTable<DRPlayerLevel>()
                    .GetDataRow(p => p.Id == playerLevel);
                // Example: Offline_Reward 120 gives rewardInterval 7200. A 9000 s absence is
                // capped to 7200 and pays the full OfflineReward, or twice that with the ad boost,
                // while 3600 s pays half. Multiplying before dividing keeps the fraction from
                // truncating to zero.
                return interval * DRPlayerLevel.OfflineReward * adFactor / rewardInterval;
            }
            return 0;
        }

        /// <summary>
        /// Returns the Defalut_Price_Multiple parameter, or 1 when that row is missing. float.Parse
        /// uses the current culture, so the table text must use its decimal separator.
        /// </summary>
        public static float BurgerPriceFactor()
        {
            int Level = 0;
            if (Level == 0)
            {
                DRParam dr = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Defalut_Price_Multiple");
                if (dr != null)
                {
                    return float.Parse(dr.Value);
                }
                return 1;
            }
            else
            {
                int SceneId = GameEntry.PersistentData.GetCurrentLevel();
                DRPriceUpgrade DRPriceUpgrade = GameEntry.DataTable.GetDataTable<DRPriceUpgrade>()
                    .GetDataRow(p => p.Level == Level && p.SceneId == SceneId);
                if (DRPriceUpgrade != null)
                {
                    return DRPriceUpgrade.PriceFactor;
                }
            }

            return 1;
        }

        /// <summary>
        /// Uses the same lookup as BurgerPriceFactor, reading Defalut_Price_GoldenRatio with 0.1 as
        /// the fallback.
        /// </summary>
        public static float GoldenBurgerRatio()
        {
            int Level = 0;
            if (Level == 0)
            {
                DRParam dr = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Defalut_Price_GoldenRatio");
                if (dr != null)
                {
                    return float.Parse(dr.Value);
                }
                return 0.1f;
            }
            else
            {
                int SceneId = GameEntry.PersistentData.GetCurrentLevel();
                DRPriceUpgrade DRPriceUpgrade = GameEntry.DataTable.GetDataTable<DRPriceUpgrade>()
                    .GetDataRow(p => p.Level == Level && p.SceneId == SceneId);
                if (DRPriceUpgrade != null)
                {
                    return DRPriceUpgrade.GoldenBurger;
                }
            }

            return 0.1f;
        }

        /// <summary>
        /// Speed is a base (Conveyer_Speed, else 2) times a factor (Defalut_Speed_Conveyer, else
        /// 1), and each row falls back on its own; for example, base 2 and factor 1.5 give 3.
        /// </summary>
        public static float BurgerConveyorSpeed()
        {
            float baseSpeed = 2f;
            DRParam dr = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Conveyer_Speed");
            if (dr != null)
            {
                baseSpeed = float.Parse(dr.Value);
            }
            
            int Level = 0;
            float factor = 1;
            if (Level == 0)
            {
                dr = GameEntry.DataTable.GetDataTable<DRParam>()
                    .GetDataRow(p => p.Name == "Defalut_Speed_Conveyer");
                if (dr != null)
                {
                    factor = float.Parse(dr.Value);
                }
            }
            else
            {
                int sceneId = GameEntry.PersistentData.GetCurrentLevel();
                DRSpeedUpgrade DRSpeedUpgrade =
                    GameEntry.DataTable.GetDataTable<DRSpeedUpgrade>().GetDataRow(p => p.SceneId == sceneId && p.Level == Level);

                if (DRSpeedUpgrade != null)
                {
                    factor = DRSpeedUpgrade.ConveyorSpeedFactor;
                }
            }

            return baseSpeed * factor;
        }

        /// <summary>
        /// Built like the conveyor speed, but with defaults of base 25 and factor 10, so with
        /// neither row present the result is 250.
        /// </summary>
        public static float BurgerGap()
        {
            float baseGap = 25f;
            DRParam dr = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Conveyer_Spacing");
            if (dr != null)
            {
                baseGap = float.Parse(dr.Value);
            }

            int level = 0;
            float factor = 10f;
            if (level == 0)
            {
                dr = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Defalut_Speed_Spacing");
                if (dr != null)
                {
                    factor = float.Parse(dr.Value);
                }
            }
            else
            {
                int sceneId = GameEntry.PersistentData.GetCurrentLevel();
                DRSpeedUpgrade DRSpeedUpgrade = GameEntry.DataTable.GetDataTable<DRSpeedUpgrade>()
                    .GetDataRow(p => p.SceneId == sceneId && p.Level == level);
                if (DRSpeedUpgrade != null)
                {
                    factor = DRSpeedUpgrade.BurgerSpaceFactor;
                }
            }

            return baseGap * factor;
        }

        /// <summary>
        /// The parsed Defalut_Customer_Frequency value replaces the default of 5.
        /// </summary>
        public static float CustomerRatio()
        {
            float frequency = 5f;
            int Level = 0;
            if (Level == 0)
            {
                DRParam dr = GameEntry.DataTable.GetDataTable<DRParam>()
                    .GetDataRow(p => p.Name == "Defalut_Customer_Frequency");
                frequency = float.Parse(dr.Value);
            }
            else
            {
                int sceneId = GameEntry.PersistentData.GetCurrentLevel();
                DRCustomerUpgrade DRCustomerUpgrade = GameEntry.DataTable.GetDataTable<DRCustomerUpgrade>().GetDataRow(
                    p => p.SceneId == sceneId && p.Level == Level);
                if (DRCustomerUpgrade != null)
                {
                    frequency = DRCustomerUpgrade.IdleCustomerFactor;
                }
            }

            return frequency;
        }

        /// <summary>
        /// At player level 0 this reads Defalut_Customer_Number. At other levels it uses
        /// CustomerSpace from the DRCustomerUpgrade row that matches the current scene and the
        /// player level. Either way it keeps 3 when no row matches.
        /// </summary>
        public static int MaxCustomerNumber()
        {
            int tableSize = 3;
            int level = GameEntry.PersistentData.GetPlayerLevel();

            if (level == 0)
            {
                DRParam dr = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Defalut_Customer_Number");
                if (dr != null)
                {
                    tableSize = int.Parse(dr.Value);
                }
            }
            else
            {
                int sceneId = GameEntry.PersistentData.GetCurrentLevel();
                DRCustomerUpgrade DRCustomerUpgrade = GameEntry.DataTable.GetDataTable<DRCustomerUpgrade>().GetDataRow(
                    p => p.SceneId == sceneId && p.Level == level);
                if (DRCustomerUpgrade != null)
                {
                    tableSize = DRCustomerUpgrade.CustomerSpace;
                }
            }

            return tableSize;
        }

        public static float OperationSpeedUp()
        {
            float factor = 2;
            DRParam dr = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "Operation_SpeedUp");
            if (dr != null)
            {
                factor = float.Parse(dr.Value);
            }

            return factor;
        }

        /// <summary>
        /// Golden burgers also multiply by the GoldenBurger parameter, which defaults to 2.
        /// </summary>
        public static BigInteger BurgerCoin(BigInteger orgCoin, bool isGolden)
        {
            if (isGolden)
            {
                decimal goldenFactor = 2.0m;
                DRParam dr = GameEntry.DataTable.GetDataTable<DRParam>().GetDataRow(p => p.Name == "GoldenBurger");
                if (dr != null)
                {
                    goldenFactor = decimal.Parse(dr.Value);
                }

                // The decimal factor is scaled to whole thousandths so it can multiply a
                // BigInteger: 2.5 becomes 2500, and 10 coins with every multiplier at 1 give
                // 2500*10/1000 = 25. The int cast drops any digits past the third decimal.
                return (int) (goldenFactor * 1000) * orgCoin * CoinTimes * LobbyFactor * AdEarning / 1000;
            }
            else
            {
                return orgCoin * CoinTimes * LobbyFactor * AdEarning;
            }
        }

        public static BigInteger AdvBurgerCoin()
        {
            return 0;
        }
    }

    /// <summary>
    /// EventId is derived from the type, so every instance shares one event id.
    /// </summary>
    public class ProductBoughtArgs : GameEventArgs
    {
        public static readonly int EventId = typeof(ProductBoughtArgs).GetHashCode();

        public ProductBoughtArgs()
        {
        }

        public string EventData { get; set; }
        public bool Success { get; set; }
        public override int Id => EventId;
        /// <summary>
        /// Clear resets nothing, so code firing a pooled instance must set both EventData and
        /// Success, as NORTETECManager does.
        /// </summary>
        public override void Clear()
        {
        }
    }
}
