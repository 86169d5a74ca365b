/*
 * Runs the teensy_loader_cli executable from the application's base directory to flash a firmware
 * file onto a chosen Teensy board. The constructor checks that the executable exists and kills any
 * running loader or teensy processes. Program maps the board to an -mmcu option, starts the loader
 * with its output redirected, and returns without waiting. Output lines and the final exit reach
 * StatusReportDelegate on the creating thread's dispatcher, with busy true while running and false
 * with "Done".
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Threading;

namespace Lanrilin.Bootloaders
{
	public enum TeensyMCU
	{
		Teensy1p0,
		TeensyPP1p0,
		Teensy2p0,
		TeensyPP2p0,
		TeensyLC,
		Teensy3p0,
		Teensy3p1_3p2,
		Teensy3p5,
		Teensy3p6,
        Teensy4p0
	}

	public delegate void StatusReportDelegate(string statusString, bool busy);

	public class TeensyBootloader
	{
		private readonly string _teensyLoaderPath;
		private Process _teensyLoaderProcess;
		// The dispatcher of the thread that creates this object, to which status reports go.
		private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

		public StatusReportDelegate StatusReportDelegate;


		public TeensyBootloader()
		{			
			//	Find path to teensy_loader_cli.exe
			string path = AppDomain.CurrentDomain.BaseDirectory;
			_teensyLoaderPath = path + @"teensy_loader_cli.exe";
			if (!File.Exists(_teensyLoaderPath))
			{
				throw new FileNotFoundException("Could not find the Teensy Loader executable.", "teensy_loader_cli.exe");
			}

			//	kill any existing processes
			var processes = Process.GetProcessesByName("teensy_loader_cli");
			foreach (var process in processes)
			{
				process.Kill();
				Console.WriteLine("killed 'teensy_loader_cli.exe' process...");
			}
			processes = Process.GetProcessesByName("teensy");
			foreach (var process in processes)
			{
				process.Kill();
				Console.WriteLine("killed 'teensy.exe' process...");
			}
		}

		/// <summary>
		/// Returns as soon as the loader has started; the caller learns of completion only through
		/// a status report whose busy flag is false.
		/// </summary>
		public void Program(TeensyMCU teensyMCU, string path)
		{
			if (!File.Exists(path))
			{
				throw new FileNotFoundException(path);
			}

			//	Specify Teensy version.
			string mcu = null;
			// There is no default case, so a value outside the listed members leaves mcu null,
			// which concatenates as empty and passes no -mmcu option.
			switch(teensyMCU)
			{
				case TeensyMCU.Teensy1p0:		mcu = "-mmcu=at90usb162";	break;
				case TeensyMCU.TeensyPP1p0:	mcu = "-mmcu=at90usb646";	break;
				case TeensyMCU.Teensy2p0:		mcu = "-mmcu=atmega32u4";	break;
				case TeensyMCU.TeensyPP2p0:	mcu = "-mmcu=at90usb1286";	break;
				case TeensyMCU.TeensyLC:		mcu = "-mmcu=mkl26z64";		break;
				case TeensyMCU.Teensy3p0:		mcu = "-mmcu=mk20dx128";	break;
				case TeensyMCU.Teensy3p1_3p2:	mcu = "-mmcu=mk20dx256";	break;
				case TeensyMCU.Teensy3p5:		mcu = "-mmcu=mk64fx512";	break;
				case TeensyMCU.Teensy3p6:		mcu = "-mmcu=mk66fx1m0";	break;

                case TeensyMCU.Teensy4p0:       mcu = "-mmcu=imxrt1062";    break;
			}

			_teensyLoaderProcess = new Process();
			_teensyLoaderProcess.StartInfo.CreateNoWindow = true;
			_teensyLoaderProcess.StartInfo.UseShellExecute = false;
			_teensyLoaderProcess.StartInfo.FileName = _teensyLoaderPath;
			// For example, Teensy3p5 with C:\fw\a.hex gives -mmcu=mk64fx512 -w -v "C:\fw\a.hex";
			// the quotes keep a path with spaces as one argument.
			_teensyLoaderProcess.StartInfo.Arguments = mcu + @" -w -v """ + path + @"""";
			_teensyLoaderProcess.StartInfo.RedirectStandardOutput = true;
			// Without this, Exited is never raised and the completion report never arrives.
			_teensyLoaderProcess.EnableRaisingEvents = true;
			_teensyLoaderProcess.OutputDataReceived += OnProgrammerOutputReceived;
			_teensyLoaderProcess.Exited += OnProcessExited;

			ReportStatus("Programming Teensy...\r\n", true);
			_teensyLoaderProcess.Start();
			// Must come after Start; it begins the asynchronous line reads that raise
			// OutputDataReceived.
			_teensyLoaderProcess.BeginOutputReadLine();
		}

		private void OnProcessExited(object sender, EventArgs e)
		{
			// Waits until the output is read to its end, so lines still buffered at exit reach the
			// callback before it is detached.
			_teensyLoaderProcess.WaitForExit();
			_teensyLoaderProcess.OutputDataReceived -= OnProgrammerOutputReceived;
			_teensyLoaderProcess.Exited -= OnProcessExited;			
			_teensyLoaderProcess.CancelOutputRead();
			// After disposal this Process object is not reused; each Program call creates a new
			// one.
			_teensyLoaderProcess.Dispose();

			ReportStatus("Done\r\n", false);
		}

		private void ReportStatus(string statusString, bool busy)
		{
			if (StatusReportDelegate != null)
			{
				// Callbacks from the process's output and exit events are marshalled to the thread
				// that created this object.
				_dispatcher.Invoke(() => StatusReportDelegate(statusString, busy));
			}
		}

		private void OnProgrammerOutputReceived(object sender, DataReceivedEventArgs e)
		{
			// At end of stream e.Data is null, so the report is just a newline.
			ReportStatus(e.Data + Environment.NewLine, true);
		}
	}
}
