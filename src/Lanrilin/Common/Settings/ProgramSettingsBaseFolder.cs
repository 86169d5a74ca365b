namespace Lanrilin.Common.Settings
{
    /// <summary>
    /// Options for where program settings should be stored.
    /// </summary>
    public enum ProgramSettingsBaseFolder   
    {
        /// <summary>
        /// Save settings to the application path.
        /// </summary>
        AssemblyPath,

        /// <summary>
        /// Save settings to an application data folder.
        /// </summary>
        AppDataPath,

        /// <summary>
        /// Save settings to the common (all users) application data folder.
        /// </summary>
        ProgramDataPath,

        /// <summary>
        /// Save settings in the my documents folder.
        /// </summary>
        MyDocumentsPath,
    };
}
