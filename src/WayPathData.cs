/*
 * Serializable spawn data for a customer walking path. It keeps an ordered list of points that can
 * be added to, removed from and read out as an array.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorleVan
{
    /// <summary>
    /// 顾客行走路径的实体类
    /// </summary>
    [System.Serializable]
    public class WayPathData : EntityData
    {
        /// <summary>
        /// Starts with an empty point list.
        /// </summary>
        public WayPathData(int entityId, int typeId)
             : base(entityId, typeId)
                    => m_WayPoints = new List<Vector3>();

        #region 路径
        /// <summary>
        /// Points stay in insertion order. WayPoints hands out a new array on each call, so editing
        /// that array does not change the path.
        /// </summary>
        private List<Vector3> m_WayPoints;
        /// <summary>
        /// 返回行走路径点组件
        /// </summary>
        public Vector3[] WayPoints => m_WayPoints.ToArray();
        /// <summary>
        /// 添加所有行走路径点
        /// </summary>
        /// <param name="points"></param>
        public void AddWayPoints(IEnumerable<Vector3> points)
            => m_WayPoints.AddRange(points);
        /// <summary>
        /// 添加一个行走路径点
        /// </summary>
        /// <param name="point"></param>
        public void AddWayPoint(Vector3 point)
        {
            // Skips a point that is already present, compared with Vector3.Equals. AddWayPoints
            // appends without this check, so duplicates can come only from it.
            if (!m_WayPoints.Contains(point))
            {
                m_WayPoints.Add(point);
            }
        }

        /// <summary>
        /// 移除一个行走路径点（序号）
        /// </summary>
        /// <param name="index"></param>
        public void RemoveWayPoint(int index)
        {
            // An index at or beyond Count is ignored rather than removed.
            if (m_WayPoints.Count > index)
            {
                m_WayPoints.RemoveAt(index);
            }
        }
        /// <summary>
        /// 移除一个行走路径点
        /// </summary>
        /// <param name="point"></param>
        public void RemoveWayPoint(Vector3 point)
        {
            // List.Remove drops only the first matching point, so one call removes one copy.
            if (m_WayPoints.Contains(point))
            {
                m_WayPoints.Remove(point);
            }
        }
        #endregion
    }
}
