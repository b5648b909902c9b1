// Stand-in for the XNA Framework 3.1 (gamer services: sign-in and marketplace), written for this
// project from its callers: nobody is ever signed in, the title runs in trial mode, and showing the
// sign-in or the marketplace sets nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;

namespace Microsoft.Xna.Framework.GamerServices
{
    public class GamerPrivilegeException : Exception
    {
    }

    public class GamerProfile
    {
        internal GamerProfile()
        {
        }

        public Texture2D GamerPicture { get; private set; }
    }

    public class SignedInEventArgs : EventArgs
    {
        internal SignedInEventArgs(SignedInGamer gamer)
        {
            Gamer = gamer;
        }

        public SignedInGamer Gamer { get; private set; }
    }

    public class Gamer
    {
        private static readonly SignedInGamerCollection signedInGamers = new SignedInGamerCollection();

        internal Gamer()
        {
        }

        public string Gamertag { get; internal set; }

        public static SignedInGamerCollection SignedInGamers
        {
            get { return signedInGamers; }
        }
    }

    // No instance exists in the stand-in, since nobody signs in.
    public class SignedInGamer : Gamer
    {
        internal SignedInGamer()
        {
        }

        // Never raised.
        public static event EventHandler<SignedInEventArgs> SignedIn
        {
            add
            {
            }
            remove
            {
            }
        }

        public PlayerIndex PlayerIndex { get; internal set; }

        public IAsyncResult BeginGetProfile(AsyncCallback callback, object asyncState)
        {
            return CompletedResult.Complete(callback, asyncState);
        }

        public GamerProfile EndGetProfile(IAsyncResult result)
        {
            return GetProfile();
        }

        public GamerProfile GetProfile()
        {
            // A new profile on each call, with GamerPicture left null; XNA fills it with the
            // gamer's picture.
            return new GamerProfile();
        }
    }

    // Always empty.
    public class SignedInGamerCollection : IEnumerable<SignedInGamer>
    {
        private readonly List<SignedInGamer> gamers = new List<SignedInGamer>();

        internal SignedInGamerCollection()
        {
        }

        public int Count
        {
            get { return gamers.Count; }
        }

        // Null when nobody is signed in on that pad.
        public SignedInGamer this[PlayerIndex index]
        {
            get { return gamers.Find(g => g.PlayerIndex == index); }
        }

        public IEnumerator<SignedInGamer> GetEnumerator()
        {
            return gamers.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public static class Guide
    {
        public static bool IsVisible
        {
            // Fixed false; in XNA it is true while a Guide screen is showing.
            get { return false; }
        }

        // XNA's own debugging switch; the stand-in starts unpaid and only a test sets it.
        public static bool SimulateTrialMode { get; set; } = true;

        public static bool IsTrialMode
        {
            get { return SimulateTrialMode; }
        }

        public static void ShowSignIn(int paneCount, bool onlineOnly)
        {
        }

        public static void ShowMarketplace(PlayerIndex player)
        {
        }

        // Completes at once: the callback runs before this returns.
        public static IAsyncResult BeginShowStorageDeviceSelector(AsyncCallback callback, object state)
        {
            return CompletedResult.Complete(callback, state);
        }

        public static StorageDevice EndShowStorageDeviceSelector(IAsyncResult result)
        {
            // The result is ignored and each call returns a new device; XNA gives the device the
            // player chose, or null if the selector was cancelled.
            return new StorageDevice();
        }
    }

    internal class CompletedResult : IAsyncResult
    {
        private CompletedResult(object asyncState)
        {
            AsyncState = asyncState;
        }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return new ManualResetEvent(true); }
        }

        public bool CompletedSynchronously
        {
            get { return true; }
        }

        public bool IsCompleted
        {
            get { return true; }
        }

        internal static IAsyncResult Complete(AsyncCallback callback, object asyncState)
        {
            CompletedResult result = new CompletedResult(asyncState);
            if (callback != null)
            {
                callback(result);
            }
            return result;
        }
    }
}
