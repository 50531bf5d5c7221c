namespace Unity.Components.Logs
{
    /// <summary>
    /// Formats with string.Format and writes to the engine's log. A message without args is written
    /// as is, so braces in it need no escaping.
    /// </summary>
    public static class Log
    {
        public static void Debug(string format, params object[] args)
        {
            UnityEngine.Debug.Log(Format(format, args));
        }

        public static void Warning(string format, params object[] args)
        {
            UnityEngine.Debug.LogWarning(Format(format, args));
        }

        public static void Error(string format, params object[] args)
        {
            UnityEngine.Debug.LogError(Format(format, args));
        }

        /// <summary>
        /// Logs an error when the condition is false; never throws, so the caller goes on.
        /// </summary>
        public static void DataAssert(bool condition, string format, params object[] args)
        {
            if (!condition)
                Error(format, args);
        }

        /// <summary>
        /// An assert that has already failed: always logs the error.
        /// </summary>
        public static void DataAssert(string format, params object[] args)
        {
            Error(format, args);
        }

        static string Format(string format, object[] args)
        {
            if (args == null || args.Length == 0)
                return format;
            return string.Format(format, args);
        }
    }
}
