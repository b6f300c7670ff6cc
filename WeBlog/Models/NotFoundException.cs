/*
 * Exception type whose three constructors only pass their arguments to the matching
 * System.Exception constructors.
 */
using System;

namespace WeBlog.Models
{
    public class NotFoundException : Exception
    {
        public NotFoundException() { }

        public NotFoundException(string message)
            : base(message)
        {
        }

        public NotFoundException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
