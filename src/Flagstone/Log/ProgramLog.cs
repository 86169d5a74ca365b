using System;

namespace Flagstone.Log
{
    //////////////////////////////////////////////////////////////////////////////////
    //////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// ProgramLog can be used in Multithreaded mode without syncronization.
    /// This is because, LogTo() method considers all exceptions and try twice before it throw exception
    /// Log is possible even if file is in use by other threads/processes.
    /// </summary>
    public sealed class ProgramLog
    {
        #region Data Members

        /// <summary>
        /// The three level flags are independent; each LogToX call below checks only its own flag.
        /// </summary>
        private bool _logBasic = false;
        private bool _logMedium = false;
        private bool _logExtensive = false;
        private string _baseFolderPath = string.Empty;
        private string _progName = string.Empty;
        private string _dirName = string.Empty;
        private ProgramLogBaseFolder _baseLogPath = ProgramLogBaseFolder.AssemblyPath;

        #endregion Data Members

        #region Constructors

        /// <summary>
        /// Private constructor
        /// </summary>
        private ProgramLog()
        {
            // Goes through the property setter so _baseFolderPath is filled from the entry assembly
            // folder at construction.
            this.BaseLogPath = ProgramLogBaseFolder.AssemblyPath;
        }

        #endregion Constructors

        #region Properties

        public static ProgramLog Instance
        {
            get
            {
                // The lock makes the null check and creation one step, so concurrent first callers
                // get the same instance.
                lock (_lock)
                {
                    //if this is the first call, then create the singleton object.
                    if (_instance == null)
                    {
                        _instance = new ProgramLog();
                    }

                    return _instance;
                }
            }
        }

        /// <summary>
        /// Determines the base path where the log files will be saved
        /// </summary>
        public ProgramLogBaseFolder BaseLogPath
        {
            get
            {
                return _baseLogPath;
            }

            set
            {
                _baseLogPath = value;

                // Each known folder gets a trailing backslash so file names can be appended
                // directly; any other value leaves an empty prefix, which makes log paths relative
                // to the current directory.
                switch (_baseLogPath)
                {
                    case ProgramLogBaseFolder.AssemblyPath:
                        // GetAssemblyPath returns null when there is no entry assembly;
                        // concatenation then yields just a backslash.
                        _baseFolderPath = Flagstone.IO.Directory.GetAssemblyPath() + "\\";
                        break;
                    case ProgramLogBaseFolder.AppDataPath:
                        _baseFolderPath = Flagstone.IO.Directory.GetAppDataPath() + "\\";
                        break;
                    case ProgramLogBaseFolder.ProgramDataPath:
                        _baseFolderPath = Flagstone.IO.Directory.GetProgramDataPath() + "\\";
                        break;
                    case ProgramLogBaseFolder.MyDocumentsPath:
                        _baseFolderPath = Flagstone.IO.Directory.GetMyDocumentsPath() + "\\";
                        break;
                    default:
                        _baseFolderPath = string.Empty;
                        break;                
                }            
            }
        }            
        
        /// <summary>
        /// Enables basic logging
        /// </summary>
        public bool LogBasic
        {
            get
            {
                return _logBasic;
            }

            set
            {
                _logBasic = value;
                // SubscribeToEvents has an empty body, so this call currently has no effect.
                SubscribeToEvents();
            }
        }

        /// <summary>
        /// Enables medium logging
        /// </summary>
        public bool LogMedium
        {
            get
            {
                return _logMedium;
            }
            set
            {
                _logMedium = value;
                SubscribeToEvents();
            }
        }
                    
        /// <summary>
        /// Enables extensive logging
        /// </summary>
        public bool LogExtensive
        {
            get
            {
                return _logExtensive;
            }
            set
            {
                _logExtensive = value;
                SubscribeToEvents();
            }
        }
        #endregion Properties

        #region Comstructors

        /// <summary>
        /// start logs
        /// </summary>
        /// <param name="logBasic"></param>
        /// <param name="logMedium"></param>
        /// <param name="logExtensive"></param>
        public void StartLogs(bool logBasic, bool logMedium, bool logExtensive)
        {
            this.StartLogs("", logBasic, logMedium, logExtensive);
        }

        /// <summary>
        /// start logs
        /// </summary>
        /// <param name="progName"></param>
        /// <param name="logBasic"></param>
        /// <param name="logMedium"></param>
        /// <param name="logExtensive"></param>
        public void StartLogs(string progName, bool logBasic, bool logMedium, bool logExtensive )
        {
            _progName = progName;
            _logBasic = logBasic;
            _logMedium = logMedium;
            _logExtensive = logExtensive;
            SubscribeToEvents();
        }

        /// <summary>
        /// start logs
        /// </summary>
        /// <param name="logBasic"></param>
        /// <param name="logMedium"></param>
        /// <param name="logExtensive"></param>
        public void StartLogs(string progName, string dirName, bool logBasic, bool logMedium, bool logExtensive)
        {
            _progName = progName;
            _dirName = dirName;

            if (_dirName == null)
                _dirName = string.Empty;

            // Appends a trailing backslash so _dirName can be concatenated straight in front of
            // the file name, e.g. "Logs" becomes "Logs\".
            if (_dirName != string.Empty && _dirName[_dirName.Length - 1] != '\\')
                _dirName = _dirName + "\\";

            _logBasic = logBasic;
            _logMedium = logMedium;
            _logExtensive = logExtensive;
            SubscribeToEvents();
        }
        #endregion Constructors
                    
        #region Private Methods
        /////////////////////////////////////////////////////////
        private void SubscribeToEvents()
        {
        }
        #endregion Private Methods
        #region Write To Logs

        /// <summary>
        /// Log to all 3 levels
        /// </summary>
        /// <param name="logString"></param>
        public void LogToBasic(string logString)
        {
            // Each level cascades down: a basic message is also written to medium and extensive if
            // those are enabled, so one message can land in up to three files.
            if(this.LogBasic)
                WriteLog(_progName + "Log_Bas", logString, true);
            
            // Log to all subordinate levels
            LogToMedium(logString);
        }

        public void LogToMedium(string logString)
        {
            if(this.LogMedium)
                WriteLog(_progName + "Log_Med", logString, true);
            LogToExtensive(logString);
        }

        public void LogToExtensive(string logString)
        {
            if(this.LogExtensive)
                WriteLog(_progName + "Log_Ext", logString, true);
        }

        /// <summary>
        /// Identical to LogToBasic because that call already cascades through every level.
        /// </summary>
        public void LogToAll(string logString)
        {
            LogToBasic(logString);
        }

        /// <summary>
        /// FileStream classm is partially thread safe, therefore use of lock is not necessary.
        /// Also, since we are doing create/update/close operation in one method call
        /// Reentrency is not expected
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="logString"></param>
        /// <param name="firstAttempt">true, if this is the 1st attempt</param>
        private void WriteLog(string filename, string logString, bool firstAttempt)
        {
            string path = string.Empty;
            try
            {
                System.DateTime dateTime = System.DateTime.Now;

                // write file name format Log_YEAR_MONTH_DAY
                string dateString = dateTime.Year.ToString() + '_';
                // Zero-pads month and day so names sort by date, e.g. 2024-3-7 gives "2024_03_07".
                if (dateTime.Month < 10)
                    dateString += "0";
                dateString += dateTime.Month.ToString() + "_";

                if (dateTime.Day < 10)
                    dateString += "0"; 
                dateString += dateTime.Day.ToString();

                // forms the complete path
                path = _baseFolderPath + _dirName + filename + "_" + dateString + ".txt";

                // Creating the folder on every write keeps logging working if the folder is
                // deleted while running.
                if (!System.IO.Directory.Exists(_baseFolderPath + _dirName))
                {
                    System.IO.Directory.CreateDirectory(_baseFolderPath + _dirName);
                }

                // for thread safty
                lock(_writelock)
                using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Write))
                using (System.IO.StreamWriter sw = new System.IO.StreamWriter(fs))
                {
                    // OpenOrCreate starts at offset zero, so seeking to the end is what turns this
                    // into an append instead of an overwrite.
                    fs.Seek(0, System.IO.SeekOrigin.End);
                    sw.WriteLine(dateTime.ToString() + "\t" + logString);

                    fs.Flush();
                    // The writer must be flushed before closing; flushing the stream first writes
                    // nothing the writer still buffers.
                    sw.Flush();
                    sw.Close();
                    fs.Close();
                }
            }
            catch(System.Exception e)
            {
                // in case of 1st attempt failed, just try once more
                if (!firstAttempt) 
                {
                    // Second failure is fatal: the original exception is wrapped with the path and
                    // text so the caller sees what was lost.
                    throw new System.Exception("Error while writing log: " + path + "\nText: " + logString + "\nExc: " + e.Message);               
                }

                // placing a delay, there could be another process acessing the file, Hence putting a wait
                System.DateTime dt = System.DateTime.Now;
                // Busy-waits about one second on the calling thread, holding the CPU, before the
                // single retry.
                do
                {
                } while (System.DateTime.Now < dt.AddSeconds(1));
                
                WriteLog(filename, logString, false);
            }
        }
        #endregion Write To Logs

        #region Private Data

        /// <summary>
        /// Instance of singleton class
        /// </summary>
        private static ProgramLog _instance = null;

        /// <summary>
        /// object for safe thread operation
        /// </summary>
        private static readonly Object _lock = new Object();

        /// <summary>
        /// another object for thread safety
        /// </summary>
        private static readonly Object _writelock = new Object();
        #endregion Private Data
    }
}
