using System;

namespace Lanrilin.Common.DataStructures
{
	/// <summary>
	/// One bit field inside a Register, placed by Offset and Width.
	/// </summary>
	public class SubRegister : RegisterBase
	{
		#region Properties

		/// <summary>
		/// The number of contiguous bits in the subregister.
		/// </summary>
		public byte Width { get; private set; }

		/// <summary>
		/// The position of the subregister's least-significant bit from the least-significant bit of its parent register.
		/// </summary>
		public byte Offset { get; internal set; }

		public ulong Value { get; set; }

		#endregion

		public SubRegister(byte width)
		{
			// Allows 1 to 64 bits, the width of the ulong Value.
			if (width == 0 || width > 64)
			{
				throw new ArgumentOutOfRangeException("width", "Must be a number between 1 and 64");
			}

			Width = width;
		}
	}
}
