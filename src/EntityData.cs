/*
 * Abstract serializable base for the data handed to an entity when it is shown: a fixed entity id
 * and type id, plus a settable position, rotation and scale. Subclasses add their own fields and
 * pass the two ids up through the constructor.
 */
using UnityEngine;

namespace LorleVan
{
    [System.Serializable]
    public abstract class EntityData
    {
        /// <summary>
        /// 实体的编号
        /// </summary>
        [SerializeField]
        private int m_Id = 0;

        [SerializeField]
        private int m_TypeId = 0;

        [SerializeField]
        private Vector3 m_Position = Vector3.zero;

        [SerializeField]
        private Quaternion m_Rotation = Quaternion.identity;

        /// <summary>
        /// Defaults to Vector3.one, so an entity that never sets Scale keeps its size.
        /// HamburgResourceDataBase overrides this value in its constructor.
        /// </summary>
        [SerializeField]
        private Vector3 m_Scale = Vector3.one;

        

		

		/// <summary>
		/// Only the two ids come from the caller. Position, rotation and scale keep their field
		/// defaults of origin, identity and one, and UseNativePosition starts false.
		/// </summary>
		public EntityData(int entityId, int typeId)
        {
            this.m_Id = entityId;
            this.m_TypeId = typeId;
            //默认不使用原生的位置;
            UseNativePosition = false;
        }

        /// <summary>
        /// 是否使用原生坐标
        /// </summary>
        public bool UseNativePosition { get; set; }
        /// <summary>
        /// 获取实体编号。
        /// </summary>
        public int Id
        {
            get
            {
                return m_Id;
            }
        }

        /// <summary>
        /// 获取实体类型编号。
        /// </summary>
        public int TypeId
        {
            get
            {
                return m_TypeId;
            }
        }

        /// <summary>
        /// 获取或设置实体位置。
        /// </summary>
        public Vector3 Position
        {
            // Vector3 is a struct, so this returns a copy. Changing a component on the result
            // leaves the stored position untouched; a new vector must go through the setter.
            get
            {
                return m_Position;
            }
            set
            {
                m_Position = value;
            }
        }

        /// <summary>
        /// 获取或设置实体朝向。
        /// </summary>
        public Quaternion Rotation
        {
            get
            {
                return m_Rotation;
            }
            set
            {
                m_Rotation = value;
            }
        }

        /// <summary>
        /// 获取或设置实体缩放。
        /// </summary>
        public Vector3 Scale
        {
            get
            {
                return m_Scale;
            }
            set
            {
                m_Scale = value;
            }
        }
	}
}
