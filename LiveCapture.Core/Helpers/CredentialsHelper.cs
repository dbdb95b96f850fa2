using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace LiveCapture.Helpers
{
    /// <summary>
    /// Keeps the credentials of "keep me logged in" per target name in the user's local
    /// application data, encrypted for the current Windows user (DPAPI). A file that cannot be
    /// decrypted throws CryptographicException.
    /// </summary>
    public static class CredentialsHelper
    {
        private static string GetPath(string target)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), target, "credentials.dat");
        }

        public static void SaveCredentials(string target, string username, string password)
        {
            var path = GetPath(target);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var plain = Encoding.UTF8.GetBytes(username + "\n" + password);
            File.WriteAllBytes(path, ProtectedData.Protect(plain, null, DataProtectionScope.CurrentUser));
        }

        /// <summary>
        /// False when nothing is kept for the target.
        /// </summary>
        public static bool TryReadCredentials(string target, out string username, out string password)
        {
            username = password = null;
            var path = GetPath(target);
            if (!File.Exists(path))
                return false;

            var plain = Encoding.UTF8.GetString(ProtectedData.Unprotect(File.ReadAllBytes(path), null, DataProtectionScope.CurrentUser));
            var separator = plain.IndexOf('\n');
            username = plain.Substring(0, separator);
            password = plain.Substring(separator + 1);
            return true;
        }

        public static void RemoveCredentials(string target)
        {
            var path = GetPath(target);
            if (File.Exists(path)) File.Delete(path);
        }
    }
}
