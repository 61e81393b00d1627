/*
 * Opens as a plain UGuiForm, adding nothing to the base OnOpen behaviour.
 */
using GameFramework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace LorleVan
{
    public class IPxLayout : UGuiForm
    {
        private bool offsetChanged = false;

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            
        }
    }
}
