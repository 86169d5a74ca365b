/*
 * Holds the Comet ADC configuration as 52 single-byte values and converts it to and from a fixed
 * 52-byte array whose byte order is the property declaration order. ToByteArray writes property n
 * to byte n, and FromByteArray reads the same bytes back in the same sequence. The copy
 * constructor chains the two, so when a property is added or moved, both methods must change
 * together. The ArrayType override tags the object as Comet_ADCConfig (22) for the caller and is
 * left out of XML output.
 */
using System;
using System.Xml.Serialization;

namespace Lanrilin.AnyMeas.Comet
{
	[Serializable()]
	public class AnyMeasADCConfig_Comet : AnyMeasType
	{
		/// <summary>
		/// Bytes 0 to 10 of the array hold one property each, from PWC0 at byte 0 to ADC_CNT at
		/// byte 10.
		/// </summary>
		public byte PWC0 { get; set; }
		public byte PWC1 { get; set; }
		public byte PWC2 { get; set; }
		public byte FUNC { get; set; }
		public byte CLK_CNT { get; set; }
		public byte FLT_CNT_R { get; set; }
		public byte BW_CTL { get; set; }
		public byte FIL_TAP { get; set; }
		public byte RND_BIT { get; set; }
		public byte WAV_CNT { get; set; }
		public byte ADC_CNT { get; set; }
		/// <summary>
		/// The nine DMD_SFT values fill bytes 11 to 19.
		/// </summary>
		public byte DMD_SFT0 { get; set; }
		public byte DMD_SFT1 { get; set; }
		public byte DMD_SFT2 { get; set; }
		public byte DMD_SFT3 { get; set; }
		public byte DMD_SFT4 { get; set; }
		public byte DMD_SFT5 { get; set; }
		public byte DMD_SFT6 { get; set; }
		public byte DMD_SFT7 { get; set; }
		public byte DMD_SFT8 { get; set; }
		/// <summary>
		/// The eight OFT_ADJ_F values fill bytes 20 to 27.
		/// </summary>
		public byte OFT_ADJ_F0 { get; set; }
		public byte OFT_ADJ_F1 { get; set; }
		public byte OFT_ADJ_F2 { get; set; }
		public byte OFT_ADJ_F3 { get; set; }
		public byte OFT_ADJ_F4 { get; set; }
		public byte OFT_ADJ_F5 { get; set; }
		public byte OFT_ADJ_F6 { get; set; }
		public byte OFT_ADJ_F7 { get; set; }
		/// <summary>
		/// The sixteen OFT_ADJ_C values fill bytes 28 to 43.
		/// </summary>
		public byte OFT_ADJ_C0 { get; set; }
		public byte OFT_ADJ_C1 { get; set; }
		public byte OFT_ADJ_C2 { get; set; }
		public byte OFT_ADJ_C3 { get; set; }
		public byte OFT_ADJ_C4 { get; set; }
		public byte OFT_ADJ_C5 { get; set; }
		public byte OFT_ADJ_C6 { get; set; }
		public byte OFT_ADJ_C7 { get; set; }
		public byte OFT_ADJ_C8 { get; set; }
		public byte OFT_ADJ_C9 { get; set; }
		public byte OFT_ADJ_C10 { get; set; }
		public byte OFT_ADJ_C11 { get; set; }
		public byte OFT_ADJ_C12 { get; set; }
		public byte OFT_ADJ_C13 { get; set; }
		public byte OFT_ADJ_C14 { get; set; }
		public byte OFT_ADJ_C15 { get; set; }
		/// <summary>
		/// The eight GAIN_ADJ values fill the last bytes, 44 to 51.
		/// </summary>
		public byte GAIN_ADJ0 { get; set; }
		public byte GAIN_ADJ1 { get; set; }
		public byte GAIN_ADJ2 { get; set; }
		public byte GAIN_ADJ3 { get; set; }
		public byte GAIN_ADJ4 { get; set; }
		public byte GAIN_ADJ5 { get; set; }
		public byte GAIN_ADJ6 { get; set; }
		public byte GAIN_ADJ7 { get; set; }

		/// <summary>
		/// Used for Serializing and determining the type of context
		/// </summary>
		[XmlIgnore()]
		public override AnyMeasArrayTypes ArrayType
		{
			// Fixed at 22 whatever the property values are.
			get { return AnyMeasArrayTypes.Comet_ADCConfig; }
		}

		public AnyMeasADCConfig_Comet()
		{

		}

		/// <summary>
		/// Copies by serializing the source and loading the resulting bytes into this object, so
		/// every byte property is copied without being listed here. A null source throws
		/// NullReferenceException at the ToByteArray call.
		/// </summary>
		public AnyMeasADCConfig_Comet(AnyMeasADCConfig_Comet ADCConfig)
		{
			byte[] ByteArray;
			ADCConfig.ToByteArray(out ByteArray);
			// The returned bool is ignored because ToByteArray always produces exactly 52 bytes,
			// which FromByteArray accepts.
			FromByteArray(ByteArray);
		}

		/// <summary>
		/// Concerts the member variables in this class to a byte array
		/// for communication to TM160.
		/// </summary>
		/// <param name="ByteArray"></param>
		public override void ToByteArray(out byte[] ByteArray)
		{
			// A new array is made on every call, and its size must match the length check in
			// FromByteArray.
			ByteArray = new byte[52];
			ByteArray[0] = PWC0;
			ByteArray[1] = PWC1;
			ByteArray[2] = PWC2;
			ByteArray[3] = FUNC;
			ByteArray[4] = CLK_CNT;
			ByteArray[5] = FLT_CNT_R;
			ByteArray[6] = BW_CTL;
			ByteArray[7] = FIL_TAP;
			ByteArray[8] = RND_BIT;
			ByteArray[9] = WAV_CNT;
			ByteArray[10] = ADC_CNT;
			ByteArray[11] = DMD_SFT0;
			ByteArray[12] = DMD_SFT1;
			ByteArray[13] = DMD_SFT2;
			ByteArray[14] = DMD_SFT3;
			ByteArray[15] = DMD_SFT4;
			ByteArray[16] = DMD_SFT5;
			ByteArray[17] = DMD_SFT6;
			ByteArray[18] = DMD_SFT7;
			ByteArray[19] = DMD_SFT8;
			ByteArray[20] = OFT_ADJ_F0;
			ByteArray[21] = OFT_ADJ_F1;
			ByteArray[22] = OFT_ADJ_F2;
			ByteArray[23] = OFT_ADJ_F3;
			ByteArray[24] = OFT_ADJ_F4;
			ByteArray[25] = OFT_ADJ_F5;
			ByteArray[26] = OFT_ADJ_F6;
			ByteArray[27] = OFT_ADJ_F7;
			ByteArray[28] = OFT_ADJ_C0;
			ByteArray[29] = OFT_ADJ_C1;
			ByteArray[30] = OFT_ADJ_C2;
			ByteArray[31] = OFT_ADJ_C3;
			ByteArray[32] = OFT_ADJ_C4;
			ByteArray[33] = OFT_ADJ_C5;
			ByteArray[34] = OFT_ADJ_C6;
			ByteArray[35] = OFT_ADJ_C7;
			ByteArray[36] = OFT_ADJ_C8;
			ByteArray[37] = OFT_ADJ_C9;
			ByteArray[38] = OFT_ADJ_C10;
			ByteArray[39] = OFT_ADJ_C11;
			ByteArray[40] = OFT_ADJ_C12;
			ByteArray[41] = OFT_ADJ_C13;
			ByteArray[42] = OFT_ADJ_C14;
			ByteArray[43] = OFT_ADJ_C15;
			ByteArray[44] = GAIN_ADJ0;
			ByteArray[45] = GAIN_ADJ1;
			ByteArray[46] = GAIN_ADJ2;
			ByteArray[47] = GAIN_ADJ3;
			ByteArray[48] = GAIN_ADJ4;
			ByteArray[49] = GAIN_ADJ5;
			ByteArray[50] = GAIN_ADJ6;
			ByteArray[51] = GAIN_ADJ7;

		}

		/// <summary>
		/// Loads from a byte array, used to update the member variables
		/// when this information is given by the TM160
		/// </summary>
		/// <param name="ByteArray"></param>
		/// <returns></returns>
		public override bool FromByteArray(byte[] ByteArray)
		{
			// Only an exact length of 52 is accepted. A shorter or longer array returns false
			// before any property is touched, so the object keeps its previous values. A null
			// array throws at the Length access.
			if (ByteArray.Length != 52)
				return false;

			// The read for PWC0 takes byte 0, and each later read advances Index to take the next
			// byte.
			int Index = 0;
			PWC0 = ByteArray[Index++];
			PWC1 = ByteArray[Index++];
			PWC2 = ByteArray[Index++];
			FUNC = ByteArray[Index++];
			CLK_CNT = ByteArray[Index++];
			FLT_CNT_R = ByteArray[Index++];
			BW_CTL = ByteArray[Index++];
			FIL_TAP = ByteArray[Index++];
			RND_BIT = ByteArray[Index++];
			WAV_CNT = ByteArray[Index++];
			ADC_CNT = ByteArray[Index++];
			DMD_SFT0 = ByteArray[Index++];
			DMD_SFT1 = ByteArray[Index++];
			DMD_SFT2 = ByteArray[Index++];
			DMD_SFT3 = ByteArray[Index++];
			DMD_SFT4 = ByteArray[Index++];
			DMD_SFT5 = ByteArray[Index++];
			DMD_SFT6 = ByteArray[Index++];
			DMD_SFT7 = ByteArray[Index++];
			DMD_SFT8 = ByteArray[Index++];
			OFT_ADJ_F0 = ByteArray[Index++];
			OFT_ADJ_F1 = ByteArray[Index++];
			OFT_ADJ_F2 = ByteArray[Index++];
			OFT_ADJ_F3 = ByteArray[Index++];
			OFT_ADJ_F4 = ByteArray[Index++];
			OFT_ADJ_F5 = ByteArray[Index++];
			OFT_ADJ_F6 = ByteArray[Index++];
			OFT_ADJ_F7 = ByteArray[Index++];
			OFT_ADJ_C0 = ByteArray[Index++];
			OFT_ADJ_C1 = ByteArray[Index++];
			OFT_ADJ_C2 = ByteArray[Index++];
			OFT_ADJ_C3 = ByteArray[Index++];
			OFT_ADJ_C4 = ByteArray[Index++];
			OFT_ADJ_C5 = ByteArray[Index++];
			OFT_ADJ_C6 = ByteArray[Index++];
			OFT_ADJ_C7 = ByteArray[Index++];
			OFT_ADJ_C8 = ByteArray[Index++];
			OFT_ADJ_C9 = ByteArray[Index++];
			OFT_ADJ_C10 = ByteArray[Index++];
			OFT_ADJ_C11 = ByteArray[Index++];
			OFT_ADJ_C12 = ByteArray[Index++];
			OFT_ADJ_C13 = ByteArray[Index++];
			OFT_ADJ_C14 = ByteArray[Index++];
			OFT_ADJ_C15 = ByteArray[Index++];
			GAIN_ADJ0 = ByteArray[Index++];
			GAIN_ADJ1 = ByteArray[Index++];
			GAIN_ADJ2 = ByteArray[Index++];
			GAIN_ADJ3 = ByteArray[Index++];
			GAIN_ADJ4 = ByteArray[Index++];
			GAIN_ADJ5 = ByteArray[Index++];
			GAIN_ADJ6 = ByteArray[Index++];
			// Index is 51 here and is not advanced, because no byte follows.
			GAIN_ADJ7 = ByteArray[Index];

			// Reached only after all 52 properties have been overwritten.
			return true;
		}
	}
}
