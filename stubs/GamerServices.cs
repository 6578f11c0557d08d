// Stand-in for the console's gamer services (profiles, sign-in events, the Guide and its
// store). The console's services do not exist here: each of the four slots holds a local
// profile that is not signed in to Live and may not buy, the game stays a trial, and message
// boxes are written to the console and answered with their focus button.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
using StandIns;

namespace Microsoft.Xna.Framework.GamerServices
{
    public enum MessageBoxIcon { None, Error, Warning, Alert }

    public class GamerPrivileges
    {
        public bool AllowPurchaseContent { get; internal set; }
    }

    public abstract class Gamer
    {
        static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        public string Gamertag { get; internal set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    public class SignedInGamerCollection
    {
        internal readonly SignedInGamer[] Slots = new SignedInGamer[4];

        /// <summary>The profile on that slot, or null when none is signed in there.</summary>
        public SignedInGamer this[PlayerIndex index]
        {
            get { return Slots[(int)index]; }
        }
    }

    public class SignedInGamer : Gamer
    {
        public static event EventHandler<SignedInEventArgs> SignedIn;
        public static event EventHandler<SignedOutEventArgs> SignedOut;

        SignedInGamer(PlayerIndex index)
        {
            PlayerIndex = index;
            Gamertag = "Player" + ((int)index + 1);
            Privileges = new GamerPrivileges();
            Avatar = new AvatarDescription();
        }

        public PlayerIndex PlayerIndex { get; private set; }
        public bool IsSignedInToLive { get { return false; } }
        public GamerPrivileges Privileges { get; private set; }
        public AvatarDescription Avatar { get; private set; }

        /// <summary>Signs a local profile in on the slot and raises SignedIn.</summary>
        public static void SignIn(PlayerIndex index)
        {
            SignedInGamer gamer = new SignedInGamer(index);
            SignedInGamers.Slots[(int)index] = gamer;
            if (SignedIn != null)
                SignedIn(null, new SignedInEventArgs(gamer));
        }

        /// <summary>Signs the slot's profile out and raises SignedOut.</summary>
        public static void SignOut(PlayerIndex index)
        {
            SignedInGamer gamer = SignedInGamers.Slots[(int)index];
            SignedInGamers.Slots[(int)index] = null;
            if (gamer != null && SignedOut != null)
                SignedOut(null, new SignedOutEventArgs(gamer));
        }

        /// <summary>The console starting: a local profile on every slot, nobody listening.</summary>
        internal static void Reset()
        {
            SignedIn = null;
            SignedOut = null;
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++)
                SignedInGamers.Slots[(int)i] = new SignedInGamer(i);
        }
    }

    public class SignedInEventArgs : EventArgs
    {
        public SignedInEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    public class SignedOutEventArgs : EventArgs
    {
        public SignedOutEventArgs(SignedInGamer gamer) { Gamer = gamer; }
        public SignedInGamer Gamer { get; private set; }
    }

    /// <summary>
    /// Starts the stand-in services with the game: profiles on all four slots, the trial on and
    /// the two stand-in pads attached. Each update presses the pads from the keyboard and closes
    /// an open message box.
    /// </summary>
    public class GamerServicesComponent : GameComponent
    {
        public GamerServicesComponent(Game game)
            : base(game)
        {
            SignedInGamer.Reset();
            Guide.Reset();
            StandInPads.Attach();
        }

        public override void Update(GameTime gameTime)
        {
            StandInPads.UpdateFromKeyboard();
            Guide.Update();
            base.Update(gameTime);
        }
    }

    public static class Guide
    {
        static StandInResult pendingMessageBox;

        /// <summary>
        /// The store never sells here, so the game stays a trial. Only a test may set this false.
        /// </summary>
        public static bool SimulateTrialMode { get; set; }

        public static bool IsTrialMode { get { return SimulateTrialMode; } }

        public static bool IsVisible { get; private set; }

        /// <summary>
        /// Chooses the answer to a message box from its focus button; null closes it without an
        /// answer. A test may replace it.
        /// </summary>
        public static Func<int, int?> AnswerMessageBox = focusButton => focusButton;

        internal static void Reset()
        {
            SimulateTrialMode = true;
            IsVisible = false;
            pendingMessageBox = null;
            AnswerMessageBox = focusButton => focusButton;
        }

        /// <summary>There is no store: nothing opens and the trial stays on.</summary>
        public static void ShowMarketplace(PlayerIndex player)
        {
            Console.WriteLine("[Guide] marketplace for " + player + ": no store here, still a trial");
        }

        public static IAsyncResult BeginShowMessageBox(PlayerIndex player, string title, string text,
            IEnumerable<string> buttons, int focusButton, MessageBoxIcon icon,
            AsyncCallback callback, object state)
        {
            Console.WriteLine("[Guide] " + title + ": " + text + " [" + string.Join(" | ", buttons) + "]");
            IsVisible = true;
            pendingMessageBox = new StandInResult(state, callback) { Value = focusButton };
            return pendingMessageBox;
        }

        public static int? EndShowMessageBox(IAsyncResult result)
        {
            return (int?)((StandInResult)result).Value;
        }

        /// <summary>The only device is the local disk, so the selector completes at once.</summary>
        public static IAsyncResult BeginShowStorageDeviceSelector(PlayerIndex player, AsyncCallback callback, object state)
        {
            StandInResult result = new StandInResult(state, callback) { Value = new StorageDevice() };
            result.Complete();
            return result;
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            return (StorageDevice)((StandInResult)result).Value;
        }

        /// <summary>Answers an open message box on the update after it was shown.</summary>
        internal static void Update()
        {
            StandInResult box = pendingMessageBox;
            if (box == null)
                return;
            pendingMessageBox = null;
            box.Value = AnswerMessageBox((int)box.Value);
            Console.WriteLine("[Guide] answer: " + (box.Value == null ? "closed" : box.Value.ToString()));
            IsVisible = false;
            box.Complete();
        }

        class StandInResult : IAsyncResult
        {
            readonly AsyncCallback callback;
            readonly ManualResetEvent done = new ManualResetEvent(false);

            public StandInResult(object state, AsyncCallback callback)
            {
                AsyncState = state;
                this.callback = callback;
            }

            public object Value;
            public object AsyncState { get; private set; }
            public WaitHandle AsyncWaitHandle { get { return done; } }
            public bool CompletedSynchronously { get { return false; } }
            public bool IsCompleted { get; private set; }

            public void Complete()
            {
                IsCompleted = true;
                done.Set();
                if (callback != null)
                    callback(this);
            }
        }
    }
}
