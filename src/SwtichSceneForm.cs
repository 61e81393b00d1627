/*
 * Lists every DRScene row as a SwitchSceneItem under the scroll view and acts on what those items
 * report. OnOpen requests one item asset per row and announces SwitchFormShown. OnItemEvent turns
 * a SwitchScene report into a CommonEvent carrying the venue id and closes the form, and turns an
 * unlock report into an SDK statistics event, preceded by a coin animation and a CoinsSpent event
 * for coin unlocks. OnClose unsubscribes and destroys the items made during this opening.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace LorleVan
{
    public class SwtichSceneForm : StatusFormBase
    {
        [SerializeField]
        ScrollRect ScrollView;

        /// <summary>
        /// A new list is made for each opening, and its identity is passed with each load so
        /// callbacks can tell their own opening apart.
        /// </summary>
        ArrayList Items;
        int itemLoaded;

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);

        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            itemLoaded = 0;

            Items = new ArrayList(10);

            // Pairs with the Unsubscribe in OnClose; items fire SceneItemEvent with themselves as
            // sender.
            GameEntry.Event.Subscribe(SceneItemEvent.EventId, OnItemEvent);

            var datas = GameEntry.DataTable.GetDataTable<DRScene>().GetAllDataRows();

            // Since C# 5, each iteration gets its own item variable, so each callback below sets
            // up the row it was requested for.
            foreach (DRScene item in datas)
            {
                // Each row loads the item asset on its own, and callbacks add to Items in
                // completion order, which can differ from table order. A load that completes after
                // the form closed, or for an earlier opening, adds no item.
                GameEntry.Resource.LoadAsset(AssetUtility.GetUIItemAssets("Item_Button_Scene"), new GameFramework.Resource.LoadAssetCallbacks(
                    (string assetName, object asset, float duration, object data) =>
                    {
                        if (!Available || data != Items)
                        {
                            return;
                        }
                        GameObject itemObj = GameObject.Instantiate((GameObject)asset, ScrollView.content);
                        SwitchSceneItem sceneItem = itemObj.GetComponent<SwitchSceneItem>();
                        sceneItem.SetData(item.Id);
                        Items.Add(itemObj);
                    }
                ), Items);

            }

            // Fired straight after the load requests, before any item exists.
            var e = GameFramework.ReferencePool.Acquire<CommonEvent>();
            e.EventType = CommonEventType.SwitchFormShown;
            GameEntry.Event.Fire(this, e);
        }

        protected override void OnPause()
        {
            base.OnPause();

        }

        protected override void OnResume()
        {
            base.OnResume();

        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);

        }

        private void OnItemEvent(object sender, GameFramework.Event.GameEventArgs e)
        {
            // op stays null if EventData is not an ObjectPair; SwitchSceneItem always sends one.
            SceneItemEvent sie = (SceneItemEvent)e;
            ObjectPair op = null;

            if (sie.EventData is ObjectPair)
            {
                op = (ObjectPair)sie.EventData;
            }

            // A tap on an unlocked venue switches to it; an unlock spends the shown coins and is reported.
            if (sie.EventType == SceneItemEvent.SceneItemEventType.SwitchScene)
            {
                var ce = GameFramework.ReferencePool.Acquire<CommonEvent>();
                ce.EventType = CommonEventType.SwitchScene;
                ce.ExtraData = op.First;
                GameEntry.Event.Fire(this, ce);
                // Closes after firing, so listeners of SwitchScene run while this form is still
                // open.
                Close();
            }
            else if (sie.EventType == SceneItemEvent.SceneItemEventType.UnlockByCoins || sie.EventType == SceneItemEvent.SceneItemEventType.UnlockByAd)
            {
                bool byCoins = sie.EventType == SceneItemEvent.SceneItemEventType.UnlockByCoins;
                if (byCoins)
                {
                    // The item already stored the reduced count, so the default saved = true
                    // rebuilds the pre-spend value: stored 300 after a price of 200 animates 500
                    // down to 300.
                    AddCoins(0 - (BigInteger)op.Second);
                    var spent = GameFramework.ReferencePool.Acquire<CommonEvent>();
                    spent.EventType = CommonEventType.CoinsSpent;
                    GameEntry.Event.Fire(this, spent);
                }

                // Both unlock kinds report the player level, the venue id and the method "coin" or
                // "ad".
                NORTETECManager sdk = Global.SDKManager.GetComponent<NORTETECManager>();
                sdk.SceneUnlock.level = GameEntry.PersistentData.GetPlayerLevel();
                sdk.SceneUnlock.scene = (int)op.First;
                sdk.SceneUnlock.method = byCoins ? "coin" : "ad";
                sdk.SendEvent(SDKStatisticsEventType.SceneUnlock);
            }
        }
        protected override void OnClose(object userData)
        {
            base.OnClose(userData);

            GameEntry.Event.Unsubscribe(SceneItemEvent.EventId, OnItemEvent);
            // Items still loading when the form closes are never made, so this list holds them all.
            foreach (GameObject item in Items)
            {
                Destroy(item);
            }
        }

        protected override void AndroidBackButtonClicked()
        {
            base.AndroidBackButtonClicked();

            // The Android back button closes the form like the close button.
            Close();
        }
    }
}
