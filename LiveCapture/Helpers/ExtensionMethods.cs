/*
 * Small extensions for shortening text, filtering a folder's files and setting or clearing flags
 * on a file's attributes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace LiveCapture.Helpers
{
    public static class ExtensionMethods
    {
        /// <summary>Cuts the text to at most maxLength characters; null stays null.</summary>
        public static string Truncate(this string value, int maxLength)
        {
            // A negative maxLength on a non-null string reaches Substring and throws.
            return value == null || value.Length <= maxLength ? value : value.Substring(0, maxLength);
        }

        /// <summary>Files whose extension is one of those given, compared without case.</summary>
        public static IEnumerable<FileInfo> GetFilesByExtensions(this DirectoryInfo directory, params string[] extensions)
        {
            // Only the folder's top level is searched, and FileInfo.Extension keeps its leading
            // dot, so pass ".pdf" rather than "pdf".
            return directory.EnumerateFiles().Where(file => extensions.Any(ext => ext.Equals(file.Extension, System.StringComparison.OrdinalIgnoreCase)));
        }

        public static void AddAttributes(this FileInfo file, params FileAttributes[] attributes)
        {
            // Each flag is ORed into the current attributes, and the result is written back once;
            // passing no flags writes them back unchanged.
            file.Attributes = attributes.Aggregate(file.Attributes, (all, attribute) => all | attribute);
        }

        public static void RemoveAttributes(this FileInfo file, params FileAttributes[] attributes)
        {
            // Each flag is cleared with AND NOT, so a flag the file lacks stays unset.
            file.Attributes = attributes.Aggregate(file.Attributes, (all, attribute) => all & ~attribute);
        }
    }
}
