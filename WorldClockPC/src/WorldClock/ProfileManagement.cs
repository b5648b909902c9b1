using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Storage;
using System.Windows.Forms;
using System.Drawing.Imaging;
using BlissCommandSet;
using Image = BlissCommandSet.Image;

namespace WorldClock
{
    /// <summary>
    /// This class is a container for a group of profile related variables and methods.
    /// </summary>
    class ProfileManagement
    {
        /// <summary>
        /// The single tracked player. It stays null until a sign-in starts, and it is cleared while
        /// the sign-in panel is open.
        /// </summary>
        static private SignedInGamer signedInGamer;

        static public GamerProfile Profile;
        static private StorageContainer gmContainer;
        
        static private bool mbStorageShownAskedFor = false;
        static private bool mbStorageShown = false;

        static private Image gamerPic;

        static private bool GuideIsVisibleCache = false;

        static private StorageDevice gmStorageDevice = null;
        static private string msSaveLocation;

        static private bool mbProfileRetrieved = false;
        static private int miPlayerSigningInIndex = 0;
        static private bool mbConfirmQuit = false;
        static private bool mbRetrievingProfile = false;
        static private bool waitForPlayerSignIn= true;
        static private bool mbShowingPurchase = false;
        static private bool trialModeCache= false;

        /// <summary>
        /// One flag per controller, indices 0 to 3. A flag is set while that pad's sign-in panel is
        /// open.
        /// </summary>
        static private bool[] signingInWithStart = new bool[4];
        static private bool mbProfileAskedFor = false;

        static private bool mbSignInCancelled = false;

        static private bool mbGuideVisibleCache = false;

        public enum Purchase { ResultPending, NoSale, Sale, SaleError };

        static public void Init( String saveLocation )
        {
            msSaveLocation = saveLocation;
        }

        /// <summary>
        /// This is an event handler that will fire off whenever a player signs in.
        /// </summary>
        /// <param name="sender">
        /// The calling object.
        /// </param>
        /// <param name="e">
        /// The event variables.
        /// </param>
        static private void GamerSignedIn(object sender, SignedInEventArgs e)
        {
            // Only one profile fetch happens per sign-in prompt. The flag is raised when the panel
            // opens and lowered here.
            if (waitForPlayerSignIn)
            {
                BeginProfileRetrieval((PlayerIndex)miPlayerSigningInIndex);
                waitForPlayerSignIn = false;
            }
        }

        static private void BeginProfileRetrieval( PlayerIndex index )
        {
            signedInGamer = Gamer.SignedInGamers[index];
            // The fetch runs asynchronously, and profileRetrieved finishes it on a callback rather
            // than on this frame.
            signedInGamer.BeginGetProfile(profileRetrieved, null);
            mbRetrievingProfile = true;
        }


        /// <summary>
        /// This method will complete the asynchronous profile retrieve.
        /// </summary>
        /// <param name="result">
        /// The result of the asynchronous operation.
        /// </param>
        static private void profileRetrieved(IAsyncResult result)
        {
            // EndGetProfile completes the operation; Profile is then read from the gamer.
            signedInGamer.EndGetProfile(result);
            Profile = signedInGamer.GetProfile();
            
            mbProfileRetrieved = true;
            mbRetrievingProfile = false;

            gamerPic = Graphics.CreateImage(Profile.GamerPicture);
        }

        /// <summary>
        /// This method lets the game know if a player pressed a button to sign in.
        /// </summary>
        static public bool CheckForSignIn()
        {
            mbSignInCancelled = false;
            bool playerSignedIn = false;
            for (int i = 0; i < 4; i++)
            {
                // Any of the four pads can claim the game by pressing Start or A.
                if ( Joy.Hit( Buttons.Start, i ) || Joy.Hit( Buttons.A, i ) )
                {
                    playerSignedIn = true;
                    // Count is checked first so the indexer is not reached when nobody is signed
                    // in.
                    if (Gamer.SignedInGamers.Count > 0 && Gamer.SignedInGamers[(PlayerIndex)i] != null)
                    {
                        BeginProfileRetrieval((PlayerIndex)i);
                    }
                    else
                    {
                        // Opens a single-pane sign-in panel that does not require an online
                        // profile.
                        Guide.ShowSignIn(1, false);
                        signingInWithStart[i] = true;
                        
                        signedInGamer = null;

                        miPlayerSigningInIndex = i;
                        waitForPlayerSignIn = true;
                    }
                    mbProfileRetrieved = true;

                
                }

                // The panel has just closed: it was visible on the previous call and is hidden
                // now. This relies on the method being called every frame.
                if (signingInWithStart[i] && !Guide.IsVisible && GuideIsVisibleCache )
                {

                    if (Gamer.SignedInGamers[(PlayerIndex)i] != null)
                    {
                        BeginProfileRetrieval((PlayerIndex)i);
                    }
                    else
                    {
                        // The panel closed with no gamer on that pad. This is cleared at the start
                        // of each call, so it reads true for one call only.
                        mbSignInCancelled = true;
                    }
                    signingInWithStart[i] = false;
                }
            }
            // This must run after the loop so the check above compares against the previous frame.
            GuideIsVisibleCache = Guide.IsVisible;
            return playerSignedIn;
        }

        /// <summary>
        /// This method lets the game know if a player signed out.
        /// </summary>
        static public bool CheckForSignOut()
        {
            bool playerSignedOut = false;
            bool signedIn = false;
            
            //Check to see if the people signed in is different to the one that is stored in the game.
            if (signedInGamer != null)
            {
                // Gamers are matched by gamertag. A null tracked gamer counts as signed out.
                foreach (Gamer gm in Gamer.SignedInGamers)
                {
                    if (gm.Gamertag == signedInGamer.Gamertag)
                    {
                        signedIn = true;
                    }
                }
            }

            if (signedIn == false)
            {
                playerSignedOut = true;
            }
            return playerSignedOut;
        }

        /// <summary>
        /// This method lets us know that a user retrieved their profile on this frame.
        /// </summary>
        static public bool PlayerSignedInThisFrame
        {
            get
            {
                bool newPlayerSignIn = false;
                // Returns true once, on the first read after a profile exists and the guide is
                // closed. The flag is not cleared here, so later reads return false.
                if (Profile != null && Guide.IsVisible == false)
                {
                    if (mbProfileAskedFor == false)
                    {
                        mbProfileAskedFor = true;
                        newPlayerSignIn = true;
                    }
                }
                return newPlayerSignIn;
            }
        }
        /// <summary>
        /// This lets us know that the last sign-in was cancelled.
        /// </summary>
        static public bool SignInCancelled
        {
            get
            {
                return mbSignInCancelled ;
            }
        }
        /// <summary>
        /// Returns the player index of the gamer.
        /// </summary>
        static public PlayerIndex CurrentPlayer
        {
            get
            {
                // Needs a tracked gamer; while signedInGamer is null this throws.
                return signedInGamer.PlayerIndex;
            }
        }

        /// <summary>
        /// This method will retrieve the result from showing the purchase screen.
        /// </summary>
        /// <returns>The status of the game selling process.</returns>
        static public Purchase CheckForPurchase()
        {
            Purchase result = Purchase.ResultPending;

            // X on any pad opens the marketplace. purchaseGame returns true on failure, so true
            // maps to SaleError.
            if (mbShowingPurchase == false )
            {
                for (int i = 0; i < 4; i++)
                {
                    if (Joy.Hit(Buttons.X, i))
                    {
                        if (purchaseGame((PlayerIndex)i))
                        {
                            result = Purchase.SaleError;
                        }
                    }
                }
            }
            if (Guide.IsVisible == false)
            {
                // The guide closed since the last call. A sale is reported only if trial mode went
                // from true to false across that visit.
                if( mbGuideVisibleCache )
                {
                    mbShowingPurchase = false;
                    if ( Guide.IsTrialMode == false && trialModeCache )
                    {
                        result = Purchase.Sale;
                    }
                    else
                    {
                        result = Purchase.NoSale;
                    }
                }

                // This is refreshed only while the guide is hidden, so it keeps the trial state
                // from before the marketplace opened.
                trialModeCache = Guide.IsTrialMode;
            }
            mbGuideVisibleCache = Guide.IsVisible;

            return result;
        }
            

        /// <summary>
        /// This method will show the marketplace and report
        /// whether or not it could be shown.
        /// </summary>
        static private bool purchaseGame( PlayerIndex purchaser )
        {
            bool purchaseError = false;
            try
            {
                Guide.ShowMarketplace(purchaser);
                mbShowingPurchase = true;
            }
            catch (GamerPrivilegeException )
            {
                purchaseError = true;
            }
            return purchaseError;
        }

        /// <summary>
        /// This method displays the device selector.
        /// </summary>
        public static void CreateFileLocation()
        {
            if (gmStorageDevice == null)
            {
                // The selector cannot open while the guide is showing, so the call is skipped; a
                // later call has to retry.
                if (Guide.IsVisible == false)
                {
                    Guide.BeginShowStorageDeviceSelector(FindStorageDevice, null);
                }
            }
        }

        /// <summary>
        /// This method checks the result of the device selector.
        /// </summary>
        /// <param name="result">The result of the device selctor.</param>
        static private void FindStorageDevice(IAsyncResult result)
        {
            // This is set before the result is read, so a cancelled selection also counts as
            // shown.
            mbStorageShown = true;

            // This is null when the player cancels the selector.
            gmStorageDevice = Guide.EndShowStorageDeviceSelector(result);

            if (gmStorageDevice != null)
            {
                gmContainer = gmStorageDevice.OpenContainer(msSaveLocation);
            }
        }

        /// <summary>
        /// This method tells us if the storage is shown on the current frame.
        /// </summary>
        static public bool StorageShownThisFrame
        {
            get
            {
                bool storageJustShown = false;
                if( mbStorageShownAskedFor == false && mbStorageShown == true )
                {
                    mbStorageShownAskedFor = true;
                    storageJustShown = true;
                }
                return storageJustShown;
            }
        }


        /// <summary>
        /// This method will save the file.
        /// </summary>
        /// <param name="filename">The name of the file to save.</param>
        static public TStream SaveFile(string filename)
        {
            TStream myStream = null;
            // The null check must come first because storageIsConnected dereferences the device
            // and may dispose the container.
            if (gmStorageDevice != null && storageIsConnected() && gmContainer != null)
            {
                string filePath = Path.Combine(gmContainer.Path, filename);

                try
                {
                    myStream = BliXNA.WriteFile( filePath ) ;
                }
                catch (Exception)
                {
                    // On a write failure the container and device are dropped and the selector
                    // reopened. The caller gets null.
                    gmContainer.Dispose();
                    gmContainer = null;
                    gmStorageDevice = null;
                    CreateFileLocation();
                }
                
            }
            return myStream;
        }

        /// <summary>
        /// This method will load a file from storage.
        /// </summary>
        /// <param name="filename">The name of the file to load</param>
        static public TStream LoadFile(string filename)
        {
            TStream myStream = null;
            if (gmStorageDevice != null && storageIsConnected() )
            {
                // Blocks until the selector callback has opened the container.
                while (gmContainer == null)
                {
                }

                string filePath = Path.Combine(gmContainer.Path, filename); 

               // A missing file yields null rather than an exception.
               if (File.Exists(filePath ))
                {
                    myStream = BliXNA.ReadFile( filePath ); 
                }
            }
            return myStream;
        }

        /// <summary>
        /// Makes sure that the storage is still connected.
        /// </summary>
        static private bool storageIsConnected()
        {
            bool isConnected = gmStorageDevice.IsConnected;
            // On disconnect the container is disposed, both references are cleared and the
            // selector is shown again. False is returned.
            if (gmStorageDevice.IsConnected == false)
            {

                gmContainer.Dispose();
                gmContainer = null;
                gmStorageDevice = null;

                CreateFileLocation();
            }
            return isConnected;
        }

        /// <summary>
        /// Returns the file structure location, once the device selector has opened a container;
        /// null when the player cancelled it.
        /// </summary>
        static public string FilePath
        {
            get
            {
                while (gmContainer == null && (gmStorageDevice != null || !mbStorageShown))
                {
                }
                return gmContainer == null ? null : gmContainer.Path;
            }
        }
    }

}
