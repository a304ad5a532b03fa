/*
 * Retry contract around an async func: Retry overloads take an optional count and an onRetry
 * callback given the exception and an int, while WaitAndRetry overloads take a delay per attempt
 * number and a callback given the exception and delay.
 */
using System;
using System.Threading.Tasks;

namespace MELLERIX.Services
{
    public interface INetworkService
    {
        Task<T> Retry<T>(Func<Task<T>> func);
        Task<T> Retry<T>(Func<Task<T>> func, int retryCount);
        Task<T> Retry<T>(Func<Task<T>> func, int retryCount, Func<Exception, int, Task> onRetry);
        Task<T> WaitAndRetry<T>(Func<Task<T>> func, Func<int, TimeSpan> sleepDurationProvider);
        Task<T> WaitAndRetry<T>(Func<Task<T>> func, Func<int, TimeSpan> sleepDurationProvider, int retryCount);
        Task<T> WaitAndRetry<T>(Func<Task<T>> func, Func<int, TimeSpan> sleepDurationProvider, int retryCount, Func<Exception, TimeSpan, Task> onRetryAsync);
    }
}
