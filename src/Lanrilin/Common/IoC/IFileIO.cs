namespace Lanrilin.Common.IoC
{
    /// <summary>
    /// Service used to interface to the file system.
    /// </summary>
    public interface IFileIO    
    {
        /// <summary>
        /// Open a files dialog box so the user can select the file that
        /// should be opened.
        /// </summary>
        /// <param name="defaultPath">Default path to start looking for files.</param>
        /// <param name="filter">Filter for the extension of the file to open.</param>
        /// <param name="defaultExtension">Default extension to add if none is given.</param>
        /// <returns>Path to open - or empty string if no file selected.</returns>
        string OpenFileDialog(string defaultPath, string filter, string defaultExtension);

        /// <summary>
        /// Open a dialog box so the user can specify the file to save to.
        /// </summary>
        /// <param name="defaultPath">Default path to start looking for files.</param>
        /// <param name="filter">Filter for the extension of the file to open.</param>
        /// <param name="defaultExtension">Default extension to add if none is given.</param>
        /// <returns>Path to save to - or empty string if no file selected.</returns>
        string SaveFileDialog(string defaultPath, string filter, string defaultExtension);

        /// <summary>
        /// Save a string to a file.
        /// </summary>
        /// <param name="path">Path to save data.</param>
        /// <param name="data">Data to save.</param>
        /// <returns>TRUE if file saved OK.</returns>
        bool SaveString(string path, string data);
        
        /// <summary>
        /// Save an array of byte to a file.
        /// </summary>
        /// <param name="path">Path to save data.</param>
        /// <param name="data">Data to save.</param>
        /// <returns>TRUE if file saved OK.</returns>
        bool SaveBytes(string path, byte[] data);

        /// <summary>
        /// Open a file and extract a string from it.
        /// </summary>
        /// <param name="path">Path to file to open.</param>
        /// <param name="data">If file read OK then this parameter will contain the file contents.</param>
        /// <returns>TRUE if file opened OK.</returns>
        bool OpenString(string path, out string data);
        
        /// <summary>
        /// Append a string to a file.
        /// </summary>
        /// <param name="path">Path of file to append data.</param>
        /// <param name="data">String to append.</param>
        /// <returns>TRUE if string appended to file.</returns>
        bool AppendString(string path, string data);

        /// <summary>
        /// Test if a file exists.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        /// <returns>TRUE if the file exists.</returns>
        bool Exists(string path);

        /// <summary>
        /// Close resources used by a file.
        /// </summary>
        /// <param name="path">Path to the file.</param>
        /// <returns>TRUE if the resources for the file were closed properly.</returns>
        bool Close(string path);

        /// <summary>
        /// Close all files in use.
        /// </summary>
        void CloseAll();

        /// <summary>
        /// Extract a file name from a path.
        /// </summary>
        /// <param name="path">Path containing file name to break out.</param>
        /// <returns>File name in the path.</returns>
        string GetFileName(string path);
    }
}
