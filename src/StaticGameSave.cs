/*
 * Keeps player progress in static fields and stores it as XML through the XNA storage API.
 * GameSave is a plain serializable mirror of those fields, and ConvertTo and ConvertFrom copy
 * between the two, field by field. The expected order is: InitDevice starts the asynchronous
 * storage device selector for player one; InitLoad is called until that completes, then takes the
 * device and loads; DoSaveGame writes later. Every failure is swallowed silently. MasterReset
 * restores the starting values and forgets the device.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using System;
using System.IO;
using System.Xml.Serialization;

namespace Runic3D
{
    /// <summary>
    /// XmlSerializer writes these public fields as elements named after them, so renaming a field
    /// changes the file format. An element missing from a file leaves that field at its default.
    /// The five rune flags have no static counterpart, so ConvertTo never sets them and saves hold
    /// false.
    /// </summary>
    public class GameSave
    {
        public int thorLev;
        public int thorScore;
        public int thorHigh;
        public int freyjaLev;
        public int freyjaScore;
        public int freyjaHigh;
        public int lokiLev;
        public int lokiScore;
        public int lokiHigh;
        public int odinLev;
        public int odinScore;
        public int odinHigh;
        public int valhallaLev;
        public int valhallaScore;
        public int valhallaHigh;
        public int timedScore;
        public int timedHigh;
        public int totalRed;
        public int totalGreen;
        public int totalBlue;
        public int totalPurple;
        public int totalBlack;
        public bool thorFinished;
        public bool freyjaFinished;
        public bool lokiFinished;
        public bool odinFinished;
        public bool valhallaFinished;
        public bool redRune;
        public bool greenRune;
        public bool blueRune;
        public bool purpleRune;
        public bool blackRune;
        public bool fixedCamera;
        /// <summary>
        /// Files without a difficulty element load as 2, matching the static default.
        /// </summary>
        public int difficulty = 2;
    }

    static class StaticGameSave
    {
        public static int thorLev = 0;
        public static int thorScore = 0;
        public static int thorHigh = 0;
        public static int freyjaLev = 0;
        public static int freyjaScore = 0;
        public static int freyjaHigh = 0;
        public static int lokiLev = 0;
        public static int lokiScore = 0;
        public static int lokiHigh = 0;
        public static int odinLev = 0;
        public static int odinScore = 0;
        public static int odinHigh = 0;
        public static int valhallaLev = 0;
        public static int valhallaScore = 0;
        public static int valhallaHigh = 0;

        public static int timedScore = 0;
        public static int timedHigh = 0;

        public static int totalRed = 0;
        public static int totalGreen = 0;
        public static int totalBlue = 0;
        public static int totalPurple = 0;
        public static int totalBlack = 0;

        public static bool thorFinished = false;
        public static bool freyjaFinished = false;
        public static bool lokiFinished = false;
        public static bool odinFinished = false;
        public static bool valhallaFinished = false;

        public static int difficulty = 2;
        public static bool fixedCamera = false;

        /// <summary>
        /// Stays null until InitLoad obtains it from the completed selector; InitDevice treats
        /// non-null as ready.
        /// </summary>
        public static StorageDevice device = null;
        /// <summary>
        /// Handle of the pending selector. InitLoad, DoSaveGame and DoLoadGame all read
        /// IsCompleted; before InitDevice has started a selector it is null, and the resulting
        /// exception is caught.
        /// </summary>
        public static IAsyncResult result;

        public static bool gameLoaded = false;
        public static bool deviceInitialised = false;

        /// <summary>
        /// Returns true only once a device is held. Otherwise it starts the selector, but only when
        /// the Guide is not showing and player one is signed in, and returns false.
        /// </summary>
        public static bool InitDevice()
        {
            if (device != null)
            {
                return true;
            }

            if (!Guide.IsVisible && Gamer.SignedInGamers[GameData.PlayerOne] != null)
            {
                try
                {
                    // No callback or state is passed; completion is found by polling result in
                    // InitLoad.
                    result = Guide.BeginShowStorageDeviceSelector(GameData.PlayerOne, null, null);
                    deviceInitialised = true;
                }
                catch { }
            }

            return false;
        }

        /// <summary>
        /// Meant to be called repeatedly until the selector finishes. gameLoaded becomes true even
        /// when no save file existed, because DoLoadGame swallows its own errors. If
        /// EndShowStorageDeviceSelector throws, gameLoaded stays false.
        /// </summary>
        public static void InitLoad()
        {
            try
            {
                if (result.IsCompleted)
                {
                    device = Guide.EndShowStorageDeviceSelector(result);
                    DoLoadGame();
                    gameLoaded = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// The snapshot is taken before the guard, but it is written only with a connected device,
        /// a signed-in player one and a completed selector; otherwise the call does nothing.
        /// </summary>
        public static void DoSaveGame()
        {
            GameSave save = new GameSave();
            ConvertTo(save);

            try
            {
                if (device != null && device.IsConnected && Gamer.SignedInGamers[GameData.PlayerOne] != null && result.IsCompleted)
                {
                    string gamertag = Gamer.SignedInGamers[GameData.PlayerOne].Gamertag.ToString();

                    using StorageContainer container = device.OpenContainer("Runic3DSave");
                    // One file per gamertag inside the Runic3DSave container, so profiles on the
                    // same device keep separate progress; FileMode.Create overwrites the previous
                    // file.
                    string filename = Path.Combine(container.Path, gamertag);
                    using FileStream stream = File.Open(filename, FileMode.Create);
                    XmlSerializer serializer = new XmlSerializer(typeof(GameSave));
                    // Stream and container are closed on leaving this block, also when an
                    // exception jumps out of it to be swallowed.
                    serializer.Serialize(stream, save);
                }
            }
            catch { }
        }

        public static void DoLoadGame()
        {
            try
            {
                // The same guard as saving, so loading before the selector completes changes
                // nothing.
                if (device != null && device.IsConnected && Gamer.SignedInGamers[GameData.PlayerOne] != null && result.IsCompleted)
                {
                    string gamertag = Gamer.SignedInGamers[GameData.PlayerOne].Gamertag.ToString();

                    using StorageContainer container = device.OpenContainer("Runic3DSave");
                                        
                    string filename = Path.Combine(container.Path, gamertag);
                    // With no file, for example on a first run, the statics keep their current
                    // values.
                    if (!File.Exists(filename))
                    {
                        return;
                    }
                    using FileStream stream = File.Open(filename, FileMode.Open, FileAccess.Read);

                    XmlSerializer serializer = new XmlSerializer(typeof(GameSave));

                    // If the file cannot be parsed, the exception skips ConvertFrom, so no static
                    // field is partly overwritten.
                    GameSave save = (GameSave)serializer.Deserialize(stream);

                    ConvertFrom(save);
                }
            }
            catch { }
        }

        /// <summary>
        /// Overwrites every static progress field and setting from the loaded snapshot.
        /// </summary>
        private static void ConvertFrom(GameSave save)
        {
            thorLev = save.thorLev;
            thorScore = save.thorScore;
            thorHigh = save.thorHigh;
            freyjaLev = save.freyjaLev;
            freyjaScore = save.freyjaScore;
            freyjaHigh = save.freyjaHigh;
            lokiLev = save.lokiLev;
            lokiScore = save.lokiScore;
            lokiHigh = save.lokiHigh;
            odinLev = save.odinLev;
            odinScore = save.odinScore;
            odinHigh = save.odinHigh;
            valhallaLev = save.valhallaLev;
            valhallaScore = save.valhallaScore;
            valhallaHigh = save.valhallaHigh;

            timedScore = save.timedScore;
            timedHigh = save.timedHigh;

            totalRed = save.totalRed;
            totalGreen = save.totalGreen;
            totalBlue = save.totalBlue;
            totalPurple = save.totalPurple;
            totalBlack = save.totalBlack;

            thorFinished = save.thorFinished;
            freyjaFinished = save.freyjaFinished;
            lokiFinished = save.lokiFinished;
            odinFinished = save.odinFinished;
            valhallaFinished = save.valhallaFinished;

            difficulty = save.difficulty;
            fixedCamera = save.fixedCamera;
        }

        private static void ConvertTo(GameSave save)
        {
            save.thorLev = thorLev;
            save.thorScore = thorScore;
            save.thorHigh = thorHigh;
            save.freyjaLev = freyjaLev;
            save.freyjaScore = freyjaScore;
            save.freyjaHigh = freyjaHigh;
            save.lokiLev = lokiLev;
            save.lokiScore = lokiScore;
            save.lokiHigh = lokiHigh;
            save.odinLev = odinLev;
            save.odinScore = odinScore;
            save.odinHigh = odinHigh;
            save.valhallaLev = valhallaLev;
            save.valhallaScore = valhallaScore;
            save.valhallaHigh = valhallaHigh;

            save.timedScore = timedScore;
            save.timedHigh = timedHigh;

            save.totalRed = totalRed;
            save.totalGreen = totalGreen;
            save.totalBlue = totalBlue;
            save.totalPurple = totalPurple;
            save.totalBlack = totalBlack;

            save.thorFinished = thorFinished;
            save.freyjaFinished = freyjaFinished;
            save.lokiFinished = lokiFinished;
            save.odinFinished = odinFinished;
            save.valhallaFinished = valhallaFinished;

            save.difficulty = difficulty;
            save.fixedCamera = fixedCamera;
        }

        /// <summary>
        /// Resets progress and settings to their initial values, without writing a save. Clearing
        /// device and the two flags makes the next InitDevice start a fresh selector; result is
        /// left as it was.
        /// </summary>
        public static void MasterReset()
        {
            thorLev = 0;
            thorScore = 0;
            thorHigh = 0;
            freyjaLev = 0;
            freyjaScore = 0;
            freyjaHigh = 0;
            lokiLev = 0;
            lokiScore = 0;
            lokiHigh = 0;
            odinLev = 0;
            odinScore = 0;
            odinHigh = 0;
            valhallaLev = 0;
            valhallaScore = 0;
            valhallaHigh = 0;

            timedScore = 0;
            timedHigh = 0;

            totalRed = 0;
            totalGreen = 0;
            totalBlue = 0;
            totalPurple = 0;
            totalBlack = 0;

            thorFinished = false;
            freyjaFinished = false;
            lokiFinished = false;
            odinFinished = false;
            valhallaFinished = false;

            difficulty = 2;
            fixedCamera = false;

            device = null;
            gameLoaded = false;
            deviceInitialised = false;
        }
    }
}
