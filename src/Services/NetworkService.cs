/*
 * Thin wrappers over Polly that rerun an async delegate on any exception, either immediately or
 * after a computed delay, and return its result. Every public overload forwards to one of two
 * inner methods, which supply a retry count of 1 and a no-op callback when none is given.
 */
using System;
using System.Threading.Tasks;
using Polly;

namespace MELLERIX.Services
{
    public class NetworkService : INetworkService
    {
        public async Task<T> Retry<T>(Func<Task<T>> func)
        {
            return await RetryInner(func);
        }

        public async Task<T> Retry<T>(Func<Task<T>> func, int retryCount)
        {
            return await RetryInner(func, retryCount);
        }

        public async Task<T> Retry<T>(Func<Task<T>> func, int retryCount, Func<Exception, int, Task> onRetry)
        {
            return await RetryInner(func, retryCount, onRetry);
        }

        public async Task<T> WaitAndRetry<T>(Func<Task<T>> func, Func<int, TimeSpan> sleepDurationProvider)
        {
            return await WaitAndRetryInner(func, sleepDurationProvider);
        }

        public async Task<T> WaitAndRetry<T>(Func<Task<T>> func, Func<int, TimeSpan> sleepDurationProvider, int retryCount)
        {
            return await WaitAndRetryInner(func, sleepDurationProvider, retryCount);
        }

        public async Task<T> WaitAndRetry<T>(Func<Task<T>> func, Func<int, TimeSpan> sleepDurationProvider, int retryCount, Func<Exception, TimeSpan, Task> onRetryAsync)
        {
            return await WaitAndRetryInner(func, sleepDurationProvider, retryCount, onRetryAsync);
        }

        /// <summary>
        /// retryCount counts retries, not attempts: with the default of 1 the delegate runs at most
        /// twice, and if the last run throws, that exception reaches the caller.
        /// </summary>
        internal async Task<T> RetryInner<T>(Func<Task<T>> func, int retryCount = 1, Func<Exception, int, Task> onRetry = null)
        {
            onRetry = onRetry ?? ((e, i) => Task.Factory.StartNew(() => { }));
            return await Policy
                   .Handle<Exception>()
                   .RetryAsync(retryCount, onRetry)
                   .ExecuteAsync(func);
        }

        /// <summary>
        /// sleepDurationProvider receives the 1-based retry number; for example, n =&gt;
        /// TimeSpan.FromSeconds(n * 2) with retryCount 3 waits 2, 4 and 6 seconds before the
        /// second, third and fourth attempts.
        /// </summary>
        internal async Task<T> WaitAndRetryInner<T>(Func<Task<T>> func, Func<int, TimeSpan> sleepDurationProvider, int retryCount = 1, Func<Exception, TimeSpan, Task> onRetryAsync = null)
        {
            onRetryAsync = onRetryAsync ?? ((e, t) => Task.Factory.StartNew(() => { }));
            return await Policy
                    .Handle<Exception>()
                    .WaitAndRetryAsync(retryCount, sleepDurationProvider, onRetryAsync)
                    .ExecuteAsync(func);
        }
    }
}
