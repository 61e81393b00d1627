/*
 * Pairs an ingredient class type with a generation weight.
 */
namespace LorleVan
{
    public class ResourceClass
    {
        /// <summary>
        /// 产品的类型
        /// </summary>
        public enum ClassType
        {
            HamburgTop,
            Main,
            Auxiliary,
            Flavour
        }

        /// <summary>
        /// Public field with no initializer, so it starts as HamburgTop, the first member, with
        /// value 0.
        /// </summary>
        public ClassType Type;

        //产品产生的权重
        //主要影响产品在相同种类生成其它产品时，生成自己的权重
        public int GenerateWeight;
    }
}
