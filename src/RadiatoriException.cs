/*
 * An app-specific exception carrying a user-facing message, thrown for example by Emailer.
 */
using System;

namespace Radiatori
{
    public class RadiatoriException : Exception
    {
        public RadiatoriException(string message) : base(message)
        {
        }
    }
}
