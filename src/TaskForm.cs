/*
 * Shows one row for each task type that has a current task, and pays out rewards as rows report
 * completion. OnOpen asks Global.GetCurrentTask for the four types, loads an Item_Task row for
 * each one found, and shows TextCompleted when none is found. OnItemEvent reports the task to the
 * SDK manager, pays coins or diamonds through the base class helpers with the fly effect starting
 * at the row, then either moves the row to the next task or removes it. OnClose destroys the rows,
 * unsubscribes and fires TaskFormClosing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LorleVan
{
    public class TaskForm : StatusFormBase
    {
        [SerializeField]
        ScrollRect ScrollView;
        [SerializeField]
        Text TextCompleted;

        /// <summary>
        /// One row per task type; a type missing here has no row, either because it had no current
        /// task or because its load has not completed.
        /// </summary>
        Dictionary<int, GameObject> Items;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);

        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            GameEntry.Event.Subscribe(TaskItemEvent.EventId, OnItemEvent);
            // Keys 1 to 4 match the numeric TaskType values, which OnItemEvent relies on when it
            // removes a finished type's entry. Each load carries this opening's dictionary, so one
            // that completes after a close, or for an earlier opening, adds no row.
            Items = new Dictionary<int, GameObject>(4);

            // Counts requested rows, not loaded ones, so TextCompleted depends only on whether any
            // current task exists.
            var count = 0;

            // Each callback captures its own task local, so rows cannot pick up another type's
            // task.
            DRTask playerLevelTask = Global.GetCurrentTask(TaskType.PlayerLevelTask);
            if (playerLevelTask != null)
            {
                GameEntry.Resource.LoadAsset(AssetUtility.GetUIItemAssets("Item_Task"), new GameFramework.Resource.LoadAssetCallbacks(
                    (string assetName, object asset, float duration, object data) =>
                    {
                        if (!Available || data != Items)
                        {
                            return;
                        }
                        GameObject itemObj = GameObject.Instantiate((GameObject)asset, ScrollView.content);
                        TaskListItem item = itemObj.GetComponent<TaskListItem>();
                        item.SetData(playerLevelTask);
                        Items.Add((int)TaskType.PlayerLevelTask, itemObj);
                    }
                ), Items);

                count++;
            }

            DRTask functionLevelTask = Global.GetCurrentTask(TaskType.FunctionLevelTask);
            if (functionLevelTask != null)
            {
                GameEntry.Resource.LoadAsset(AssetUtility.GetUIItemAssets("Item_Task"), new GameFramework.Resource.LoadAssetCallbacks(
                    (string assetName, object asset, float duration, object data) =>
                    {
                        if (!Available || data != Items)
                        {
                            return;
                        }
                        GameObject itemObj = GameObject.Instantiate((GameObject)asset, ScrollView.content);
                        TaskListItem item = itemObj.GetComponent<TaskListItem>();
                        item.SetData(functionLevelTask);
                        Items.Add((int)TaskType.FunctionLevelTask, itemObj);
                    }
                ), Items);

                count++;
            }

            DRTask burgerLevelTask = Global.GetCurrentTask(TaskType.BurgerLevelTask);
            if (burgerLevelTask != null)
            {
                GameEntry.Resource.LoadAsset(AssetUtility.GetUIItemAssets("Item_Task"), new GameFramework.Resource.LoadAssetCallbacks(
                    (string assetName, object asset, float duration, object data) =>
                    {
                        if (!Available || data != Items)
                        {
                            return;
                        }
                        GameObject itemObj = GameObject.Instantiate((GameObject)asset, ScrollView.content);
                        TaskListItem item = itemObj.GetComponent<TaskListItem>();
                        item.SetData(burgerLevelTask);
                        Items.Add((int)TaskType.BurgerLevelTask, itemObj);
                    }
                ), Items);

                count++;
            }

            DRTask specialTask = Global.GetCurrentTask(TaskType.SpecialTask);
            if (specialTask != null)
            {
                GameEntry.Resource.LoadAsset(AssetUtility.GetUIItemAssets("Item_Task"), new GameFramework.Resource.LoadAssetCallbacks(
                    (string assetName, object asset, float duration, object data) =>
                    {
                        if (!Available || data != Items)
                        {
                            return;
                        }
                        GameObject itemObj = GameObject.Instantiate((GameObject)asset, ScrollView.content);
                        TaskListItem item = itemObj.GetComponent<TaskListItem>();
                        item.SetData(specialTask);
                        Items.Add((int)TaskType.SpecialTask, itemObj);
                    }
                ), Items);

                count++;
            }

            if (count == 0)
            {
                TextCompleted.gameObject.SetActive(true);
            }
        }

        private void OnItemEvent(object sender, GameFramework.Event.GameEventArgs e)
        {
            // Rows must fire TaskItemEvent with themselves as sender; the row is reused for the
            // next task or destroyed below.
            TaskListItem listItem = (TaskListItem)sender;
            var task = ((TaskItemEvent)e).Task;

            NORTETECManager SDK = Global.SDKManager.GetComponent<NORTETECManager>();
            // The completed task is reported before its reward is paid.
            SDK.Task.type = task.Id;
            SDK.Task.playerlevel = GameEntry.PersistentData.GetPlayerLevel();
            SDK.SendEvent(SDKStatisticsEventType.Task);

            if (task.RewardType == TaskRewardType.Coin)
            {
                // The coin effect starts at the row's reward icon and flies to the image under
                // CoinText; saved = false makes AddCoins store the new count and play the effect
                // and sound.
                SetCoinEffectPosition(listItem.GetDiamondOrCoinTransform(), CoinText.gameObject.GetComponentInChildren<Image>().rectTransform);
                AddCoins(task.RewardAmount, false);
            }
            else
            {
                SetDiamondEffectPosition(listItem.GetDiamondOrCoinTransform(), DiamondText.gameObject.GetComponentInChildren<Image>().rectTransform);
                // The reward goes through its string form into int for AddDiamond; Int32.Parse
                // throws OverflowException for an amount outside the int range.
                AddDiamond(Int32.Parse(task.RewardAmount.ToString()));
            }
            if (task.TaskType == TaskType.SpecialTask)
            {
                // Finishing a special task resets both shown counters to 0.
                GameEntry.PersistentData.SetVipShownCount(0);
                GameEntry.PersistentData.SetSuperBurgerShownCnt(0);
            }
            var nextTask = task.NextTask();

            if (nextTask != null)
            {
                // The next task's id is stored under the same type, and the same row shows it.
                GameEntry.PersistentData.SetCurrentTaskId(task.TaskType, nextTask.Id);

                listItem.SetData(nextTask);
            }
            else
            {
                // -1 is stored when the chain ends, and the row is destroyed and its key removed
                // so OnClose does not destroy it twice.
                GameEntry.PersistentData.SetCurrentTaskId(task.TaskType, -1);

                GameObject item = Items[(int)task.TaskType];
                Destroy(item);
                Items.Remove((int)task.TaskType);
            }
        }

        protected override void OnPause()
        {
            base.OnPause();

        }

        protected override void OnResume()
        {
            base.OnResume();

        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);

        }

        protected override void OnClose(object userData)
        {
            base.OnClose(userData);

            // Destroys the rows made during this opening; loads still pending are rejected by the
            // Available and dictionary check.
            foreach (KeyValuePair<int, GameObject> item in Items)
            {
                Destroy(item.Value);
            }

            Items.Clear();

            GameEntry.Event.Unsubscribe(TaskItemEvent.EventId, OnItemEvent);

            // Fired after the rows are gone and the handler is unsubscribed, so listeners react to
            // a form that no longer pays rewards.
            var e = GameFramework.ReferencePool.Acquire<CommonEvent>();
            e.EventType = CommonEventType.TaskFormClosing;
            GameEntry.Event.Fire(this, e);
        }
    }
}
