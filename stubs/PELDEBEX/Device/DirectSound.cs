// Stand-in for the older sound library (PELDEBEX.Library.DirectSound): there is no sound device here,
// so no default device is found and playing a sound only reads it.
using System.IO;

namespace PELDEBEX.Library.DirectSound
{
    public static class AudioCapture
    {
        /// <summary>The default recording device's name; null, as there is none.</summary>
        public static string GetDefaultCaptureDevice() => null;
    }

    public class AudioPlayback
    {
        public AudioPlayback(string deviceName) { DeviceName = deviceName; }

        public string DeviceName { get; }

        /// <summary>The default playback device's name; null, as there is none.</summary>
        public static string getDefaultPlaybackDevice() => null;

        /// <summary>Reads the sound from its start to its end (nothing to play it on).</summary>
        public void play(Stream sound)
        {
            if (sound.CanSeek) sound.Position = 0;
            sound.CopyTo(Stream.Null);
        }
    }
}
