using System;
using System.Collections.Generic;

namespace Lanrilin.Common.DataStructures
{
	/// <summary>
	/// A register whose bit fields are kept from overlapping by a running mask of bits already
	/// taken.
	/// </summary>
	public class Register : RegisterBase
	{
		#region Properties

		public List<SubRegister> SubRegisters { get; set; } = new List<SubRegister>();

		public RegisterType RegisterType { get; private set; }

		/// <summary>
		/// One bit set for each register bit already claimed by a sub-register; bits are never
		/// freed.
		/// </summary>
		private ulong _occupiedBitsMask;

		public ulong Value { get; set; }

		#endregion Properties

		#region Constructor

		/// <summary>
		/// Construct a register of the given size.
		/// </summary>
		/// <param name="type">The type of register that should be created.</param>
		public Register(RegisterType type)
		{
			RegisterType = type;
		}

		#endregion Constructor

		#region Methods

		/// <summary>
		/// Adds a bit-field to the register. An exception will be thrown if the given width and offset would result
		/// in overlapping bit-fields.
		/// </summary>
		/// <param name="width">The number of contiguous bits in the field.</param>
		/// <param name="offset">The position of the field's least-significant bit from the least-significant bit of the register.</param>
		public void AddSubRegister(byte width, byte offset)
		{
			// The register width is the numeric value of its RegisterType, so the enum values must
			// be bit counts.
			if (width == 0 || width > (byte)RegisterType)
			{
				throw new ArgumentException(string.Format("width must be from 1 to {0}", (byte)RegisterType));
			}

			// Keeps offset + width within the register. Example: a width of 4 in an 8-bit register
			// allows offsets 0 to 4.
			if (offset > ((byte)RegisterType - width))
			{
				throw new ArgumentException("The specified width and offset would exceed the width of the register");
			}

			// Calculate a sub-mask for the bits that will occupied by the adding bit-field
			ulong subMask = (2UL << (width - 1)) - 1;
			subMask <<= offset;

			// If attempting to occupy already occupied bits, throw an exception.
			if ((subMask & _occupiedBitsMask) != 0)
			{
				throw new ArgumentException("The specified width and offset would result in overlapping bit-fields");
			}

			// Bit-field is valid, permanently occupy the given bits.
			_occupiedBitsMask |= subMask;
			// Offset is set through an object initializer because its setter is internal.
			SubRegister subRegister = new SubRegister(width) { Offset = offset };
			SubRegisters.Add(subRegister);
		}

		#endregion Methods
	}
}
