/*
 * Carries live grid frames to a viewer window and holds the saved view settings for it. A
 * Datalyzer copies each QuickMeasViewPacket into a fresh nullable grid and raises
 * GridValuesChanged with it. CreateDatalyzerWindow opens a modal DatalyzerWindow bound to the same
 * instance, which builds its view model from it on load. DatalyzerConfig gathers every display
 * setting with its default and is built from CameraInfo, FocalPosition and two
 * ReferenceGrid_TextSettings. Its nested CameraView presets rewrite the camera rotations in place.
 * All the config classes have public fields and parameterless constructors, the shape
 * XmlSerializer works with.
 */
using System;
using System.Timers;
using System.Windows;

using System.Drawing;
using System.Drawing.Imaging;



using PelreNix;
using Lanrilin.QuickMeasView;

using __GLPositionDisplayOverlay;
using __GLNumberDraw;

namespace Lanrilin.App.Datalyzer
{
    public class Datalyzer
    {
        /// <summary>
        /// Public and assignable; each Datalyzer starts with its own default DatalyzerConfig rather
        /// than a shared one.
        /// </summary>
        public DatalyzerConfig datalyzerConfig;

        public Datalyzer()
        {
            datalyzerConfig = new DatalyzerConfig();
        }

        /// <summary>
        /// Raised with each grid of values to show; the open viewer window draws it.
        /// </summary>
        public event Action<double?[,]> GridValuesChanged = delegate { };

        /// <summary>
        /// Shows a live QuickMeasView frame: its elements become the grid, X by Y.
        /// </summary>
        public void UpdateGridValues(QuickMeasViewPacket Packet)
        {
            // The dimensions follow the packet with X first, so a packet of 4 by 3 elements yields
            // GridValues[0..3, 0..2]. A new array is made on each call, so a handler that keeps an
            // earlier grid does not see it change with later frames. A packet with zero elements
            // on either axis still raises the event, with an empty grid.
            double?[,] GridValues = new double?[Packet.NumXElements, Packet.NumYElements];
            for (int x = 0; x < Packet.NumXElements; x++)
                for (int y = 0; y < Packet.NumYElements; y++)
                    GridValues[x, y] = Packet.Elements[x, y];
            // Handlers run synchronously on the thread that called UpdateGridValues, before this
            // method returns. The empty delegate in the event initializer cannot be removed from
            // outside, so this call never meets a null event, even with no subscriber.
            GridValuesChanged(GridValues);
        }

        public void CreateDatalyzerWindow()
        {
            // The window receives this instance. On its Loaded event it builds a
            // DatalyzerWindowViewModel from it and closes itself when that model raises
            // RequestClose.
            DatalyzerWindow DWindow = new DatalyzerWindow(this);
            // ShowDialog is modal and returns only after the window closes, so the caller stays
            // blocked for the whole session. As with any WPF window, this must run on an STA
            // thread.
            DWindow.ShowDialog();
        }

    }

    /// <summary>
    /// Camera pose made of three positions and three rotations, all zero by default. The CameraView
    /// presets write only the rotations and leave the positions as they were.
    /// </summary>
    [Serializable]
    public class CameraInfo
    {
        public double XPosition;
        public double YPosition;
        public double ZPosition;

        public double XRotation;
        public double YRotation;
        public double ZRotation;

        public CameraInfo()
        {
            this.XPosition = 0;
            this.YPosition = 0;
            this.ZPosition = 0;
            this.XRotation = 0;
            this.YRotation = 0;
            this.ZRotation = 0;
        }
    }

    /// <summary>
    /// A point in X, Y and Z that starts at the origin; the CameraView presets leave it unchanged.
    /// </summary>
    [Serializable]
    public class FocalPosition
    {
        public double X;
        public double Y;
        public double Z;

        public FocalPosition()
        {
            this.X = 0;
            this.Y = 0;
            this.Z = 0;
        }
    }

    /// <summary>
    /// Text size and alignment for the four text positions named below. DatalyzerConfig sets every
    /// field on both instances it makes, so the defaults here (scaling 25, all right-aligned) do
    /// not reach a default config.
    /// </summary>
    [Serializable]
    public class ReferenceGrid_TextSettings
    {
        public double DigitTextScaling;
        public GLNumberDraw_HorzAlignment VisibleGridMax_TextHorzAlignment;
        public GLNumberDraw_VertAlignment VisibleGridMax_TextVertAlignment;
        public GLNumberDraw_HorzAlignment VisibleGridMin_TextHorzAlignment;
        public GLNumberDraw_VertAlignment VisibleGridMin_TextVertAlignment;
        public GLNumberDraw_HorzAlignment VisibleGridCenter_TextHorzAlignment;
        public GLNumberDraw_VertAlignment VisibleGridCenter_TextVertAlignment;
        public GLNumberDraw_HorzAlignment ReferencePlane_TextHorzAlignment;
        public GLNumberDraw_VertAlignment ReferencePlane_TextVertAlignment;

        public ReferenceGrid_TextSettings()
        {
            DigitTextScaling = 25.0;
            VisibleGridMax_TextHorzAlignment = GLNumberDraw_HorzAlignment.Right;
            VisibleGridMax_TextVertAlignment = GLNumberDraw_VertAlignment.Top;
            VisibleGridMin_TextHorzAlignment = GLNumberDraw_HorzAlignment.Right;
            VisibleGridMin_TextVertAlignment = GLNumberDraw_VertAlignment.Bottom;
            VisibleGridCenter_TextHorzAlignment = GLNumberDraw_HorzAlignment.Right;
            VisibleGridCenter_TextVertAlignment = GLNumberDraw_VertAlignment.Center;
            ReferencePlane_TextHorzAlignment = GLNumberDraw_HorzAlignment.Right;
            ReferencePlane_TextVertAlignment = GLNumberDraw_VertAlignment.Center;
        }
    }

    /// <summary>
    /// When this is read back with XmlSerializer, as XMLConfigFile.Load does, the parameterless
    /// constructor runs first. Only the elements present in the file are then set, so any field
    /// absent from a saved file keeps the default assigned here.
    /// </summary>
    [Serializable]
    public class DatalyzerConfig
    {
        /// <summary>
        /// The colors in this class are stored as ARGB ints from Color.ToArgb; Color.FromArgb turns
        /// one back into a Color.
        /// </summary>
        public int BackgroundColorARGB;
        public CameraInfo CameraInfo1;
        public FocalPosition FocalPosition1;
        public double ZoomCounts;
        public bool bDrawCells;
        public bool bDrawSurface;
        public bool bShowFocalPositionMarkers;
        public bool bAutoFocalPositionMarkers;
        public int CellFloorRingColorARGB;
        public bool bShowLowCellRing;
        public bool bShowCellFrame;
        public bool bOrthoProjectionOn;
        public bool bLightingOn;
        public bool bForceXYtoZPercent;
        public bool bShowDrawTime;
        public bool bLinePointAntiAliasing;
        public bool bHighlightSelecetedCells;
        public int SelectedCellsHighlightColorARGB;
        public bool bTextures;
        public string CellTopTexturePath;
        public string CellSidesTexturePath;
        public bool bForceSingleRowGrouping;
        public bool bSingleRowGroupingByY;
        public bool bSingleRowGroupingSpacers;
        public bool bForceMultiRowGrouping;
        public int MultiRowMaxColumns;
        /// <summary>
        /// Each override value below pairs with a bForce flag, and all of these flags start false
        /// here.
        /// </summary>
        public bool bForceCellTopFillPercentOverride;
        public int CellTopXFillOverridePercent;
        public int CellTopYFillOverridePercent;
        public bool bForceCellBottomFillPercentOverride;
        public int CellBottomXFillOverridePercent;
        public int CellBottomYFillOverridePercent;
        public bool bForceCellTopTransparencyOverride;
        public byte CellTopTransparencyOverrideByte;
        public bool bForceCellBottomTransparencyOverride;
        public byte CellBottomTransparencyOverrideByte;
        public bool bForceCellTopColorOverride;
        public int CellTopColorOverrideARGB;
        public bool bForceCellBottomColorOverride;
        public int CellBottomColorOverrideARGB;

        public bool bReferenceGridEnabled;
        public int ReferenceGridColorARGB_10000s;
        public int ReferenceGridColorARGB_1000s;
        public int ReferenceGridColorARGB_100s;
        public int ReferenceGridColorARGB_10s;
        public int ReferenceGridColorARGB_1s;
        public double ReferenceGridOrthoSegmentThreshold;
        public double ReferenceGridPerspectiveSegmentThreshold;
        public double ReferenceGridOffset;
        public double ReferenceGridCountsMin;
        public double ReferenceGridCountsMax;

        public bool bReferenceGridReferencePlaneEnabled;

        public ReferenceGrid_TextSettings ReferenceGridOrthoTextSettings;
        public ReferenceGrid_TextSettings ReferenceGridPerspectiveTextSettings;

        public double VisibleGridCountsMin;
        public double VisibleGridCountsMax;
        public double VisibleGridCounts;

        public double AspectRatioHeight;
        public double AspectRatioDepth;

        public bool bLockAspectToWindow;
        public bool bAutoXYAspectRatio;

        public GLPositionDisplayOverlayConfig GLPositionDisplayOverlayConfig1;
        public __DataPipe.DataPipe_ConfigInfo GridDataPipeConfig;
        public __DataPipe.DataPipe_ConfigInfo ContactDataPipeConfig;

        public DatalyzerConfig()
        {
            this.BackgroundColorARGB = System.Drawing.Color.Black.ToArgb();
            this.CameraInfo1 = new CameraInfo();
            this.FocalPosition1 = new FocalPosition();
            this.ZoomCounts = 16.0;
            this.bDrawCells = true;
            this.bDrawSurface = false;
            this.bShowFocalPositionMarkers = false;
            this.bAutoFocalPositionMarkers = true;
            this.CellFloorRingColorARGB = System.Drawing.Color.Blue.ToArgb();
            this.bShowLowCellRing = true;
            this.bShowCellFrame = false;
            this.bOrthoProjectionOn = false;
            this.bLightingOn = true;
            this.bForceXYtoZPercent = false;
            this.bShowDrawTime = false;
            this.bLinePointAntiAliasing = false;
            this.bHighlightSelecetedCells = true;
            this.SelectedCellsHighlightColorARGB = 0x00FF00;
            this.bTextures = true;
            this.CellTopTexturePath = ".\\Top.bmp";
            this.CellSidesTexturePath = ".\\Sides.bmp";
            this.bForceSingleRowGrouping = false;
            this.bSingleRowGroupingByY = false;
            this.bSingleRowGroupingSpacers = false;
            this.bForceMultiRowGrouping = false;
            this.MultiRowMaxColumns = 16;
            this.bForceCellTopFillPercentOverride = false;
            this.CellTopXFillOverridePercent = 90;
            this.CellTopYFillOverridePercent = 90;
            this.bForceCellBottomFillPercentOverride = false;
            this.CellBottomXFillOverridePercent = 90;
            this.CellBottomYFillOverridePercent = 90;
            this.bForceCellTopTransparencyOverride = false;
            this.CellTopTransparencyOverrideByte = 255;
            this.bForceCellBottomTransparencyOverride = false;
            this.CellBottomTransparencyOverrideByte = 20;
            this.bForceCellTopColorOverride = false;
            this.CellTopColorOverrideARGB = System.Drawing.Color.Blue.ToArgb();
            this.bForceCellBottomColorOverride = false;
            this.CellBottomColorOverrideARGB = System.Drawing.Color.Red.ToArgb();

            this.bReferenceGridEnabled = true;
            this.ReferenceGridColorARGB_10000s = System.Drawing.Color.Purple.ToArgb();
            this.ReferenceGridColorARGB_1000s = System.Drawing.Color.Blue.ToArgb();
            this.ReferenceGridColorARGB_100s = System.Drawing.Color.RoyalBlue.ToArgb();
            this.ReferenceGridColorARGB_10s = System.Drawing.Color.DeepSkyBlue.ToArgb();
            this.ReferenceGridColorARGB_1s = System.Drawing.Color.SkyBlue.ToArgb();
            this.ReferenceGridOrthoSegmentThreshold = 4.0;
            this.ReferenceGridPerspectiveSegmentThreshold = 10.0;
            this.ReferenceGridOffset = 0.0;
            this.ReferenceGridCountsMin = -32768.0;
            this.ReferenceGridCountsMax = 32767.0;

            this.bReferenceGridReferencePlaneEnabled = false;

            // The ortho block repeats the class defaults except DigitTextScaling, which drops from
            // 25 to 15. Every field is assigned here, so later edits to the class defaults do not
            // change this instance.
            this.ReferenceGridOrthoTextSettings = new ReferenceGrid_TextSettings();
            this.ReferenceGridOrthoTextSettings.DigitTextScaling = 15.0;
            this.ReferenceGridOrthoTextSettings.VisibleGridMax_TextHorzAlignment = GLNumberDraw_HorzAlignment.Right;
            this.ReferenceGridOrthoTextSettings.VisibleGridMax_TextVertAlignment = GLNumberDraw_VertAlignment.Top;
            this.ReferenceGridOrthoTextSettings.VisibleGridMin_TextHorzAlignment = GLNumberDraw_HorzAlignment.Right;
            this.ReferenceGridOrthoTextSettings.VisibleGridMin_TextVertAlignment = GLNumberDraw_VertAlignment.Bottom;
            this.ReferenceGridOrthoTextSettings.VisibleGridCenter_TextHorzAlignment = GLNumberDraw_HorzAlignment.Right;
            this.ReferenceGridOrthoTextSettings.VisibleGridCenter_TextVertAlignment = GLNumberDraw_VertAlignment.Center;
            this.ReferenceGridOrthoTextSettings.ReferencePlane_TextHorzAlignment = GLNumberDraw_HorzAlignment.Right;
            this.ReferenceGridOrthoTextSettings.ReferencePlane_TextVertAlignment = GLNumberDraw_VertAlignment.Center;

            // The perspective instance also uses 15, but it sets every text to Left horizontally
            // and Center vertically. The ortho instance instead uses Right with Top, Bottom and
            // Center.
            this.ReferenceGridPerspectiveTextSettings = new ReferenceGrid_TextSettings();
            this.ReferenceGridPerspectiveTextSettings.DigitTextScaling = 15.0;
            this.ReferenceGridPerspectiveTextSettings.VisibleGridMax_TextHorzAlignment = GLNumberDraw_HorzAlignment.Left;
            this.ReferenceGridPerspectiveTextSettings.VisibleGridMax_TextVertAlignment = GLNumberDraw_VertAlignment.Center;
            this.ReferenceGridPerspectiveTextSettings.VisibleGridMin_TextHorzAlignment = GLNumberDraw_HorzAlignment.Left;
            this.ReferenceGridPerspectiveTextSettings.VisibleGridMin_TextVertAlignment = GLNumberDraw_VertAlignment.Center;
            this.ReferenceGridPerspectiveTextSettings.VisibleGridCenter_TextHorzAlignment = GLNumberDraw_HorzAlignment.Left;
            this.ReferenceGridPerspectiveTextSettings.VisibleGridCenter_TextVertAlignment = GLNumberDraw_VertAlignment.Center;
            this.ReferenceGridPerspectiveTextSettings.ReferencePlane_TextHorzAlignment = GLNumberDraw_HorzAlignment.Left;
            this.ReferenceGridPerspectiveTextSettings.ReferencePlane_TextVertAlignment = GLNumberDraw_VertAlignment.Center;

            this.VisibleGridCountsMin = 20.0;
            this.VisibleGridCountsMax = 32768.0;
            // VisibleGridCounts starts equal to VisibleGridCountsMax, and this class does not
            // clamp it to the Min..Max range.
            this.VisibleGridCounts = 32768.0;

            this.AspectRatioHeight = 0.6;
            this.AspectRatioDepth = 0.4;

            this.bLockAspectToWindow = false;
            this.bAutoXYAspectRatio = true;

            this.GLPositionDisplayOverlayConfig1 = new GLPositionDisplayOverlayConfig();
            // This is set after construction, so the overlay starts off whatever default
            // GLPositionDisplayOverlayConfig gives itself.
            this.GLPositionDisplayOverlayConfig1.OverlayEnabled = false;

            // These are two separate instances, so editing the grid pipe settings leaves the
            // contact pipe settings unchanged.
            this.GridDataPipeConfig = new __DataPipe.DataPipe_ConfigInfo();
            this.ContactDataPipeConfig = new __DataPipe.DataPipe_ConfigInfo();

       } //public DatalyzerConfig()

        /// <summary>
        /// Each preset overwrites all three rotations, so the result does not depend on the view
        /// chosen before; positions and FocalPosition1 stay as they are. A null config or a null
        /// CameraInfo1 throws NullReferenceException.
        /// </summary>
        public static class CameraView
            {
                /// <summary>
                /// All zero, the same rotations a new CameraInfo has.
                /// </summary>
                public static void Top(DatalyzerConfig CurrentControlData)
                {
                    CurrentControlData.CameraInfo1.XRotation = 0;
                    CurrentControlData.CameraInfo1.YRotation = 0;
                    CurrentControlData.CameraInfo1.ZRotation = 0;
                }

                /// <summary>
                /// Differs from Top only by the 180 on YRotation.
                /// </summary>
                public static void Bottom(DatalyzerConfig CurrentControlData)
                {
                    CurrentControlData.CameraInfo1.XRotation = 0;
                    CurrentControlData.CameraInfo1.YRotation = 180;
                    CurrentControlData.CameraInfo1.ZRotation = 0;
                }

                /// <summary>
                /// Front is the only preset with XRotation 90, and it keeps Bottom's 180 on Y.
                /// </summary>
                public static void Front(DatalyzerConfig CurrentControlData)
                {
                    CurrentControlData.CameraInfo1.XRotation = 90;
                    CurrentControlData.CameraInfo1.YRotation = 180;
                    CurrentControlData.CameraInfo1.ZRotation = 0;
                }

                /// <summary>
                /// Back, Left and Right share XRotation 270 and YRotation 0, and differ only in
                /// ZRotation: 0, 90 and 270.
                /// </summary>
                public static void Back(DatalyzerConfig CurrentControlData)
                {
                    CurrentControlData.CameraInfo1.XRotation = 270;
                    CurrentControlData.CameraInfo1.YRotation = 0;
                    CurrentControlData.CameraInfo1.ZRotation = 0;
                }

                public static void Left(DatalyzerConfig CurrentControlData)
                {
                    CurrentControlData.CameraInfo1.XRotation = 270;
                    CurrentControlData.CameraInfo1.YRotation = 0;
                    CurrentControlData.CameraInfo1.ZRotation = 90;
                }

                public static void Right(DatalyzerConfig CurrentControlData)
                {
                    CurrentControlData.CameraInfo1.XRotation = 270;
                    CurrentControlData.CameraInfo1.YRotation = 0;
                    CurrentControlData.CameraInfo1.ZRotation = 270;
                }
            }

    } //public class DatalyzerConfig
}
