// Stand-in for UnityGameFramework's ResourceComponent: LoadAsset answers at once through the success callback:
// .txt/.xml give a TextAsset of the file under Engine.AssetRoot, .prefab the view's template
// (ViewLoader), and art, fonts and sounds a blank placeholder of the asked type (one per asset and type). A missing
// text file or view goes to the failure callback, or throws as the framework does when there is none.
using System;
using System.Collections.Generic;
using System.IO;
using GameFramework;
using GameFramework.Resource;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    public sealed class ResourceComponent : GameFrameworkComponent
    {
        private readonly Dictionary<string, object> m_Placeholders = new Dictionary<string, object>();

        public void LoadAsset(string assetName, LoadAssetCallbacks loadAssetCallbacks, object userData = null)
        {
            LoadAsset(assetName, null, loadAssetCallbacks, userData);
        }

        public void LoadAsset(string assetName, Type assetType, LoadAssetCallbacks loadAssetCallbacks, object userData = null)
        {
            if (string.IsNullOrEmpty(assetName)) throw new GameFrameworkException("Asset name is invalid.");
            if (loadAssetCallbacks == null) throw new GameFrameworkException("Load asset callbacks is invalid.");
            object asset = Load(assetName, assetType);
            if (asset != null)
            {
                loadAssetCallbacks.LoadAssetSuccessCallback(assetName, asset, 0f, userData);
                return;
            }
            string error = string.Format("Can not load asset '{0}': no such file under '{1}'.", assetName, Engine.AssetRoot);
            if (loadAssetCallbacks.LoadAssetFailureCallback == null) throw new GameFrameworkException(error);
            loadAssetCallbacks.LoadAssetFailureCallback(assetName, LoadResourceStatus.NotExist, error, userData);
        }

        private object Load(string assetName, Type assetType)
        {
            string name = Path.GetFileNameWithoutExtension(assetName);
            switch (Path.GetExtension(assetName).ToLowerInvariant())
            {
                case ".prefab":
                    return ViewLoader.Load(assetName);
                case ".txt":
                case ".xml":
                    string file = Engine.AssetPath(assetName);
                    return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = name } : null;
                case ".mat":
                    return Placeholder(assetName, assetType ?? typeof(Material), name);
                case ".ttf":
                    return Placeholder(assetName, assetType ?? typeof(Font), name);
                case ".mp3":
                case ".wav":
                    return Placeholder(assetName, assetType ?? typeof(AudioClip), name);
                default:
                    return Placeholder(assetName, assetType ?? typeof(Texture2D), name);
            }
        }

        private object Placeholder(string assetName, Type assetType, string name)
        {
            string key = assetType.FullName + "|" + assetName;
            if (!m_Placeholders.TryGetValue(key, out object asset)) m_Placeholders[key] = asset = ViewLoader.Blank(assetType, name);
            return asset;
        }
    }
}
