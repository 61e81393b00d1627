using GameFramework.Utility.Json;

namespace LorleVan
{
    /// <summary>
    /// Adapter that lets the GameFramework JSON utility serialize through LitJson's JsonMapper.
    /// </summary>
    internal class LitJsonHelper : IJsonHelper
    {
        /// <summary>
        /// 将对象序列化为 Json 字符串。
        /// </summary>
        /// <param name="obj">要序列化的对象。</param>
        /// <returns>序列化后的 Json 字符串。</returns>
        public string ToJson(object obj)
        {
            return LitJson.JsonMapper.ToJson(obj);
        }

        /// <summary>
        /// 将 Json 字符串反序列化为对象。
        /// </summary>
        /// <typeparam name="T">对象类型。</typeparam>
        /// <param name="json">要反序列化的 Json 字符串。</param>
        /// <returns>反序列化后的对象。</returns>
        public T ToObject<T>(string json)
        {
            return LitJson.JsonMapper.ToObject<T>(json);
        }

        /// <summary>
        /// 将 Json 字符串反序列化为对象。
        /// </summary>
        /// <param name="objectType">对象类型。</param>
        /// <param name="json">要反序列化的 Json 字符串。</param>
        /// <returns>反序列化后的对象。</returns>
        public object ToObject(System.Type objectType, string json)
        {
            // Only the generic overload is supported; callers that have a runtime Type get
            // NotSupportedException.
            throw new System.NotSupportedException("ToObject(Type objectType, string json)");
        }
    }
}
