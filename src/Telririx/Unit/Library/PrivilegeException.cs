/*
 * An exception type that adds nothing beyond a parameterless constructor and a message
 * constructor.
 */
using System;

namespace Telririx.Unit.Library
{
    public class PrivilegeException : Exception
    {
        public PrivilegeException()
        {
            
        }

        public PrivilegeException(string message): base(message)
        {
            
        }
    }
}
