/*
 * A logger whose every method discards its input.
 */
using System;

namespace MELLERIX.Services
{
    public class LoggerService : ILoggerService
    {
        private const string TAG = "[MELLERIX]";

        public void Debug(string message)
        {
        }

        public void Error(string errorMessage)
        {
        }

        public void Error(string errorMessage, Exception ex)
        {
        }

        public void Log(string message, object sender = null)
        {
        }

        public void Log(string eventName, string message = null)
        {
        }

        public void Log(string message)
        {
            // The object cast selects the sender overload; a bare null would bind to the string
            // overload instead.
            Log(message, (object)null);
        }
    }
}
