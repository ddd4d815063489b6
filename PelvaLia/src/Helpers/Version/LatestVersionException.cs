/*
 * Exception type for failures in the latest-version check; the constructor taking only an inner
 * exception gives it an empty message.
 */
using System;

namespace PelvaLia.Helpers.Version
{
    public class LatestVersionException : Exception
    {
        public LatestVersionException(string message) : base(message)
        {

        }
        public LatestVersionException(Exception innerException) : base("", innerException)
        {
        }
        public LatestVersionException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
