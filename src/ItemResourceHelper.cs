/*
 * Keeps loaded item sprites, customer sprites, a packaged-burger sprite, two effect prefabs and a
 * border material in memory so repeat requests skip the resource system. SharedInstance lazily
 * builds the single shared object and is the only place the two dictionaries are created, so an
 * instance made with new directly has null caches. Every Load method checks its cache first and
 * calls back at once on a hit. On a miss it starts an asynchronous GameEntry.Resource.LoadAsset,
 * stores the asset in the success callback and then passes it to the caller. The callback may
 * therefore run before or after the Load method returns.
 */
using GameFramework.Resource;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LorleVan
{
    public class ItemResourceHelper
    {
        /// <summary>
        /// The single shared instance, assigned on the first SharedInstance call.
        /// </summary>
        private static ItemResourceHelper instance;
        /// <summary>
        /// Item sprites keyed by the row id of the DRMaterail data table.
        /// </summary>
        Dictionary<int, Sprite> Caches { get; set; }

        /// <summary>
        /// Customer sprites keyed by the image path the caller passed in.
        /// </summary>
        Dictionary<string, Sprite> CustomerCaches { get; set; }

        GameObject CachedBurgerPoint { get; set; }

        Sprite CachedPackagedBurger { get; set; }

        Material CachedGoldenMat { get; set; }

        GameObject CachedHand { get; set; }

        public static ItemResourceHelper SharedInstance()
        {
            if (instance == null)
            {
                instance = new ItemResourceHelper();
                // Both dictionaries are allocated only here, alongside the instance.
                instance.Caches = new Dictionary<int, Sprite>();
                instance.CustomerCaches = new Dictionary<string, Sprite>();
            }
            return instance;
        }


        public void LoadCustomerRes(string imgPath, Action<Sprite> callback)
        {
            // On a hit the callback runs synchronously, inside this call.
            if (CustomerCaches.ContainsKey(imgPath))
            {
                callback(CustomerCaches[imgPath]);
            }
            else
            {
                GameEntry.Resource.LoadAsset(AssetUtility.GetCustomerAssets(imgPath), typeof(Sprite),
                    new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        Sprite sp = asset as Sprite;
                        // Only non-null sprites are cached, so a failed cast leads to a fresh load
                        // next time. If two loads for the same path were both started before
                        // either finished, the second one to finish finds the key present and
                        // skips Add, which would otherwise throw on the duplicate. The callback
                        // still receives sp even when it is null.
                        if (!CustomerCaches.ContainsKey(imgPath) && sp != null)
                        {
                            CustomerCaches.Add(imgPath, sp);
                        }
                        callback(sp);
                    }));
            }
        }

        public void LoadResource(int resTypeId, Action<Sprite> callback)
        {
            // The data row is read before the cache check, on hits as well as misses; its Image
            // field names the asset to load.
            LorleVan.DRMaterail model = GameEntry.DataTable.GetDataTable<LorleVan.DRMaterail>().GetDataRow(resTypeId);
            if (Caches.ContainsKey(resTypeId))
            {
                callback(Caches[resTypeId]);
            }
            else
            {
                GameEntry.Resource.LoadAsset(AssetUtility.GetBurgerItemAsset(model.Image), typeof(Sprite),
                    new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        Sprite sp = asset as Sprite;
                        // Unlike the customer cache there is no null check, so a null result is
                        // stored under this id and handed back by later calls.
                        if (!Caches.ContainsKey(resTypeId))
                        {
                            Caches.Add(resTypeId, sp);
                        }
                        callback(sp);
                    }));
            }
        }

        public void LoadPackagedBurger(Action<Sprite> callback)
        {
            // A null cached value counts as not loaded, so a load that returned no sprite is
            // retried on the next call.
            if (CachedPackagedBurger != null)
            {
                callback(CachedPackagedBurger);
            }
            else
            {
                GameEntry.Resource.LoadAsset(AssetUtility.GetSceneTextureAssets("S1_Burger_Pack_sp"), typeof(Sprite),
                    new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        Sprite sp = asset as Sprite;
                        CachedPackagedBurger = sp;
                        callback(sp);
                    }));
            }
        }


        public void LoadBurgerPoint(Action<GameObject> callback)
        {
            if (CachedBurgerPoint != null)
            {
                callback(CachedBurgerPoint);
            }
            else
            {
                // This call passes no asset type, unlike the other loads here.
                GameEntry.Resource.LoadAsset(AssetUtility.GetEffectAssets("Burger_Point"),
                    new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        CachedBurgerPoint = asset as GameObject;
                        callback(CachedBurgerPoint);
                    }));
            }
        }

        public void LoadGoldMat(Action<Material> callback)
        {
            if (CachedGoldenMat != null)
            {
                callback(CachedGoldenMat);
            }
            else
            {
                // The material path is a fixed asset path rather than one built through
                // AssetUtility.
                GameEntry.Resource.LoadAsset("Assets/Game/Materials/BurgerBorder.mat", typeof(Material),
                    new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        CachedGoldenMat = asset as Material;
                        callback(CachedGoldenMat);
                    }));
            }
        }

        public void LoadGuideHand(Action<GameObject> callback)
        {
            if(CachedHand != null)
            {
                callback(CachedHand);
            }
            else
            {
                 GameEntry.Resource.LoadAsset(AssetUtility.GetEffectAssets("Guide_Hand"), typeof(GameObject),
                    new LoadAssetCallbacks((assetName, asset, duration, userData) =>
                    {
                        CachedHand = asset as GameObject;
                        callback(CachedHand);
                    }));
            }
        }
    }
}
