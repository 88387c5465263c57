// Stand-in for the Android Native Audio plugin (AndroidNativeAudio): a sound pool with no sound; it keeps loaded files and the streams playing them.
using System.Collections.Generic;

public static class AndroidNativeAudio
{
    private static readonly List<string> s_files = new List<string>();
    private static readonly List<int> s_streams = new List<int>();
    private static int s_poolSize = 1;
    private static int s_nextStream = 1;

    // At most this many streams play at once.
    public static void makePool(int maxStreams)
    {
        s_poolSize = maxStreams > 0 ? maxStreams : 1;
        s_streams.Clear();
    }

    // Gives the file's ID for play; loading the same file twice gives the same ID.
    public static int load(string audioFile)
    {
        int index = s_files.IndexOf(audioFile);
        if (index < 0)
        {
            s_files.Add(audioFile);
            index = s_files.Count - 1;
        }
        return index + 1;
    }

    // Gives the ID of the new stream, or -1 for a file that was never loaded. A full pool stops its oldest stream.
    public static int play(int fileID, float leftVolume, float rightVolume, int priority, int loop, float rate)
    {
        if (fileID < 1 || fileID > s_files.Count)
            return -1;

        if (s_streams.Count >= s_poolSize)
            s_streams.RemoveAt(0);

        int streamID = s_nextStream++;
        s_streams.Add(streamID);
        return streamID;
    }

    public static void stop(int streamID)
    {
        s_streams.Remove(streamID);
    }
}
