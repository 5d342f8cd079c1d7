// Stand-in for Microsoft.Xna.Framework.GamerServices, the Xbox's sign-in, marketplace and Guide
// overlay services, which MonoGame does not have. Nobody is signed in, the game has not been
// bought, and the Guide's dialogs are the console: a message box is written to standard output,
// the keyboard dialog reads one line from standard input.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon
    {
        Error
    }

    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
        }
    }

    public class GamerProfile
    {
    }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; private set; }
    }

    public class SignedInGamer
    {
        public string Gamertag { get; private set; }
        public GamerPrivileges Privileges { get; private set; }

        public GamerProfile GetProfile()
        {
            return new GamerProfile();
        }
    }

    public class SignedInGamerCollection
    {
        /// <summary>
        /// No player is signed in on any pad.
        /// </summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return null; }
        }
    }

    public static class Gamer
    {
        public static SignedInGamerCollection SignedInGamers { get; } = new SignedInGamerCollection();
    }

    public static class Guide
    {
        static Task<string> m_objKeyboard;

        /// <summary>
        /// The game runs as a trial until this is turned off; only a test does that.
        /// </summary>
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static bool IsVisible
        {
            get { return m_objKeyboard != null && !m_objKeyboard.IsCompleted; }
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text, IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon, AsyncCallback callback, object state)
        {
            Console.WriteLine(title);
            Console.WriteLine(text);
            Task<int?> result = Task.FromResult<int?>(focusButton);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return ((Task<int?>)result).Result;
        }

        public static IAsyncResult BeginShowKeyboardInput(PlayerIndex player, string title, string description, string defaultText, AsyncCallback callback, object state)
        {
            Console.WriteLine(title);
            m_objKeyboard = Task.Run(() => Console.In.ReadLine());
            if (callback != null)
            {
                m_objKeyboard.ContinueWith(t => callback(t));
            }
            return m_objKeyboard;
        }

        /// <summary>
        /// The line typed, or null when input has ended, as when the dialog is cancelled.
        /// </summary>
        public static string EndShowKeyboardInput(IAsyncResult result)
        {
            return ((Task<string>)result).Result;
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("No marketplace is available.");
        }
    }
}
