// Stand-in for the maker's Mars.Common library: the program's own exception.
using System;

namespace Mars.Common.Exceptions
{
    public class MarsException : Exception
    {
        public MarsException(string message) : base(message) { }
    }
}
