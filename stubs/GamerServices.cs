// Stand-in for Microsoft.Xna.Framework.GamerServices (Xbox LIVE: sign-in, trial and
// marketplace), which MonoGame does not have and these machines cannot reach. It holds only
// the members BFT calls. It answers unpaid: the game is a trial and nobody is signed in, so
// the game's own "not signed into Xbox LIVE" notice shows when a player asks to unlock.
// Only a test's own call (through InternalsVisibleTo) may set IsTrialMode.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum NotificationPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        CenterLeft,
        Center,
        CenterRight,
        BottomLeft,
        BottomCenter,
        BottomRight
    }

    public static class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;

        public static bool IsVisible { get; internal set; }

        public static NotificationPosition NotificationPosition { get; set; }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }

    public static class GamerServicesDispatcher
    {
        public static IntPtr WindowHandle { get; set; }

        public static void Initialize(IServiceProvider services)
        {
        }

        public static void Update()
        {
        }
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public class SignedInGamer
    {
        public PlayerIndex PlayerIndex { get; internal set; }

        public GamerPrivileges Privileges { get; } = new GamerPrivileges();
    }

    public static class Gamer
    {
        public static List<SignedInGamer> SignedInGamers { get; } = new List<SignedInGamer>();
    }
}
