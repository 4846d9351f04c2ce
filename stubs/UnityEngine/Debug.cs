// Stand-in for Unity's Debug: log lines to standard output, safe from any thread.
using System;

namespace UnityEngine;

public static class Debug
{
    static readonly object sync = new object();

    static void Write(string text)
    {
        lock (sync)
            Console.WriteLine(text);
    }

    public static void Log(object message) => Write(message?.ToString() ?? "Null");
    public static void LogWarning(object message) => Write("Warning: " + message);
    public static void LogError(object message) => Write("Error: " + message);
    public static void LogException(Exception exception) => Write("Exception: " + exception);
}
