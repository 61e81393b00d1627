// Stand-in for Unity's Java bridge (AndroidJavaClass, AndroidJavaObject) and, behind
// UnityPlayer.currentActivity, for the game's Android activity with its ad, billing, analytics and push SDK.
// The activity prints each call it receives as one line, "[android] Method(arg1, arg2)", keeps the lines in
// AndroidActivity.Calls, and answers on the next frame the way the SDK does, by a message to the GameObject
// named "SDKManager": a reward video is watched (OnRewardVideoCompleted); billing answers unpaid
// (OnBoughtFailed) unless a test sets AndroidActivity.Paid (OnProductBought with the purchase JSON).
// Everything else (interstitial, push texts, score, consume, analytics) is printed only.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        public void Call(string methodName, params object[] args) { Receive(methodName, args); }

        public T GetStatic<T>(string fieldName)
        {
            if (m_ClassName == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity") return (T)(object)AndroidActivity.Current;
            throw new NotSupportedException(m_ClassName + "." + fieldName);
        }

        internal virtual void Receive(string methodName, object[] args)
        {
            throw new NotSupportedException(m_ClassName + "." + methodName);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    /// <summary>The device's activity as the game's SDK side sees it. Not Unity's API.</summary>
    public sealed class AndroidActivity : AndroidJavaObject
    {
        internal static readonly AndroidActivity Current = new AndroidActivity();

        /// <summary>The lines printed for the calls received, oldest first.</summary>
        public static readonly List<string> Calls = new List<string>();

        /// <summary>Whether billing answers a purchase as paid; only a test sets it.</summary>
        public static bool Paid;

        private AndroidActivity() : base("com.unity3d.player.UnityPlayerActivity") { }

        /// <summary>
        /// The app spent that many seconds in the background: the SDK sends PauseGame on the next frame, and
        /// ResumeGame and BackgroundBonus("seconds") on the frame after.
        /// </summary>
        public static void Background(int seconds)
        {
            Engine.NextFrame(() =>
            {
                Send("PauseGame", null);
                Answer("ResumeGame", null);
                Answer("BackgroundBonus", seconds.ToString());
            });
        }

        internal override void Receive(string methodName, object[] args)
        {
            string line = "[android] " + methodName + "(" + string.Join(", ", args) + ")";
            Calls.Add(line);
            Console.WriteLine(line);
            if (methodName == "ShowRewardVideo") Answer("OnRewardVideoCompleted", string.Empty);
            else if (methodName == "BuyProduct" && Paid) Answer("OnProductBought", PurchaseJson((string)args[0]));
            else if (methodName == "BuyProduct") Answer("OnBoughtFailed", "Payment not completed");
        }

        private static string PurchaseJson(string productId)
        {
            long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            return "{\"orderId\":\"GPA." + now + "\",\"packageName\":\"com.example.game\",\"productId\":\"" + productId
                + "\",\"purchaseTime\":" + now + ",\"purchaseState\":0,\"developerPayload\":\"\",\"purchaseToken\":\"token." + now + "\"}";
        }

        private static void Answer(string method, string arg) { Engine.NextFrame(() => Send(method, arg)); }

        private static void Send(string method, string arg)
        {
            GameObject sdk = GameObject.Find("SDKManager");
            if (sdk != null) sdk.SendMessage(method, arg);
        }
    }
}
