using Lanrilin.Interfaces;
using Lanrilin.Common;
using System;
using System.Runtime.InteropServices;


namespace Lanrilin.ExtAccess
{
	public class ExtAccessInterface
	{
        public IMemAccess MemAccess { get; private set; }
        public ByteOrder ByteOrder { get; private set; }
        public int MaxRetries { get; private set; }

        public ExtAccessInterface(IMemAccess memAccess, ByteOrder byteOrder, int maxRetries)
        {
            MemAccess = memAccess;
            ByteOrder = byteOrder;
            MaxRetries = maxRetries;
        }

        /// <summary>
        /// T must be a struct or a type with sequential layout, because the read size comes from
        /// Marshal.SizeOf. The size is cast to ushort, and any value above MaxReadLength is not
        /// checked here.
        /// </summary>
        public bool ReadConfig<T>(ref T config) where T : IEndianByteArray, IExtAccessAddress
        {
            int tmpByteArrayLength;

            if (MemAccess == null)
            {
                // config is passed by reference, so the caller's config is reset to its default.
                config = default(T);
                return false;
            }

            tmpByteArrayLength = Marshal.SizeOf(typeof(T));

            byte[] tmpByteArray = new byte[tmpByteArrayLength];

            //read the full config data structure
            int retry;
            // MaxRetries is the total number of attempts, not the number of retries. If it is 0 or
            // less, no read is tried and the method returns false.
            for (retry = 0; retry < MaxRetries; retry++)
            {
                if (MemAccess.ReadMemory(config.ExtAccessAddress, (ushort)tmpByteArrayLength, tmpByteArray))
                    break;
            }

            //check max retries exceeded
            if (retry >= MaxRetries)
            {
                return false;
            }

            //Convert the byte array of data to an Informational class
            config.FromByteArray(tmpByteArray, ByteOrder);

            return true;
        }

        public bool WriteConfig<T>(T config) where T : IEndianByteArray, IExtAccessAddress
        {
            if (MemAccess == null)
            {
                return false;
            }


            //Convert the config to a byte array of data
            config.ToByteArray(out byte[] tmpByteArray, ByteOrder);

            //write the full config data structure
            int retry;
            // Each failed attempt can wait out the full WriteTimeoutMs before the next one starts.
            for (retry = 0; retry < MaxRetries; retry++)
            {
                if (MemAccess.WriteMemory(config.ExtAccessAddress, (ushort)tmpByteArray.Length, tmpByteArray))
                    break;
            }

            //check max retries exceeded
            if (retry >= MaxRetries)
            {
                return false;
            }

            return true;
        }
    }
}
