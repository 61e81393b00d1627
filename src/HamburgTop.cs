/*
 * Top-bun burger part; showing it defers entirely to HamBurgResourceBase, which loads the sprite
 * for its type and notifies its parent.
 */
using GameFramework.Event;
using UnityEngine;
using UnityEngine.Events;
using UnityGameFramework.Runtime;
using DG.Tweening;
using LorleVan;


namespace LorleVan
{
    public class HamburgTop : HamBurgResourceBase
    {
        public HamburgTop()
        { }

        protected override void OnShow(object userData)
        {
            base.OnShow(userData);
        }
    }
}
