namespace Flagstone.Log
{
    /// <summary>
    /// Choice of base folder; the values mirror ProgramSettingsBaseFolder one for one.
    /// </summary>
    public enum ProgramLogBaseFolder
    {
        AssemblyPath,

        AppDataPath,

        ProgramDataPath,

        MyDocumentsPath,
    };
}
