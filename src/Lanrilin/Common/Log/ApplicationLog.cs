/*
 * ApplicationLog sends each Info, Debug or Error message to every target in its list. Each
 * LogTarget checks its level mask, adds a local timestamp and the level name, and hands the line
 * to the derived WriteLine. ConsoleTarget prints the line. FileTarget appends it to a file and
 * creates the folder first.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Lanrilin.Common.Log
{
    /// <summary>
    /// Where log lines go; a target writes only the levels it was created with.
    /// </summary>
    public abstract class LogTarget
    {
        private readonly LogLevels _levels;

        protected LogTarget(LogLevels levels)
        {
            _levels = levels;
        }

        public void Write(LogLevels level, string message)
        {
            // LogLevels is tested as bit flags. A target made with Info | Error writes those two
            // levels and drops Debug.
            if ((_levels & level) != 0)
                WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + level + ": " + message);
        }

        protected abstract void WriteLine(string line);
    }

    public class ConsoleTarget : LogTarget
    {
        public ConsoleTarget(LogLevels levels) : base(levels) { }

        protected override void WriteLine(string line)
        {
            Console.WriteLine(line);
        }
    }

    public class FileTarget : LogTarget
    {
        private readonly string _path;

        public FileTarget(string path, LogLevels levels) : base(levels)
        {
            _path = path;
        }

        protected override void WriteLine(string line)
        {
            // The lock makes writes to this target's file take turns within the process. Each line
            // opens and closes the file again, so nothing stays open between calls.
            lock (this)
            {
                // GetFullPath lets a bare file name resolve to the current folder instead of an
                // empty folder name. CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(_path)));
                File.AppendAllText(_path, line + Environment.NewLine);
            }
        }
    }

    /// <summary>
    /// The program's log: each message goes to every target.
    /// </summary>
    public class ApplicationLog
    {
        public List<LogTarget> Targets { get; } = new List<LogTarget>();

        public void Info(string message) { Write(LogLevels.Info, message); }
        public void Debug(string message) { Write(LogLevels.Debug, message); }
        public void Error(string message) { Write(LogLevels.Error, message); }

        private void Write(LogLevels level, string message)
        {
            // With no targets in the list, a message goes nowhere.
            foreach (var target in Targets)
                target.Write(level, message);
        }
    }
}
