/*
 * Every public overload funnels into Write, which finds the caller on the stack, picks an NLog
 * logger for it and passes the message and args on as a format string.
 */
using NLog;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace LiveCapture
{
    /// <summary>
    /// Static front of NLog used across the program; each entry is logged under the calling
    /// class and method, so "Enter" lines tell where they come from.
    /// </summary>
    public static class Logger
    {
        public static void Info(string message, params object[] args) => Write(LogLevel.Info, null, message, args);

        public static void Debug(string message, params object[] args) => Write(LogLevel.Debug, null, message, args);

        public static void Warn(string message, params object[] args) => Write(LogLevel.Warn, null, message, args);

        public static void Warn(Exception ex, string message, params object[] args) => Write(LogLevel.Warn, ex, message, args);

        public static void Error(string message, params object[] args) => Write(LogLevel.Error, null, message, args);

        public static void Error(Exception ex) => Write(LogLevel.Error, ex, ex.Message, null);

        public static void Error(Exception ex, string message, params object[] args) => Write(LogLevel.Error, ex, message, args);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Write(LogLevel level, Exception ex, string message, object[] args)
        {
            // Frame 0 is Write and frame 1 is the public overload, so frame 2 is the code that
            // called Logger; NoInlining keeps Write in a frame of its own so this count holds.
            var method = new StackFrame(2, false).GetMethod();
            // When no method or type is found, entries go to a logger named "LiveCapture".
            var logger = LogManager.GetLogger(method?.DeclaringType?.FullName ?? nameof(LiveCapture));
            // A call from a method named Load logs "Load - " followed by the message with its args
            // filled in.
            logger.Log(level, ex, $"{method?.Name} - {message}", args);
        }
    }
}
