/*
 * Static wrapper around one XACT audio engine with its wave and sound banks. Initialize has to run
 * before Play, Update or Shutdown. The engine's Update should be called every frame, and Shutdown
 * disposes the banks before the engine.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Runic3D
{
    public static class Sound
    {
        static AudioEngine engine;
        static WaveBank wavebank;
        static SoundBank soundbank;

        // Plays the named cue and hands it back so it can be stopped later
        public static Cue Play(string name)
        {
            // Each call gets a new cue from the sound bank, so overlapping plays of one name each
            // get their own handle to stop.
            Cue cue = soundbank.GetCue(name);
            cue.Play();
            return cue;
        }

        public static void Stop(Cue cue)
        {
            cue.Stop(AudioStopOptions.Immediate);
        }

        public static void Initialize()
        {
            engine = new AudioEngine("runeSound.xgs");
            wavebank = new WaveBank(engine, "Wave Bank.xwb");
            soundbank = new SoundBank(engine, "Sound Bank.xsb");
        }

        public static void Update()
        {
            engine.Update();
        }

        public static void Shutdown()
        {
            soundbank.Dispose();
            wavebank.Dispose();
            engine.Dispose();
        }
    }
}
