/*
 * Forwards log calls to App Center, sending messages as analytics events and errors as crash
 * reports with the message attached as a property.
 */
using System;
using System.Collections.Generic;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace MELLERIX.Services
{
    public class TrackService : ILoggerService
    {
        public void Debug(string message)
        {
            Analytics.TrackEvent("Info", new Dictionary<string, string>
            {
                { "logger", nameof(ILoggerService) },
                { "message", message }
            });
        }

        public void Error(string errorMessage)
        {
            // The wrapping exception is never thrown, so it carries no stack trace.
            Crashes.TrackError(new Exception(errorMessage));
        }

        public void Error(string errorMessage, Exception ex)
        {
            Crashes.TrackError(ex, new Dictionary<string, string>
            {
                { "message", errorMessage }
            });
        }

        public void Log(string message, object sender = null)
        {
            var data = new Dictionary<string, string>
            {
                { "logger", sender != null ? sender.ToString() : nameof(ILoggerService) },
                { "message", message }
            };
            Analytics.TrackEvent("Info", data);
        }

        /// <summary>
        /// Unlike the other overloads, the first argument becomes the event name, and a blank
        /// message is left out of the properties.
        /// </summary>
        public void Log(string eventName, string message = "")
        {
            var data = new Dictionary<string, string>
            {
                { "logger", nameof(ILoggerService) },
            };
            if (!string.IsNullOrWhiteSpace(message))
            {
                data.Add("message", message);
            }

            Analytics.TrackEvent(eventName, data);
        }

        public void Log(string message)
        {
            // The cast routes to the sender overload, so the text is sent as the message of an
            // "Info" event rather than as an event name.
            Log(message, (object)null);
        }
    }
}
