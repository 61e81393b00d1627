using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public class LocalizationDynItem : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// Gets inactive child Text components as well, so hidden labels are localized before they
        /// are shown.
        /// </summary>
        protected virtual void LocalizeAllTexts()
        {
            var texts = GetComponentsInChildren<Text>(true);
            LocalizeFormatHelper format = new LocalizeFormatHelper();
            format.LocalizedTexts(texts);
        }
    }
}
