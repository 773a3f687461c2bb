// Stand-in for TalkingData's analytics plug-in: prints the session's start and stop.
using System;

public static class TalkingDataPlugin
{
    public static void SessionStarted(string appKey, string channelId)
    {
        Console.WriteLine($"[analytics] session started ({appKey}, {channelId})");
    }

    public static void SessionStoped()
    {
        Console.WriteLine("[analytics] session stopped");
    }
}
