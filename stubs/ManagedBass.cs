// Stand-in for ManagedBass (playback on a sound device), which no registry here serves. A plain
// replacement: it keeps each stream's file, loop flag, volume and state, plays nothing, and writes
// what starts and stops playing to the console.
using System;
using System.Collections.Generic;
using System.IO;

namespace ManagedBass
{
    public enum ChannelAttribute
    {
        Volume = 2
    }

    [Flags]
    public enum BassFlags
    {
        Default = 0,
        Loop = 4
    }

    public static class Bass
    {
        private class Stream
        {
            public string File;
            public bool Loop;
            public bool Playing;
            public float Volume = 1;
        }

        private static readonly Dictionary<int, Stream> streams = new Dictionary<int, Stream>();
        private static int lastHandle;

        public static bool Init() => true;

        public static bool Free()
        {
            foreach (int handle in new List<int>(streams.Keys))
                StreamFree(handle);
            return true;
        }

        // As the library answers: 0 when the file can't be opened, else a new stream's handle.
        public static int CreateStream(string file, long offset = 0, long length = 0, BassFlags flags = BassFlags.Default)
        {
            if (!System.IO.File.Exists(file))
                return 0;
            streams[++lastHandle] = new Stream { File = file, Loop = flags.HasFlag(BassFlags.Loop) };
            return lastHandle;
        }

        public static bool StreamFree(int handle)
        {
            ChannelStop(handle);
            return streams.Remove(handle);
        }

        public static bool ChannelPlay(int handle, bool restart = false)
        {
            if (!streams.TryGetValue(handle, out Stream stream))
                return false;
            stream.Playing = true;
            Console.WriteLine("Bass: plays " + Path.GetFileName(stream.File) + (stream.Loop ? " (loop)" : "") + ", volume " + stream.Volume);
            return true;
        }

        public static bool ChannelStop(int handle)
        {
            if (!streams.TryGetValue(handle, out Stream stream))
                return false;
            if (stream.Playing)
                Console.WriteLine("Bass: stops " + Path.GetFileName(stream.File));
            stream.Playing = false;
            return true;
        }

        public static bool ChannelSetAttribute(int handle, ChannelAttribute attribute, float value)
        {
            if (!streams.TryGetValue(handle, out Stream stream))
                return false;
            stream.Volume = value;
            return true;
        }

        public static bool ChannelSlideAttribute(int handle, ChannelAttribute attribute, float value, int time)
        {
            return ChannelSetAttribute(handle, attribute, value);
        }
    }
}
