// Stand-in for Unity's engine: the console (printed lines) and the application.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Engine.Output.WriteLine(message);

        public static void LogWarning(object message) => Engine.Output.WriteLine("Warning: " + message);

        public static void LogError(object message) => Engine.Output.WriteLine("Error: " + message);

        // One line: the exception's type and message, and the game's method it came from.
        public static void LogException(Exception exception)
        {
            StackFrame frame = new StackTrace(exception).GetFrames().FirstOrDefault(f => f.GetMethod()?.DeclaringType?.Assembly.GetName().Name == "Assembly-CSharp");
            string where = "";
            if (frame != null)
            {
                var method = frame.GetMethod();
                Type type = method.DeclaringType;
                string methodName = method.Name;
                while (type.Name.StartsWith("<") || type.Name.Contains(">") && type.DeclaringType != null)
                {
                    Match m = Regex.Match(type.Name, "<(.+?)>");
                    methodName = m.Success && m.Groups[1].Value.Length > 0 ? m.Groups[1].Value : methodName;
                    type = type.DeclaringType;
                }
                Match lambda = Regex.Match(methodName, "^<(.+?)>");
                where = " (at " + type.Name + "." + (lambda.Success ? lambda.Groups[1].Value : methodName) + ")";
            }
            Engine.Output.WriteLine(exception.GetType().Name + ": " + exception.Message + where);
        }
    }

    public static class Application
    {
        // The setting STREAMING_ASSETS, else a folder StreamingAssets in the working directory.
        public static string streamingAssetsPath => Environment.GetEnvironmentVariable("STREAMING_ASSETS") ?? Path.Combine(Directory.GetCurrentDirectory(), "StreamingAssets");

        /// <summary>
        /// Only sets a flag for the host to check, and the process keeps running, unlike a Unity
        /// player, which shuts down.
        /// </summary>
        public static void Quit() => Engine.QuitRequested = true;
    }
}
