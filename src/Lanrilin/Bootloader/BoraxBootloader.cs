/*
 * Drives a firmware update through an IBootloader. Program parses a hex file into region records
 * on a new worker thread, then runs reset, status check, image format, per-region format, chunked
 * data writes, flush, validate and a final reset, stopping at the first failing command step.
 * FormatRegions, WriteData, Flush and Validate each pause after their command and read device
 * status, treating a failed read or a nonzero LastError as failure. These helpers share the
 * _status field, which each of their status reads overwrites, and they work on the record list
 * filled by ParseHexFile. Progress and failures reach the caller as text through
 * StatusReportDelegate, marshalled to the dispatcher of the thread that constructed the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using Lanrilin.Common;
using Lanrilin.Interfaces;
using Lanrilin.ExtAccess;
using BootLoaderI2cHID;

namespace Lanrilin.Bootloader
{
    /*****************************************************************************
     * 
     * Borax bootloader implementation
     * 
     * (0)    Get Status                                                                                   GetStatus()
     * (1)    Invoke Bootloader                                                                            InvokeBootloader()
     * (2)    Format image                                                                                 FormatImage()
     * (3)    loop through regions
     * (3.1)    formatregion for each region                                                               FormatRegion()
     * (3.2)    WriteData for each region                                                                  WriteData()
     * (4)    Flush                                                                                        Flush()
     * (5)    Validate                                                                                     Validate()
     * 
     **/

    public class BoraxBootloader
    {
        /// <summary>
        /// Device command interface supplied by the caller; every step of the update talks to the
        /// device through it.
        /// </summary>
        private readonly IBootloader _bootloader;
        /// <summary>
        /// Status from the most recent read in FormatRegions, WriteData, Flush or Validate; Program
        /// uses its own local status variable instead.
        /// </summary>
        private BootloaderStatus _status;
        /// <summary>
        /// Region records from the last parsed hex file; the empty list set by the constructor is
        /// replaced when ParseHexFile assigns its out parameter.
        /// </summary>
        private List<HexFileRecord> _recList;
        // The dispatcher of the thread that creates this object, to which status reports go.
        private readonly Dispatcher _dispatcher = Dispatcher.CurrentDispatcher;

        // virtual delegate function for controller to provide a method to get logging status string out
        public StatusReportDelegate StatusReportDelegate;

        /// <summary>
        /// Create this object on the thread that should receive status reports, because the
        /// dispatcher field is captured during construction.
        /// </summary>
        public BoraxBootloader( IBootloader bootloader )
        {
            _bootloader = bootloader;
            _recList = new List<HexFileRecord>();
        }

        /// <summary>
        /// Starts the update on a background thread and returns without waiting for it to finish;
        /// i2cAddress is passed to FormatImage here and again in Validate's recovery format.
        /// </summary>
        public bool Program( string hexFilePath, byte i2cAddress)
        {
            bool retVal = true;
            // This call runs on the calling thread, so the empty busy report reaches the delegate
            // synchronously, before the worker starts.
            ReportStatus( "", true );

            // Setup thread scope (reset, programming...)
            Thread t = new Thread( new ThreadStart( () =>
            {
                uint entryPoint;
                try
                {
                    // Any exception from parsing is caught below, including one from reading the
                    // entry point when the record list is empty or its first record is shorter
                    // than eight bytes; the worker then stops before touching the device.
                    entryPoint = ParseHexFile( hexFilePath, out _recList );
                }
                catch ( Exception ex )
                {
                    ReportStatus( "Failure: reading hex file: " + ex.Message + "\r\n", false );
                    return;
                }

                _bootloader.Reset();

                // Get status to see if we need to force bootloader or not
                RetVals ret;
                BootloaderStatus status;
                ret = _bootloader.GetStatus(out status);

                // A successful read with the expected sentinel is taken to mean the application
                // firmware is running, so its system info is shown and the bootloader is invoked;
                // any other result is treated as a device already in bootloader mode.
                if (ret == RetVals.Success && status.Sentinel == 0x6D49)
                {
                    ReadAndDisplaySystemInfo();

                    if ( _bootloader.InvokeBootloader() != RetVals.Success )
                    {
                        retVal = false;
                        ReportStatus( "Failure: invoking bootloader\r\n", false );
                        return;
                    }
                }
                else
                {
                    ReportStatus( "Device is in bootloader mode: no system info to display...\r\n\r\n", true );
                }

                Thread.Sleep( 100 );

                // Format Image
                // ret is init for checks after we check on status
                ReportStatus("Formatting image...\r\n", true);
                // Declares the region count, cast to byte, and the entry point before any region
                // is formatted; 0x0020 and 0x07 reach Validate as the HID descriptor address and
                // the bootloader report ID.
                ret = _bootloader.FormatImage( (byte) _recList.Count, entryPoint, i2cAddress, 0x0020, 0x07 );

                Thread.Sleep(100);
                _bootloader.GetStatus(out status);

                // Only the FormatImage return code decides this step; the status read just above
                // is not checked.
                if (ret != RetVals.Success )
                {
                    retVal = false;
                    ReportStatus("Failure: formatting image\r\n", false);
                }
                else
                {
                    ReportStatus( "Success: formatted image\r\n\r\n", true );
                    Thread.Sleep( 100 );

                    // Format Regions
                    ReportStatus( "Formatting regions...\r\n", true );
                    // 50 is the delay in milliseconds per started kilobyte for FormatRegions;
                    // WriteData below uses 50 as milliseconds per 1000 bytes.
                    if (!FormatRegions(_recList, 50))
                    {
                        retVal = false;
                        ReportStatus("Failure: formatting regions", false);
                    }
                    else
                    {
                        ReportStatus( "Success: formatted regions\r\n\r\n", true );

                        // Write Data
                        ReportStatus( "Writing data...\r\n", true );
                        if (!WriteData(_recList, 50))
                        {
                            retVal = false;
                            ReportStatus( "Failure: writing data\r\n", false );
                        }
                        else
                        {
                            ReportStatus( "Success: data written\r\n\r\n", true );

                            // Flush
                            ReportStatus( "Flushing...\r\n", true );
                            if ( !Flush() )
                            {
                                retVal = false;
                                ReportStatus( "Failure: flushing\r\n", false );
                            }
                            else
                            {
                                ReportStatus( "Success: flushed\r\n\r\n", true );

                                // Validate image
                                ReportStatus( "Validating...\r\n", true );
                                // Validate receives the same entry point, address, descriptor
                                // address and report ID as the first FormatImage, so its recovery
                                // format uses matching values.
                                if (!Validate(_recList, entryPoint, i2cAddress, 0x0020, 0x07))
                                {
                                    retVal = false;
                                    ReportStatus( "Failure: validating\r\n", false );
                                }
                                else
                                {
                                    ReportStatus( "Success: validated\r\n\r\n", true );

                                    // Reset - This reset will invoke the new firmware
                                    ReportStatus( "Resetting...\r\n", true );
                                    if ( _bootloader.Reset() != RetVals.Success )
                                    {
                                        retVal = false;
                                        ReportStatus( "Failure: resetting\r\n", false );
                                    }
                                    else
                                    {
                                        ReportStatus("Success: reset\r\n\r\n", true);

                                        // A second status read after the reset shows the newly
                                        // started firmware's system info when the sentinel
                                        // matches.
                                        ret = _bootloader.GetStatus(out status);
                                        if (ret == RetVals.Success && status.Sentinel == 0x6D49)
                                        {
                                            ReadAndDisplaySystemInfo();
                                        }
                                        else
                                        {
                                            ReportStatus("Device is in bootloader mode: no system info to display...\r\n\r\n", true);
                                        }

                                        // Done is the only success report sent with busy false;
                                        // every other busy-false report is a failure.
                                        ReportStatus("Done.\r\n\r\n", false);
                                    }
                                }
                            }
                        }
                    }
                }
            } ) );
            // From here on, progress and failures arrive only through ReportStatus calls made from
            // the worker thread.
            t.Start();

            return retVal;
        }
        
        /// <summary>
        /// Parses the file, hands back its records and reads the entry point as a UInt32 from bytes
        /// 4 to 7 of the first record's data, in the machine's byte order.
        /// </summary>
        private uint ParseHexFile(string path, out List<HexFileRecord> records)
        {
            HexFileParser hexParser = new HexFileParser(path);
            hexParser.Parse() ;
            records = hexParser.recList;
            return BitConverter.ToUInt32(hexParser.recList[0].buf.ToArray(),4);
        }

        private bool FormatRegions(List<HexFileRecord> records, int formatPageDelay)
        {
            // Regions are numbered by list position, cast to byte, and each is described by its
            // start address, byte length and a checksum from Checksums.Fletcher32.GenChecksum over
            // its whole buffer.
            for (int i = 0; i < records.Count; i++)
            {
                RetVals ret = _bootloader.FormatRegion((byte)i, records[i].address, (uint)records[i].buf.Count, Checksums.Fletcher32.GenChecksum(records[i].buf.ToArray(),0,(uint)records[i].buf.Count));
                if (ret != RetVals.Success)
                {
                    ReportStatus(string.Format("Failure: formatting region {0}\r\n", i), false);
                    return false;
                }

                    // Waits formatPageDelay per started kilobyte: with 50 ms, a 3000-byte region
                    // gives 3000 / 1024 = 2, plus 1, so 150 ms; an empty region still waits 50 ms.
                    Thread.Sleep(formatPageDelay * (records[i].buf.Count / 1024 + 1));

                // Do a synchronous getstatus
                ret = _bootloader.GetStatus(out _status);

                // A failed status read or a nonzero LastError ends formatting at this region, and
                // the remaining regions are skipped.
                if ( ret != RetVals.Success )
                {
                    ReportStatus(string.Format("Failure: unable to get status after formatting region {0}\r\n", i), false);
                    return false;
                }
                else
                {
                    if (_status.LastError != 0)
                    {
                        ReportStatus(string.Format("Failure: {0} after formatting region {1}\r\n", _status.LastError, i), false);
                        return false;
                    }
                }
            }
            return true;
        }

        private bool WriteData(List<HexFileRecord> records, int pageWriteDelay)
        {
            // Each region is sent in frames of at most 520 bytes.
            UInt32 dataStep = 520;
            UInt32 nextFrameSize, remainder;
            UInt32 currentRegionSize;

            for (int i = 0; i < records.Count; i++)  //different memory region
            {
                currentRegionSize = (UInt32)records[i].buf.Count;
                remainder = currentRegionSize;

                // Walks the region by bytes remaining: a 1200-byte region goes out as frames of
                // 520, 520 and 160 bytes at offsets 0, 520 and 1040 from its address. An empty
                // region sends no frame and only prints the line ending.
                while (remainder != 0)
                {
                    ReportStatus( ">", true );

                    if (remainder > dataStep)
                        nextFrameSize = dataStep;
                    else
                        nextFrameSize = remainder;

                    byte[] nextPage = new byte[nextFrameSize];

                    // The source offset is the region length minus the bytes still to send, the
                    // same offset added to the region address in the write below.
                    Array.Copy(records[i].buf.ToArray(),records[i].buf.Count - remainder, nextPage, 0,nextFrameSize);

                        RetVals ret = _bootloader.WriteData((uint)(records[i].address + (records[i].buf.Count - remainder)), nextFrameSize, nextPage);

                    if ( ret != RetVals.Success )
                    {
                        ReportStatus( string.Format( "Failed to write data to region {0}\r\n", i ), false );
                        return false;
                    }

                    // Waits pageWriteDelay per 1000 bytes, with a floor of 1 ms: with 50, a
                    // 520-byte frame waits 26 ms, a 160-byte frame 8 ms, and a 10-byte frame
                    // rounds down to 0 and so waits 1 ms.
                    Thread.Sleep( (int)(((((pageWriteDelay * nextFrameSize) / 1000) > 0) ? ((pageWriteDelay * nextFrameSize) / 1000) : 1)) );

                    // A frame counts as written only if the status read succeeds and LastError is
                    // zero; otherwise the remaining frames and regions are skipped.
                    if (_bootloader.GetStatus(out _status) != RetVals.Success || _status.LastError != 0)
                    {
                        ReportStatus( string.Format( "Failed to write data to region {0}\r\n", i ), false );
                        return false;
                    }

                    // Same effect as subtracting nextFrameSize: the last frame sets the remainder
                    // to zero and ends the loop.
                    if (remainder > dataStep)
                    {
                        remainder -= dataStep;
                    }
                    else
                    {
                        remainder = 0;
                    }
                }

                ReportStatus( ">\r\n", true );
            }

            return true;
        }

        /// <summary>
        /// Success is decided by the status read after a 10 ms pause, not by the return code of the
        /// Flush command.
        /// </summary>
        private bool Flush()
        {
            _bootloader.Flush();
            Thread.Sleep( 10 );

            if ( _bootloader.GetStatus(out _status) != RetVals.Success ||    _status.LastError != 0 )
            {
                ReportStatus( "Failed to flush bootloader.\r\n", false );
                return false;
            }

            return true;
        }

        /// <summary>
        /// Requests normal validation and checks status after 10 ms. On failure it sends
        /// FormatImage again with the initial format's parameters before reporting; the message
        /// about that step goes to the console, not to the status delegate.
        /// </summary>
        private bool Validate(List<HexFileRecord> records, uint entryPoint, byte i2cAddress, ushort hidDescriptorAddress, byte bootloaderReportID)
        {
            _bootloader.Validate( ValidationType.Normal );
            Thread.Sleep( 10 );

            if ( _bootloader.GetStatus( out _status ) != RetVals.Success || _status.LastError != 0 )
            {
                Console.Write( "Fatal error, attempting to Format Image...\r\n" );
                _bootloader.FormatImage( (byte)records.Count, entryPoint, i2cAddress, hidDescriptorAddress, bootloaderReportID );
                ReportStatus( "Failed to validate.\r\n", false );
                return false;
            }

            return true;
        }

        // Only applicable on bootloaders that fit into the bootloader report types
        private void ReadAndDisplaySystemInfo()
        {
            // Little-endian is the starting value, passed by ref so GetSystemEndianness can set
            // the device's actual order.
            ByteOrder byteOrder = ByteOrder.LittleEndian;

            ReportStatus( "Reading System Info...\r\n", true );

            // Failures in this method are reported with busy true and return nothing, so the
            // update continues whether or not the info could be read.
            if ( !SysInfo.GetSystemEndianness( _bootloader, ref byteOrder ) )
            {
                ReportStatus( "Failed to get system byte order!", true );
            }
            else
            {
                ExtAccessInterface extAccess = new ExtAccessInterface( _bootloader, byteOrder, 100 );

                SysInfoROConfig sysInfo = new SysInfoROConfig();
                if ( !extAccess.ReadConfig<SysInfoROConfig>( ref sysInfo ) )
                {
                    ReportStatus( "Failed to get read SysInfoROConfig data!", true );
                }
                else
                {
                    Lanrilin.App.Common.Converters.HardwareIDConverter hwIdConverter = new Lanrilin.App.Common.Converters.HardwareIDConverter();
                    Lanrilin.App.Common.Converters.FirmwareRevisionConverter firmwareRevConverter = new Lanrilin.App.Common.Converters.FirmwareRevisionConverter();

                    ReportStatus( "Device Info:\r\n", true );
                    // The converters are called directly with a null culture, which neither one
                    // uses. Each returns null unless the value has the exact type it checks for
                    // (byte here, UInt32 for the revision), and string.Format prints null as empty
                    // text.
                    ReportStatus( string.Format( "   Hardware ID: {0}\r\n", hwIdConverter.Convert( sysInfo.HardwareId, typeof( byte ), null, null ) ), true );
                    ReportStatus( "   Firmware ID: 0x" + sysInfo.FirmwareId.ToString( "X2" ) + "\r\n", true );
                    ReportStatus( "     Vendor ID: 0x" + sysInfo.VendorId.ToString( "X4" ) + "\r\n", true );
                    ReportStatus( "    Product ID: 0x" + sysInfo.ProductId.ToString( "X4" ) + "\r\n", true );
                    ReportStatus( "    Version ID: 0x" + sysInfo.VersionId.ToString( "X4" ) + "\r\n", true );
                    ReportStatus( string.Format( "  Firmware Rev: {0}\r\n", firmwareRevConverter.Convert( sysInfo.FirmwareRevision, typeof( uint ), null, null ) ), true );
                    ReportStatus("\r\n", true);
                }
            }
        }

        /// <summary>
        /// Invokes on the dispatcher of the thread that created this object, so reports from the
        /// worker thread reach the delegate on that thread.
        /// </summary>
        private void ReportStatus( string statusString, bool busy)
        {
            // With no delegate assigned, reports are dropped. Invoke blocks the worker until the
            // delegate has run on the owning thread, so messages arrive in the order they were
            // sent.
            if ( StatusReportDelegate != null )
            {
                _dispatcher.Invoke( () =>
                {
                    StatusReportDelegate( statusString, busy );
                } );
            }
        }
    }
}
