/*
 * Holds process-wide game state as static members: the lazily created SDK manager object, flags
 * for offline rewards and restarts, and the lookup of the player's current task.
 * CheckOfflineReward connects the SDK's background callback to BurgerUtility's reward maths and
 * the offline-earning form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.DataTable;
using GameFramework.Event;
using GameFramework.Procedure;
using GameFramework.Resource;
using GameFramework.UI;
using UnityEngine;

namespace LorleVan
{
    public static class Global
    {
        public static float DoorXPos { get; set; }

        public static bool SDKOfflineNotified { get; private set; }
        public static bool OfflineFormShown { get; set; }
        public static DateTime IntAdShowTime { get; set; }

        private static GameObject _SDKManager;

        /// <summary>
        /// Created on first read. A GameObject gets a NORTETECManager and Init runs, and only after
        /// that is SDKOfflineNotified set. So the first Init still sees false and performs its
        /// one-time Android notification, while a manager created after the field is cleared skips
        /// it.
        /// </summary>
        public static GameObject SDKManager
        {
            get
            {
                if (_SDKManager == null)
                {
                    _SDKManager = new GameObject();
                    _SDKManager.AddComponent<NORTETECManager>();
                    _SDKManager.GetComponent<NORTETECManager>().Init();
                    Global.SDKOfflineNotified = true;
                    _SDKManager.name = "SDKManager";
                }
                return _SDKManager;
            }
            set { _SDKManager = value; }
        }

        public static int RewardCDTimes { get; set; }

        /// <summary>
        /// Opens the offline-earning form at most once while OfflineFormShown stays true. The flag
        /// is set only when a positive reward is shown, so checks that find zero leave later checks
        /// free to run.
        /// </summary>
        public static void CheckOfflineReward(int interval)
        {
            if (!OfflineFormShown)
            {
                BigInteger offlineCoin = BurgerUtility.GetDeactiveRewardCoinCount(interval);
                if (offlineCoin > 0)
                {
                    GameEntry.UI.OpenUIForm(UIFormId.OfflineEarning, offlineCoin);
                    OfflineFormShown = true;
                }
            }
        }

        public static LoadingForm LoadingFrom;

        public static bool RestartFlag { get; private set; }
        public static void RestartGame()
        {
            RestartFlag = true;
        }

        public static void Restarted()
        {
            RestartFlag = false;
        }

        /// <summary>
        /// A task id of -1 means none is active, 0 means start with the lowest-Id task of this
        /// type, and any other id is looked up directly. A task gated on level returns null until
        /// the player's level reaches ConditionValue; for example, level 4 against a value of 5
        /// gives null.
        /// </summary>
        public static DRTask GetCurrentTask(TaskType type)
        {
            int taskId = GameEntry.PersistentData.GetCurrentTaskId(type);
            if (taskId == -1)
            {
                return null;
            }

            int playerLevel = GameEntry.PersistentData.GetPlayerLevel();
            if (taskId == 0)
            {
                //首个任务
                DRTask dr = GameEntry.DataTable.GetDataTable<DRTask>().GetDataRows(p => p.TaskType == type)
                    .OrderBy(p => p.Id).FirstOrDefault();

                if (dr.ConditionType == TaskConditionType.Level)
                {
                    if (playerLevel >= dr.ConditionValue)
                        return dr;
                    return null;
                }

                return dr;
            }
            else
            {
                DRTask dr = GameEntry.DataTable.GetDataTable<DRTask>().GetDataRow(taskId);
                if (dr.ConditionType == TaskConditionType.Level)
                {
                    if (playerLevel >= dr.ConditionValue)
                        return dr;
                    return null;
                }

                return dr;
            }
        }

        public static bool GameStartEventSent = false;

        public static Dictionary<int, int> LevelPrevScore = new Dictionary<int, int>();
    }
}
