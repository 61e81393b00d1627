/*
 * Contract for receiving the result of an ad.
 */
namespace LorleVan
{
    public interface IAdSource
    {
        /// <summary>
        /// Receives a played flag together with the ad placement type.
        /// </summary>
        void AdEvent(bool played, AdType adType);
        
    }
}
