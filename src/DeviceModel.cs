/*
 * Serializable record that maps a device name and a model name to a quality level and exposes all
 * three read-only.
 */
using System;
using UnityEngine;

namespace LorleVan
{
	[Serializable]
	public class DeviceModel
	{
        /// <summary>
        /// No code in the class assigns these fields; their values come from Unity serialization
        /// through SerializeField.
        /// </summary>
        [SerializeField]
        private string m_DeviceName = null;

        [SerializeField]
        private string m_ModelName = null;

        /// <summary>
        /// A record that is never filled in reports VeryLow.
        /// </summary>
        [SerializeField]
        private QualityLevelType m_QualityLevel = QualityLevelType.VeryLow;

        public DeviceModel()
		{
		}

        public string DeviceName
        {
            get
            {
                return m_DeviceName;
            }
        }

        public string ModelName
        {
            get
            {
                return m_ModelName;
            }
        }

        public QualityLevelType QualityLevel
        {
            get
            {
                return m_QualityLevel;
            }
        }
    }
}
