// Stand-in for the maker's SDK services: feedback mail, quit, cheat profile and analytics (logged only).
using UnityEngine;

namespace PriveLio
{
    public static class Director
    {
        public static void SendFeedback() { Application.OpenURL("mailto:support@example.com"); }
    }

    public static class NativeInterface
    {
        public static void ApplicationQuit() { Application.Quit(); }
    }

    public static class Profile
    {
        /// <summary>False; it unlocks paid themes, so only a test may set it.</summary>
        public static bool IsEnableCheat { get; set; }
    }

    public static class DWATTHelper
    {
        public static void startStageEvent(string stage) { Debug.Log("Analytics: start " + stage); }

        public static void endStageEvent(bool isClear, int stars) { Debug.Log("Analytics: end " + (isClear ? "clear" : "leave") + " " + stars); }
    }
}
