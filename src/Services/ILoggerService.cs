using System;

namespace MELLERIX.Services
{
    /// <summary>
    /// A simple wrapper that allows for simple replacements for whichever logging source is needed.
    /// </summary>
    public interface ILoggerService
    {
        void Debug(string message);
        void Error(string errorMessage);
        void Error(string errorMessage, Exception ex);
        /// <summary>
        /// Log(text, null) binds to the eventName overload, because string is more specific than
        /// object. Log(text) binds to Log(string).
        /// </summary>
        void Log(string message, object sender = null);
        void Log(string eventName, string message = null);
        void Log(string message);
    }
}
