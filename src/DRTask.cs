/*
 * Data-table row for a task, parsed from one text row. Its helpers split the packed TaskTagType
 * into scene and function parts and walk to the neighbouring task of the same TaskType. SceneId
 * and FunctionType work only for function-level tasks and throw for every other type. NextTask and
 * PrevTask query the global data table on each call and sort the matching rows by Id.
 */
using GameFramework.DataTable;
using GameFramework.Resource;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LorleVan
{
    /// <summary>
    /// 任务信息
    /// </summary>
    public class DRTask : IDataRow
    {
        /// <summary>
        /// 记录编号
        /// </summary>
        public int Id { get; private set; }

        /// <summary>
        /// 任务类型（0：每日 1：成就 2：功能等级）
        /// 
        /// </summary>
        public TaskType TaskType { get; private set; }

        /// <summary>
        /// 条件类型（0：等级达标 1：购买次数 2：升级次数 3：出售次数）
        /// </summary>
        public TaskConditionType ConditionType { get; private set; }

        /// <summary>
        /// 条件值（0：等级值 1：初始购买值 2：初始升级值 3：初始出售值）
        /// </summary>
        public int ConditionValue { get; private set; }

        /// <summary>
        /// 条件值（汉堡制造机：0 = 使用率升级）
        /// </summary>
        public int TaskTagType { get; private set; }

        /// <summary>
        /// 所属场景编号
        /// </summary>
        public int SceneId()
        {
            // TaskTagType packs two numbers: the tens and above give the scene and the last digit
            // gives the function type. For example, 23 means scene 2, function 3.
            if (TaskType == TaskType.FunctionLevelTask)
            {
                return TaskTagType / 10;
            }
            // Any other task type has no scene in this encoding, so asking throws
            // NotSupportedException.
            throw new NotSupportedException();
        }

        public int FunctionType()
        {
            if (TaskType == TaskType.FunctionLevelTask)
            {
                // The remainder by 10 keeps the last digit, so a function type is limited to 0
                // through 9 in this encoding.
                return TaskTagType % 10;
            }
            throw new NotSupportedException();
        }
        /// <summary>
        /// 条件值（汉堡制造机：升级次数）
        /// </summary>
        public int TaskTagValue { get; private set; }
        /// <summary>
        /// 任务描述
        /// </summary>
        public string TaskDesc { get; private set; }
        /// <summary>
        /// 任务图标
        /// </summary>
        public string TaskIcon { get; private set; }
        /// <summary>
        /// 奖励类型（1：金币 0：钻石）
        /// </summary>
        public TaskRewardType RewardType { get; private set; }
        /// <summary>
        /// 任务奖励值
        /// </summary>
        public BigInteger RewardAmount { get; private set; }
        /// <summary>
        /// 场景图标颜色
        /// </summary>
        public string SceneIcon { get; private set; }

        /// <summary>
        /// 获取下一个任务
        /// </summary>
        /// <returns></returns>
        public DRTask NextTask()
        {
            // Filters to the same TaskType with a larger Id and takes the smallest, so chains run
            // per type. With daily ids 1 and 3 and an achievement at 2, task 1's next is 3. The
            // last task of a type gets null.
            return GameEntry.DataTable.GetDataTable<DRTask>()
                .GetDataRows(p => p.TaskType == TaskType && p.Id > Id)
                .OrderBy(p => p.Id)
                .FirstOrDefault();
        }

        /// <summary>
        /// 获取上一个任务
        /// </summary>
        /// <returns></returns>
        public DRTask PrevTask()
        {
            // Same filter but with smaller Ids, taking the largest after sorting. The first task
            // of a type gets null.
            return GameEntry.DataTable.GetDataTable<DRTask>()
              .GetDataRows(p => p.TaskType == TaskType && p.Id < Id)
              .OrderBy(p => p.Id)
              .LastOrDefault();
        }

        /// <summary>
        /// Expects twelve columns: a skipped one, then Id, TaskType, ConditionType, ConditionValue,
        /// TaskTagType, TaskTagValue, TaskDesc, TaskIcon, RewardType, RewardAmount and SceneIcon.
        /// </summary>
        public void ParseDataRow(string dataRowText)
        {
            string[] dataText = dataRowText.SplitDataRow();
            int index = 0;
            index++;
            Id = int.Parse(dataText[index++]);
            // An enum cast accepts any integer, so a number with no named member still loads, as
            // an unnamed enum value.
            TaskType = (TaskType)int.Parse(dataText[index++]);
            ConditionType = (TaskConditionType)int.Parse(dataText[index++]);
            ConditionValue = int.Parse(dataText[index++]);
            TaskTagType = int.Parse(dataText[index++]);
            TaskTagValue = int.Parse(dataText[index++]);
            TaskDesc = dataText[index++];
            TaskIcon = dataText[index++];
            RewardType = (TaskRewardType)int.Parse(dataText[index++]);
            // The reward amount goes through the BigInteger string constructor, unlike the int
            // columns.
            RewardAmount = new BigInteger(dataText[index++]);
            SceneIcon = dataText[index++];
        }

        private void AvoidJIT()
        {
            new System.Collections.Generic.Dictionary<int, DRTask>();
        }
    }
}
