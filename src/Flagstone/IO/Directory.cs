/*
 * Static path helpers split backslash-separated paths into name and folder, find the entry
 * assembly's file and folder, and return special folders, which are created if missing. They also
 * convert between relative and absolute paths. GetAssemblyName and GetAssemblyPath reuse the two
 * splitting helpers, and ProgramLog appends a backslash to these folder results for its log
 * location.
 */
using System;
using System.IO;
using System.Reflection;

namespace Flagstone.IO
{
    public class Directory
    {
        #region Public Methods

        public static string GetOnlyFilename(string fileWithPath)
        {
            string fileName = fileWithPath;
            // Only backslashes count as separators: C:\logs\app.exe gives app.exe, a name without
            // one comes back unchanged, and a trailing backslash gives an empty string.
            int slashIndex = fileName.LastIndexOf("\\");

            if (slashIndex < 0)
            {
                return fileWithPath;
            }
            else if (slashIndex >= 0)
            {
                fileName = fileName.Substring(slashIndex + 1, fileName.Length - slashIndex - 1);
            }

            return fileName;
        }

        public static string GetOnlyPath(string fileWithPath)
        {
            string path = fileWithPath;
            // C:\logs\app.exe gives C:\logs without the trailing separator, and input with no
            // backslash gives an empty string.
            int slashIndex = path.LastIndexOf("\\");

            if (slashIndex < 0)
            {
                return string.Empty;
            }
            else if (slashIndex < path.Length)
            {
                path = path.Substring(0, slashIndex);
            }

            return path;
        }
            
        public static string GetAssemblyName()
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            // GetEntryAssembly can return null when there is no managed entry point, so callers
            // get null instead of a name.
            if (entryAssembly != null)
                return GetOnlyFilename(entryAssembly.Location);
            else
                return null;
        }
    
        public static string GetAssemblyPath()
        {
            Assembly entryAssembly = Assembly.GetEntryAssembly();
            if (entryAssembly != null)
                return GetOnlyPath(entryAssembly.Location);
            else
                return null;
        }

        public static string GetAppDataPath()
        {
            // SpecialFolderOption.Create makes the folder if it doesn't exist yet.
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create);
        }

        public static string GetProgramDataPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData, Environment.SpecialFolderOption.Create);
        }

        public static string GetMyDocumentsPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
        }        

        public static string GetRelativePath(string fromPath, string toPath)
        {
            if (String.IsNullOrEmpty(fromPath))
            {
                return toPath;
            }

            if (String.IsNullOrEmpty(toPath))
            {
                return toPath;
            }

            // The empty checks run first, and a relative target is returned as is because Uri
            // below needs absolute paths; a relative fromPath would still make new Uri throw.
            if (!Path.IsPathRooted(toPath))
                return toPath; // Already relative presumably!            

            Uri fromUri = new Uri(fromPath);
            Uri toUri = new Uri(toPath);

            if (fromUri.Scheme != toUri.Scheme)
            { 
                return toPath; 
            }

            // Uri treats a fromPath without a trailing separator as a file, so C:\a\b to
            // C:\a\c\d.txt gives c/d.txt, while C:\a\b\ gives ../c/d.txt; unescaping turns %20
            // back into spaces.
            string relativePath = Uri.UnescapeDataString(fromUri.MakeRelativeUri(toUri).ToString());

            if(toUri.Scheme.Equals("file", StringComparison.InvariantCultureIgnoreCase)) 
            { 
                // Uri output uses forward slashes, so file paths are turned back into Windows
                // separators.
                relativePath = relativePath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar); 
            }

            return relativePath;
        }

        /// <summary>
        /// Combines the base folder with the relative path
        /// </summary>
        /// <param name="absoluteBasePath">excluding the file name</param>
        /// <param name="relativePath">with file name</param>
        /// <returns></returns>
        public static string GetAbsolutePath(string absoluteBasePath, string relativePath)
        {
            // Null input or an already rooted relativePath is returned untouched, so a full path
            // passes straight through.
            if (relativePath == null || absoluteBasePath == null || Path.IsPathRooted(relativePath))
            {
                return relativePath; 
            }

            // The base is a folder; a trailing backslash is dropped so only one separator joins them.
            string currentPath = absoluteBasePath.TrimEnd('\\');
            // For example, C:\data\ and sub\f.txt give C:\data\sub\f.txt.
            return currentPath + Path.DirectorySeparatorChar + relativePath;
        }

        #endregion Public Methods
    }
}
