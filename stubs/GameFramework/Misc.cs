// Stand-in for the small GameFramework types the game names: resource load callbacks (GameFramework.Resource),
// the Language enum (GameFramework.Localization), the JSON helper interface (GameFramework.Utility.Json), the sound
// group (GameFramework.Sound), the UI and entity group interfaces (GameFramework.UI, GameFramework.Entity) and the
// procedure base (GameFramework.Procedure, imported by Global.cs and DRTask.cs, nothing of it used).
using System;

namespace GameFramework.Resource
{
    public enum LoadResourceStatus { Success, NotExist, NotReady, DependencyError, TypeError, AssetError }

    public delegate void LoadAssetSuccessCallback(string assetName, object asset, float duration, object userData);

    public delegate void LoadAssetFailureCallback(string assetName, LoadResourceStatus status, string errorMessage, object userData);

    public sealed class LoadAssetCallbacks
    {
        public LoadAssetCallbacks(LoadAssetSuccessCallback loadAssetSuccessCallback, LoadAssetFailureCallback loadAssetFailureCallback = null)
        {
            LoadAssetSuccessCallback = loadAssetSuccessCallback ?? throw new GameFrameworkException("Load asset success callback is invalid.");
            LoadAssetFailureCallback = loadAssetFailureCallback;
        }

        public LoadAssetSuccessCallback LoadAssetSuccessCallback { get; }
        public LoadAssetFailureCallback LoadAssetFailureCallback { get; }
    }
}

namespace GameFramework.Localization
{
    /// <summary>The languages the game offers (SettingForm), named as the dictionary folders are.</summary>
    public enum Language
    {
        Unspecified = 0,
        Arabic,
        ChineseSimplified,
        ChineseTraditional,
        English,
        French,
        German,
        Hindi,
    }
}

namespace GameFramework.Utility.Json
{
    public interface IJsonHelper
    {
        string ToJson(object obj);
        T ToObject<T>(string json);
        object ToObject(Type objectType, string json);
    }
}

namespace GameFramework.Sound
{
    public interface ISoundGroup
    {
        bool Mute { get; set; }
    }
}

namespace GameFramework.UI
{
    public interface IUIGroup
    {
        int Depth { get; }
        int UIFormCount { get; }
    }
}

namespace GameFramework.Entity
{
    public interface IEntityGroup
    {
        int EntityCount { get; }
    }
}

namespace GameFramework.Procedure
{
    /// <summary>The base of a game procedure; the game runs none.</summary>
    public abstract class ProcedureBase
    {
    }
}
