using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Lanrilin.Common.IoC;

namespace Lanrilin.Common.IO
{
	/// <summary>
	/// Keeps a read-only, read-shared handle on each file it has touched, so other processes can
	/// read the file but not write or delete it while this object holds it.
	/// </summary>
	public class WindowsFileIO : IFileIO
	{
		#region Properties

		/// <summary>
		/// Keyed by the exact path string, so two spellings of the same file get two separate
		/// entries.
		/// </summary>
		Dictionary<string, FileStream> _OpenFiles = new Dictionary<string, FileStream>();

		#endregion Properties

		#region IFileIO Interface

		public string OpenFileDialog(string defaultPath, string filter, string defaultExtension)
		{
			OpenFileDialog fileDialog = new OpenFileDialog() { InitialDirectory = defaultPath, Filter = filter, DefaultExt = defaultExtension, AddExtension = true };
			if (fileDialog.ShowDialog() == true)
			{
				return fileDialog.FileName;
			}
			else
			{
				return null;
			}
		}

		public string SaveFileDialog(string defaultPath, string filter, string defaultExtension)
		{
			SaveFileDialog fileDialog = new SaveFileDialog() { InitialDirectory = defaultPath, Filter = filter, DefaultExt = defaultExtension, AddExtension = true };
			if (fileDialog.ShowDialog() == true)
			{
				return fileDialog.FileName;
			}
			else
			{
				return null;
			}
		}

		public bool OpenString(string path, out string data)
		{
			if (!File.Exists(path))
			{
				throw new FileNotFoundException("Could not find file: " + path);
			}

			// Assigned before the try so the out parameter is set even when reading fails and
			// false is returned.
			data = null;
			try
			{
				// release the file from ourselves since we want to access it as a string here not from our open stream
				ReleaseFileHandle(path);

				data = File.ReadAllText(path);

				// try to re-aquire the file handle so we don't accidentally open it while somebody else has it
				// open as the only way this fails is if somebody else has a handle open on the file. We will just
				// continue and assume we are able to re-aquire the handle next time we need it
				GetFileHandle(path);

				return true;
			}
			catch
			{
				return false;
			}
		}

		public bool SaveString(string path, string data)
		{
			// release the file from ourselves since we want to access it as a string here not from our open stream
			ReleaseFileHandle(path);

			// Unlike the other writers this has no try, so any IO exception reaches the caller
			// instead of becoming false.
			File.WriteAllText(path, data);

			// try to re-aquire the file handle so we don't accidentally open it while somebody else has it
			// open as the only way this fails is if somebody else has a handle open on the file. We will just
			// continue and assume we are able to re-aquire the handle next time we need it
			GetFileHandle(path);

			return true;
		}

		public bool AppendString(string path, string data)
		{
			try
			{
				// release the file from ourselves since we want to access it as a string here not from our open stream
				ReleaseFileHandle(path);

				File.AppendAllText(path, data);

				// try to re-aquire the file handle so we don't accidentally open it while somebody else has it
				// open as the only way this fails is if somebody else has a handle open on the file. We will just
				// continue and assume we are able to re-aquire the handle next time we need it
				GetFileHandle(path);

				return true;
			}
			catch (System.IO.IOException)
			{
				// Only IOException is turned into false; other failures, such as access denied or
				// a null path, still throw.
				return false;
			}
		}

		public bool SaveBytes(string path, byte[] data)
		{
			try
			{
				// release the file from ourselves since we want to access it as a string here not from our open stream
				ReleaseFileHandle(path);

				File.WriteAllBytes(path, data);

				// try to re-aquire the file handle so we don't accidentally open it while somebody else has it
				// open as the only way this fails is if somebody else has a handle open on the file. We will just
				// continue and assume we are able to re-aquire the handle next time we need it
				GetFileHandle(path);

				return true;
			}
			catch
			{
				return false;
			}
		}

		public bool Exists(string path)
		{
			try
			{
				return File.Exists(path);
			}
			catch
			{
				return false;
			}
		}

		public bool Close(string path)
		{
			if (path == null)
			{ return false; }

			try
			{
				return ReleaseFileHandle(path);
			}
			catch
			{
				return false;
			}
		}

		bool GetFileHandle(string path)
		{
			// Opening with OpenOrCreate creates an empty file if the path vanished between the
			// release and this call. A file that another process holds open for writing is not
			// acquired now; the next read or write tries again.
			if (!_OpenFiles.ContainsKey(path))
			{
				try
				{
					_OpenFiles.Add(path, File.Open(path, FileMode.OpenOrCreate, FileAccess.Read, FileShare.Read));
				}
				catch (IOException)
				{
					return false;
				}
			}
			return true;
		}

		bool ReleaseFileHandle(string path)
		{
			if (_OpenFiles.ContainsKey(path))
			{
				// Dispose already closes the stream, so the Close after it does nothing more.
				_OpenFiles[path].Dispose();
				_OpenFiles[path].Close();
				_OpenFiles.Remove(path);
				return true;
			}
			else
			{
				return false;
			}
		}

		public void CloseAll()
		{
			// Clears handles without touching Exists or the dialogs; after this every path must be
			// re-acquired by a later read or write.
			foreach (KeyValuePair<string, FileStream> stream in _OpenFiles)
			{ stream.Value.Dispose(); }
			_OpenFiles.Clear();
		}

		public string GetFileName(string path)
		{
			return Path.GetFileName(path);
		}

		#endregion IFileIO Interface
	}
}
