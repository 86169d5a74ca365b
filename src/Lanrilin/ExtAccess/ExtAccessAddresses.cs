/*
 * Gives each externally accessible device setting a fixed 32-bit address, as constants in nested
 * static classes, so callers name a field such as Configuration.Comp.RW_Persist.enableFlags
 * instead of writing a number. Each address is built from fields. The top nibble picks a region
 * (Regions), bits 16 and up pick a component (Components), bits 10 and 11 pick a data group
 * (DataGroups), and the low bits give the byte offset inside that group. Every group shown starts
 * with an 8-byte header, so PostHeaderAddress is the group base plus 8, and the first field shares
 * that value. Types implementing IExtAccessAddress expose one such address so ExtAccessInterface
 * can read or write a whole structure there.
 */
using System.ComponentModel;

/**
 * This file defines a type safe set of addresses for the external access component.
 *
 * This is a parent class that contains 1 or more addresses.
 ***/

namespace Lanrilin.ExtAccess
{
    /// <summary>
    /// ExtAccessInterface passes this value unchanged to ReadMemory and WriteMemory as the start
    /// address, and takes the length from the structure's marshalled size, so one structure covers
    /// a run of bytes starting at this address.
    /// </summary>
    public interface IExtAccessAddress
    {
        uint ExtAccessAddress { get; }
    };

    /// <summary>
    /// Holds only constants; the abstract class with a protected constructor is never instantiated
    /// here, and its nested static and abstract classes are reached through the type name.
    /// </summary>
    public abstract class ExtAccessAddress
    {
        protected ExtAccessAddress() { }

        /// <summary>
        /// Region bases in the top nibble. A full address ORs a component ID and a data group onto
        /// one of these, so Configuration.Address equals Configuration here (0x20000000) and
        /// Debug.Region equals Debug (0x40000000).
        /// </summary>
        protected enum Regions : uint
        {
            Legacy = 0x00000000,
            SystemInfo = 0x10000000,
            Configuration = 0x20000000,
            Development = 0x30000000,
            Debug = 0x40000000,
        }

        public static class Configuration {
            public const uint Address = 0x20000000;


            /// <summary>
            /// Component IDs already shifted into bits 16 and up. For example, EdgeCorrection is
            /// 0x15 &lt;&lt; 16 = 0x00150000, and 0x20000000 | 0x00150000 gives
            /// EdgeCorrection.Address 0x20150000. CfgId_Max is ProjectSpecific's ID with 1 set in
            /// the low bits (0x00190001), so it lies just above every defined component ID.
            /// CfgId_Reserved is 0x0FFF &lt;&lt; 16 = 0x0FFF0000, the largest 12-bit ID.
            /// </summary>
            protected enum Components : uint
            {
                SysInfo = 0x00000 << 16,
                Sensor = 0x00001 << 16,
                Comp = 0x00002 << 16,
                IdleDetect = 0x00003 << 16,
                XYFTrack = 0x00004 << 16,
                HidReport_Mouse = 0x00005 << 16,
                JitterFilter = 0x00006 << 16,
                AdaptiveExpFilter = 0x00007 << 16,
                LogicalScalar = 0x00008 << 16,
                NoiseAvoidance = 0x00009 << 16,
                PowerManagement = 0x0000A << 16,
                Security = 0x0000B << 16,
                HadamardDemux = 0x0000C << 16,
                HidReport_LanrilinAbs = 0x0000D << 16,
                FeedControl = 0x0000E << 16,
                GenPeakData = 0x0000F << 16,
                FlareFingerFinder = 0x00010 << 16,
                FastHadamardDemuxQuads = 0x00011 << 16,
                PatternGen_Flare_CustomHadamard = 0x00012 << 16,
                FlareDebugOut = 0x00013 << 16,
                TouchStabilzer = 0x00014 << 16,
                EdgeCorrection = 0x00015 << 16,
                QuickMeasView = 0x00016 << 16,
                Flare2TrimHelper = 0x00017 << 16,
                GenericMouseGestures = 0x00018 << 16,
                ProjectSpecific = 0x00019 << 16,
                CfgId_Max = 0x00019 << 16 | 0x00001,
                CfgId_Reserved = 0x0FFF << 16
            }

            /// <summary>
            /// ID 0x15. The three group classes below are this address plus the DataGroups offsets:
            /// RW_Persist +0x000, RW_NonPersist +0x400 and RO_NonPersist +0x800. For example,
            /// 0x20150000 + 0x800 = 0x20150800.
            /// </summary>
            public static class EdgeCorrection {
                public const uint Address = 0x20150000;

                public static class RO_NonPersist {
                    public const uint Address = 0x20150800;
                    public const uint PostHeaderAddress = 0x20150808;
                    /// <summary>
                    /// Field widths follow from the gap to the next address: maxXCount spans 0x808
                    /// to 0x809, two bytes, and maxYCount starts at 0x80A.
                    /// </summary>
                    public const uint maxXCount = 0x20150808;
                    public const uint maxYCount = 0x2015080A;
                }

                public static class RW_NonPersist {
                    public const uint Address = 0x20150400;
                    public const uint PostHeaderAddress = 0x20150408;
                }

                public static class RW_Persist {
                    public const uint Address = 0x20150000;
                    public const uint PostHeaderAddress = 0x20150008;
                    /// <summary>
                    /// Eight consecutive one-byte fields, 0x08 through 0x0F, alternating Start and
                    /// Div entries for two X and two Y slots.
                    /// </summary>
                    public const uint XEdgeCorrectionStart0 = 0x20150008;
                    public const uint XEdgeCorrectionDiv0 = 0x20150009;
                    public const uint XEdgeCorrectionStart1 = 0x2015000A;
                    public const uint XEdgeCorrectionDiv1 = 0x2015000B;
                    public const uint YEdgeCorrectionStart0 = 0x2015000C;
                    public const uint YEdgeCorrectionDiv0 = 0x2015000D;
                    public const uint YEdgeCorrectionStart1 = 0x2015000E;
                    public const uint YEdgeCorrectionDiv1 = 0x2015000F;
                }
            }

            public static class AdaptiveExpFilter {
                public const uint Address = 0x20070000;

                public static class RO_NonPersist {
                    public const uint Address = 0x20070800;
                    public const uint PostHeaderAddress = 0x20070808;
                }

                public static class RW_NonPersist {
                    public const uint Address = 0x20070400;
                    public const uint PostHeaderAddress = 0x20070408;
                }

                public static class RW_Persist {
                    public const uint Address = 0x20070000;
                    public const uint PostHeaderAddress = 0x20070008;
                    /// <summary>
                    /// ID 0x07. This group's only named field sits on the first byte after the
                    /// 8-byte header.
                    /// </summary>
                    public const uint exponentialDXY = 0x20070008;
                }
            }

            /// <summary>
            /// SysInfo has ID 0, so its component address is the bare region base, and its
            /// RW_Persist group shares 0x20000000 with Configuration.Address.
            /// </summary>
            public static class SysInfo {
                public const uint Address = 0x20000000;

                public static class RO_NonPersist {
                    public const uint Address = 0x20000800;
                    public const uint PostHeaderAddress = 0x20000808;
                    /// <summary>
                    /// Sizes follow from spacing: hardwareId and firmwareId take 1 byte each,
                    /// vendorId, productId and versionId take 2 bytes each, and firmwareRevision
                    /// takes 4 bytes (0x810 to 0x813). Four one-byte unused slots then bring the
                    /// next field to 0x818.
                    /// </summary>
                    public const uint hardwareId = 0x20000808;
                    public const uint firmwareId = 0x20000809;
                    public const uint vendorId = 0x2000080A;
                    public const uint productId = 0x2000080C;
                    public const uint versionId = 0x2000080E;
                    public const uint firmwareRevision = 0x20000810;
                    public const uint unused0 = 0x20000814;
                    public const uint unused1 = 0x20000815;
                    public const uint unused2 = 0x20000816;
                    public const uint unused3 = 0x20000817;
                    /// <summary>
                    /// Three 4-byte slots at 0x818, 0x81C and 0x820, each wide enough for a 32-bit
                    /// address, followed by IsBigEndian at 0x824.
                    /// </summary>
                    public const uint globalROConfigRawAddress = 0x20000818;
                    public const uint globalRWConfigRawAddress = 0x2000081C;
                    public const uint globalPersistentConfigRawAddress = 0x20000820;
                    public const uint IsBigEndian = 0x20000824;
                }

                public static class RW_NonPersist {
                    public const uint Address = 0x20000400;
                    public const uint PostHeaderAddress = 0x20000408;
                }

                public static class RW_Persist {
                    public const uint Address = 0x20000000;
                    public const uint PostHeaderAddress = 0x20000008;
                }
            }

            /// <summary>
            /// ID 0x16. Only its RW_NonPersist group has named fields.
            /// </summary>
            public static class QuickMeasView {
                public const uint Address = 0x20160000;

                public static class RO_NonPersist {
                    public const uint Address = 0x20160800;
                    public const uint PostHeaderAddress = 0x20160808;
                }

                public static class RW_NonPersist {
                    public const uint Address = 0x20160400;
                    public const uint PostHeaderAddress = 0x20160408;
                    /// <summary>
                    /// Twenty-two one-byte fields at consecutive addresses from 0x408 to 0x41D, one
                    /// byte per name.
                    /// </summary>
                    public const uint PreDemux = 0x20160408;
                    public const uint PostDemux = 0x20160409;
                    public const uint PostComp = 0x2016040A;
                    public const uint Comp = 0x2016040B;
                    public const uint FactoryComp = 0x2016040C;
                    public const uint PreContactFinding = 0x2016040D;
                    public const uint Noise = 0x2016040E;
                    public const uint Contacts = 0x2016040F;
                    public const uint PadProxMeas = 0x20160410;
                    public const uint PadProxCal = 0x20160411;
                    public const uint PadProxProcessed = 0x20160412;
                    public const uint GripProxMeas = 0x20160413;
                    public const uint GripProxCal = 0x20160414;
                    public const uint GripProxProcessed = 0x20160415;
                    public const uint Security = 0x20160416;
                    public const uint IMUData = 0x20160417;
                    public const uint NFCData = 0x20160418;
                    public const uint CongruenceData = 0x20160419;
                    public const uint AnyMeasData = 0x2016041A;
                    public const uint CompEvalData = 0x2016041B;
                    public const uint TextData = 0x2016041C;
                    public const uint ProjectSpecificData = 0x2016041D;
                }

                public static class RW_Persist {
                    public const uint Address = 0x20160000;
                    public const uint PostHeaderAddress = 0x20160008;
                }
            }


            /// <summary>
            /// ID 0x02. Its RO and RW non-persistent groups each have a first field named the same
            /// as, and at the same offset as, the XYFTrack ones (measResultScalar, commandFlags).
            /// </summary>
            public static class Comp {
                public const uint Address = 0x20020000;

                public static class RO_NonPersist {
                    public const uint Address = 0x20020800;
                    public const uint PostHeaderAddress = 0x20020808;
                    public const uint measResultScalar = 0x20020808;
                }

                public static class RW_NonPersist {
                    public const uint Address = 0x20020400;
                    public const uint PostHeaderAddress = 0x20020408;
                    public const uint commandFlags = 0x20020408;
                }

                public static class RW_Persist {
                    public const uint Address = 0x20020000;
                    public const uint PostHeaderAddress = 0x20020008;
                    /// <summary>
                    /// The layout is packed: two-byte fields start at odd addresses such as 0x09
                    /// and 0x0B, so a structure laid over this group must be byte-packed for its
                    /// fields to line up. Widths from spacing: enableFlags is 1 byte, then six
                    /// 2-byte fields end at 0x14. backgroundCompThreshold_x16,
                    /// offsetCorrectionUpdateInterval and offsetCorrectionPosThreshold are 1 byte
                    /// each, and offsetCorrectionNegThreshold and offsetCorrectionMaxNewOffset are
                    /// 2 bytes each.
                    /// </summary>
                    public const uint enableFlags = 0x20020008;
                    public const uint signalSignAccumNegCounterMax = 0x20020009;
                    public const uint signalSignPosThreshold = 0x2002000B;
                    public const uint signalSignNegThreshold = 0x2002000D;
                    public const uint minNonCongruence = 0x2002000F;
                    public const uint badCongruenceCountMax = 0x20020011;
                    public const uint bckGndCompCounterReload = 0x20020013;
                    public const uint backgroundCompThreshold_x16 = 0x20020015;
                    public const uint offsetCorrectionUpdateInterval = 0x20020016;
                    public const uint offsetCorrectionPosThreshold = 0x20020017;
                    public const uint offsetCorrectionNegThreshold = 0x20020018;
                    public const uint offsetCorrectionMaxNewOffset = 0x2002001A;
                    public const uint minOffsetElementsForCorrection = 0x2002001C;
                }
            }
            /// <summary>
            /// ID 0x19, the last entry before CfgId_Max. Its three groups define only their header
            /// and post-header addresses.
            /// </summary>
            public static class ProjectSpecific {
            public const uint Address = 0x20190000;

                public static class RO_NonPersist {
                    public const uint Address = 0x20190800;
                    public const uint PostHeaderAddress = 0x20190808;
                }

                public static class RW_NonPersist {
                    public const uint Address = 0x20190400;
                    public const uint PostHeaderAddress = 0x20190408;
                }

                public static class RW_Persist {
                    public const uint Address = 0x20190000;
                    public const uint PostHeaderAddress = 0x20190008;
                }
            }

            /// <summary>
            /// Offsets added to a component address to reach one of its groups. Each group spans
            /// 0x400 bytes, and the fourth slot, 0xC00, has no group class in any component shown.
            /// </summary>
            public enum DataGroups : uint {
                RW_Persist     = 0x00000000,
                RW_NonPersist  = 0x00000400,
                RO_NonPersist  = 0x00000800,
                Unallocated    = 0x00000C00
            }

            /// <summary>
            /// ID 0x04.
            /// </summary>
            public static class XYFTrack {
                public const uint Address = 0x20040000;

                public static class RO_NonPersist {
                    public const uint Address = 0x20040800;
                    public const uint PostHeaderAddress = 0x20040808;
                    public const uint measResultScalar = 0x20040808;
                }

                public static class RW_NonPersist {
                    public const uint Address = 0x20040400;
                    public const uint PostHeaderAddress = 0x20040408;
                    public const uint commandFlags = 0x20040408;
                }

                public static class RW_Persist {
                    public const uint Address = 0x20040000;
                    public const uint PostHeaderAddress = 0x20040008;
                    /// <summary>
                    /// Widths from spacing: FingerControl and PalmControl take 1 byte each.
                    /// DetectFingerSeed through UpCheck are five 2-byte fields (0x0A to 0x13), and
                    /// MaxUpSeek through PalmStickyNormalTime are six 1-byte fields. PalmMaskX0 to
                    /// PalmMaskX4 are five 2-byte fields (0x1A to 0x23), and the six PalmRes fields
                    /// take 1 byte each, which leaves CWMUseLimit at 0x2A.
                    /// </summary>
                    public const uint FingerControl = 0x20040008;
                    public const uint PalmControl = 0x20040009;
                    public const uint DetectFingerSeed = 0x2004000A;
                    public const uint DownBottom = 0x2004000C;
                    public const uint DownRange = 0x2004000E;
                    public const uint DownStep = 0x20040010;
                    public const uint UpCheck = 0x20040012;
                    public const uint MaxUpSeek = 0x20040014;
                    public const uint MaskScalarX = 0x20040015;
                    public const uint MaskScalarY = 0x20040016;
                    public const uint PalmCornerTimeout = 0x20040017;
                    public const uint PalmRejectionTimeout = 0x20040018;
                    public const uint PalmStickyNormalTime = 0x20040019;
                    public const uint PalmMaskX0 = 0x2004001A;
                    public const uint PalmMaskX1 = 0x2004001C;
                    public const uint PalmMaskX2 = 0x2004001E;
                    public const uint PalmMaskX3 = 0x20040020;
                    public const uint PalmMaskX4 = 0x20040022;
                    public const uint PalmResCorner = 0x20040024;
                    public const uint PalmResEdgeN = 0x20040025;
                    public const uint PalmResEdgeEW = 0x20040026;
                    public const uint PalmResEnd = 0x20040027;
                    public const uint PalmResMag = 0x20040028;
                    public const uint PalmResOnset = 0x20040029;
                    public const uint CWMUseLimit = 0x2004002A;
                }
            }

            /// <summary>
            /// ID 0x09, the NoiseAvoidance entry in Components. NOISE_MAX_FREQ_COUNT is a count,
            /// not an address, unlike the other constants in these classes.
            /// </summary>
            public static class Noise {
                public const uint Address = 0x20090000;
                public const uint NOISE_MAX_FREQ_COUNT = 4;

                public static class RO_NonPersist {
                    public const uint Address = 0x20090800;
                    public const uint PostHeaderAddress = 0x20090808;
                    public const uint AdcConfigCount = 0x20090808;
                    public const uint AdcCount = 0x20090809;
                }

                public static class RW_NonPersist {
                    public const uint Address = 0x20090400;
                    public const uint PostHeaderAddress = 0x20090408;
                    /// <summary>
                    /// CleanestAdcConfigIndex is 1 byte. AvgVolatility and AvgNoise each span 8
                    /// bytes (0x409 to 0x410 and 0x411 to 0x418) before the next field.
                    /// </summary>
                    public const uint CleanestAdcConfigIndex = 0x20090408;
                    public const uint AvgVolatility = 0x20090409;
                    public const uint AvgNoise = 0x20090411;
                    public const uint AvgNoiseComp = 0x20090419;
                }

                public static class RW_Persist {
                    public const uint Address = 0x20090000;
                    public const uint PostHeaderAddress = 0x20090008;
                    /// <summary>
                    /// Enabled is 1 byte, VolatilityRatioQ8 is 2 bytes (0x09 to 0x0A),
                    /// AveragingShift is 1 byte, and AveragingNumerator starts at 0x0C.
                    /// </summary>
                    public const uint Enabled = 0x20090008;
                    public const uint VolatilityRatioQ8 = 0x20090009;
                    public const uint AveragingShift = 0x2009000B;
                    public const uint AveragingNumerator = 0x2009000C;
                }
            }
        }

        /// <summary>
        /// The Debug region splits on bits 24 and up instead of on component IDs: each sub-region
        /// class's Region is this base plus a SubRegions value.
        /// </summary>
        public abstract class Debug {
            public const uint Region = 0x40000000;

            /// <summary>
            /// For example, Flash is 1 &lt;&lt; 24 = 0x01000000, giving Flash.Region 0x41000000.
            /// Info is 0, so Info.Region equals Debug.Region. SFR exposes two bases that match SFR
            /// (0x43000000) and SFR2 (0x44000000).
            /// </summary>
            protected enum SubRegions : uint
            {
                Info = 0x000000 << 24,
                Flash = 0x000001 << 24,
                RAM = 0x000002 << 24,
                SFR = 0x000003 << 24,
                SFR2 = 0x000004 << 24
            }

            public abstract class Info {
                public const uint Region = 0x40000000;
            }
            public abstract class Flash {
                public const uint Region = 0x41000000;
            }
            public abstract class RAM {
                public const uint Region = 0x42000000;
            }
            public abstract class SFR {
                public const uint Region = 0x43000000;
                public const uint Region2 = 0x44000000;
            }
        }
    }

    /// <summary>
    /// enum for supported transports in the QuickMeasView tool.
    /// </summary>
    public enum QMVTransports : byte
    {
        /// <summary>
        /// Symbol for UART transport
        /// </summary>
        [Description("UART")]
        UART = 0,

        /// <summary>
        /// Symbol for I2C transport
        /// </summary>
        [Description("I2C")]
        I2C = 1,
    };
}
