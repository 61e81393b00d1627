/*
 * Bottom-bun burger part; showing it defers entirely to HamBurgResourceBase, which loads the
 * sprite and notifies the parent.
 */
using GameFramework.Event;
using UnityEngine;
using UnityEngine.Events;
using UnityGameFramework.Runtime;

namespace LorleVan
{
    public class HamburgBottom : HamBurgResourceBase
    {
        public HamburgBottom()
        { }
        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
        }
    }
}
