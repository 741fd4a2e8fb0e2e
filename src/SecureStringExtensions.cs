/*
 * Copies each character of a string into a new SecureString and makes it read-only before
 * returning it.
 */
using System;
using System.Linq;
using System.Security;

internal static class SecureStringExtensions
{
    public static SecureString ToSecureString(this string value)
    {
        SecureString secure = new SecureString();
        Array.ForEach(value.ToArray(), secure.AppendChar);
        secure.MakeReadOnly();
        return secure;
    }
}
