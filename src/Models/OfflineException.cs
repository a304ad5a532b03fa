/*
 * A message-less exception that callers can recognise only by its type.
 */
using System;

namespace MELLERIX.Models
{
    public class OfflineException : Exception
    {
        public OfflineException()
        {
        }
    }
}
