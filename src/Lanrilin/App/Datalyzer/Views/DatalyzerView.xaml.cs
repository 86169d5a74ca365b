/*
 * Renders a grid of cell values as a 3D scene with SharpGL inside a WPF user control, and lets the
 * mouse rotate, zoom, pan and pick cells. Grid data arrives through UpdateGridData, either from
 * the view model or from a data pipe receiver. It is copied, and if the config asks, regrouped
 * into CurrentGridData; UpdateCellRectangles then lays the cells out in scene units, and
 * OpenGLDraw calls RenderScene each frame. GridDataLock guards CurrentGridData, CellRectangles,
 * both cell maps and the selection, which the render loop, the mouse handlers and the pipe
 * callbacks all touch. Mouse handlers only change camera and reference grid settings in the shared
 * config object, and the next frame reads them. Nothing is drawn until OpenGLInitialized has
 * created the GL object, the textures and the overlay.
 */
namespace Lanrilin.App.Datalyzer.Views
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Input;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows;
    using System.Windows.Controls;
    using Point = System.Drawing.Point;

    using Lanrilin.App.Datalyzer.ViewModels;
    using SharpGL;
    using SharpGL.SceneGraph;
    using SharpGL.SceneGraph.Primitives;
    using SharpGL.SceneGraph.Geometry;
    using SharpGL.Enumerations;
    using SharpGL.WPF;

    using __DataPipe;
    using __GLNumberDraw;
    using __GLPositionDisplayOverlay;

    /// <summary>
    /// Interaction logic for DatalyzerView.xaml
    /// </summary>
    public partial class DatalyzerView : UserControl
    {
        #region GL variables
        /// <summary>
        /// Taken from the control's OpenGLInitialized event and null until then, which is why
        /// ChangeSize returns early and the draw and resize handlers wait for isOpenGLInitialized.
        /// </summary>
        private OpenGL openGL;                      // The OpenGL object
        #endregion GL variables

        #region View Control Constants
        const double MAX_Z_POSITION = 300.0;		// Furthest the viewport can pan into the scene
        const double MIN_Z_POSITION = -5000.0;      // Nearest the viewport can pan into the scene
        /// <summary>
        /// RenderScene maps ZoomCounts to ZPosition = -5000 + ZoomCounts * 250, so 0 gives -5000,
        /// 10 gives -2500 and 20 gives 0. While ZoomCounts stays in the 0..20 range kept by the
        /// wheel handler, the Z limits above only clamp values that are already inside them.
        /// </summary>
        const double MIN_ZOOM_COUNTS = 0.0;         // Lower limit of zoom
        const double MAX_ZOOM_COUNTS = 20.0;        // Upper limit of zoom
        #endregion View Control Constants

        #region Property Variables
        /// <summary>
        /// Bounding box of all cell rectangles and its size, refreshed by UpdateCellRectangles.
        /// Drawing flips Y as YSize minus a rectangle's Y, because rectangles grow downward while
        /// the scene's Y axis points up.
        /// </summary>
        double XMin, XMax, YMin, YMax, XSize, YSize, ZSize;
        /// <summary>
        /// X and Y hold half of XSize and YSize, set by UpdateCellRectangles. Translating by their
        /// negatives moves the grid centre onto the origin that the camera rotations pivot about.
        /// </summary>
        int XFocalPosition, YFocalPosition, ZFocalPosition;
        /// <summary>
        /// Drag modes. MouseDown sets them from the button, modifier keys and projection, and
        /// MouseUp clears them for the same button. MouseMove reads them and acts only on the first
        /// true flag in its if/else chain.
        /// </summary>
        bool bDoingXYRotation,bDoingZRotation;
        bool bDoingReferenceGridZoom;
        bool bDoingOffset;
        bool bDoingXYFocalPosition, bDoingZFocalPosition;
        /// <summary>
        /// Mouse position in control pixels, and the last position seen during a drag. MouseMove
        /// turns their difference into degrees, zoom or offset, and DrawReferenceGridPlane uses
        /// YPos to place the moving depth plane.
        /// </summary>
        int XPos, YPos, LastXPos, LastYPos, XDelta, YDelta;

        /// <summary>
        /// Scene-space extent of the grid. Width and height feed the cell layout. Depth is the Z
        /// distance spanned by VisibleGridCounts data units, so a value v is drawn at z = v *
        /// WindowDepth / VisibleGridCounts; with depth 200 and 1000 visible counts, a value of 250
        /// lands at z = 50.
        /// </summary>
        double WindowWidth, WindowHeight, WindowDepth;

        /// <summary>
        /// Layout of each displayed cell in scene units, with the same shape as
        /// CurrentGridData.CellElements. It is rebuilt whenever the grid or the window size
        /// changes, and every drawing and picking pass reads it.
        /// </summary>
        System.Drawing.RectangleF[,] CellRectangles = null;
        /// <summary>
        /// True once new data or a new layout is waiting to be drawn. OpenGLDraw clears it after a
        /// frame, and a non-forced UpdateGridData refuses new data while it is still set.
        /// </summary>
        bool bNewDataToShow = false;
        /// <summary>
        /// The grid as displayed, after any regrouping. UpdateGridData builds new element objects
        /// for it rather than keeping the caller's.
        /// </summary>
        GridData CurrentGridData = null;

        /// <summary>
        /// Loaded texture image. Its bits stay locked after upload, and are unlocked and disposed
        /// the next time the matching Update...Texture method runs.
        /// </summary>
        System.Drawing.Bitmap CellSideTextureImage;
        System.Drawing.Imaging.BitmapData CellSideBitmapData = null;

        System.Drawing.Bitmap CellTopTextureImage;
        System.Drawing.Imaging.BitmapData CellTopBitmapData = null;
        /// <summary>
        /// One-element arrays, because GenTextures and DeleteTextures take arrays of names; 0 means
        /// no texture has been generated.
        /// </summary>
        uint[] CellSideTexture = new uint[1] { 0 };
        uint[] CellTopTexture = new uint[1] { 0 };

        /// <summary>
        /// Draws received contact positions over the grid. It is created in OpenGLInitialized and
        /// rendered near the end of every RenderScene.
        /// </summary>
        public GLPositionDisplayOverlay PositionDisplayOverlay1;

        /// <summary>
        /// Used only to read incoming packets; its binder stops any type in the stream that
        /// DataPipePacketBinder does not allow. Outgoing packets are written with a separate
        /// formatter.
        /// </summary>
        BinaryFormatter formatter = new BinaryFormatter() { Binder = new DataPipePacketBinder() };

        /// <summary>
        /// Grid data pipes. ProcessDataPipes creates and disposes them to follow the
        /// GridDataPipeConfig flags, and they are null while disabled.
        /// </summary>
        DataPipe_Sender GridDataPipe_Sender1 = null;
        DataPipe_Receiver GridDataPipe_Receiver1 = null;

        /// <summary>
        /// Contact pipes that carry position lists, handled the same way from
        /// ContactDataPipeConfig.
        /// </summary>
        DataPipe_Sender ContactDataPipe_Sender1 = null;
        DataPipe_Receiver ContactDataPipe_Receiver1 = null;

        /// <summary>
        /// Raised when an Alt-click toggles or clears the selection. The empty delegate means
        /// Invoke needs no null check.
        /// </summary>
        public event Action<List<System.Drawing.Point>> OnSelectedCellsChanged = delegate { };
        /// <summary>
        /// Selected cells in grid data coordinates, not display coordinates; RenderScene maps them
        /// through GridDataToCellMap before drawing.
        /// </summary>
        List<System.Drawing.Point> selectedCells;

        /// <summary>
        /// Example: with single-row grouping of a 4x3 grid and no spacers, grid cell (1,2) sits at
        /// display cell (9,0). GridDataToCellMap[1,2] is then (9,0) and CellToGridDataMap[9,0] is
        /// (1,2).
        /// </summary>
        Point[,] GridDataToCellMap = null;                  // Spans GridData.ONLY, Points into CellRectangles / CellElements Matrix
        Point[,] CellToGridDataMap = null;                  // Spans CellRectangles / CellElements, Points into GridData

        /// <summary>
        /// Settings read on every frame and changed by the mouse handlers. OnLoaded swaps in the
        /// view model's own config object, after which both share one instance.
        /// </summary>
        DatalyzerConfig currentDatalyzerConfig = new DatalyzerConfig();
        /// <summary>
        /// Guards CurrentGridData, CellRectangles, the cell maps, bNewDataToShow and selectedCells
        /// across rendering, updates and picking. Every lock is taken on this one object, and
        /// Monitor re-entry lets UpdateGridData set SelectedCells while already holding it.
        /// </summary>
        object GridDataLock = new object();
        GridData _gridData = new GridData();
        /// <summary>
        /// Taken from DataContext in OnLoaded. Its GridValuesChanged and ConfigChanged events drive
        /// UpdateGridData and RefreshView until OnUnloaded.
        /// </summary>
        DatalyzerViewModel _viewModel = null;
#endregion Property Variables

        #region Serializable Custom Structures
        /// <summary>
        /// The look of one face of a cell. Fill percentages shrink the face inside its rectangle,
        /// with 100 filling it; CellValue sets the face's height, and FillColor its colour
        /// including alpha. The class is serializable so that GridData can travel through the data
        /// pipes.
        /// </summary>
        [Serializable]
        public class CellData
        {
            public double XFillPercent;
            public double YFillPercent;
            public double CellValue;
            public Color FillColor;
            public CellData()
            {
                XFillPercent = 100.0;
                YFillPercent = 100.0;
                CellValue = 0.0;
                FillColor = Color.Blue;
            }
        }

        /// <summary>
        /// A cell drawn as a prism between its top and bottom faces. RenderScene picks the side
        /// normals and texture coordinates from which of the two values is higher.
        /// </summary>
        [Serializable]
        public class CellElement
        {
            public CellData CellDataTop;
            public CellData CellDataBottom;
            public CellElement()
            {
                CellDataTop = new CellData();
                CellDataBottom = new CellData();
            }
        }

        /// <summary>
        /// Grid of cells indexed [column, row]. This is the type sent and received as a grid data
        /// pipe packet.
        /// </summary>
        [Serializable]
        public class GridData
        {
            public CellElement[,] CellElements;
            public GridData()
            {
                CellElements = null;
            }
        }
        #endregion Serializable Custom Structures

        /// <summary>
        /// Sets defaults with no texture paths, builds the default 16x12 grid through
        /// InitGridViewVars, and starts with no data pipes. GL work waits for OpenGLInitialized.
        /// </summary>
        public DatalyzerView()
        {
            InitializeComponent();

            // Default values for datalyzerconfig
            this.currentDatalyzerConfig = new DatalyzerConfig();
            // Null paths make InitGLStuff skip loading cell textures, since it passes path != null
            // as the enabled flag.
            this.currentDatalyzerConfig.CellSidesTexturePath = null;
            this.currentDatalyzerConfig.CellTopTexturePath = null;
            this.currentDatalyzerConfig.GLPositionDisplayOverlayConfig1.ReferencePlaneTexturePath = null;
            // Reference plane colour: white with alpha 160, stored as a packed ARGB integer.
            this.currentDatalyzerConfig.GLPositionDisplayOverlayConfig1.ReferencePlaneColorARGB = Color.FromArgb(160, Color.White).ToArgb();

            // Runs before any layout happens, so the cells are first laid out in the fixed
            // 200x150x15 extent set there; ChangeSize later applies the real control size.
            this.InitGridViewVars();
            this.openGLControl.DrawFPS = false;

            GridDataPipe_Sender1 = null;
            GridDataPipe_Receiver1 = null;

            ContactDataPipe_Sender1 = null;
            ContactDataPipe_Receiver1 = null;

            // Created after InitGridViewVars, so the selection starts empty.
            selectedCells = new List<System.Drawing.Point>();
        }

        #region GL functions

        /// <summary>
        /// Handles the OpenGLInitialized event of the openGLControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="SharpGL.SceneGraph.OpenGLEventArgs"/> instance containing the event data.</param>
        private void OpenGLControl_OpenGLInitialized(object sender, OpenGLEventArgs args)
        {
            // Order matters: InitGLStuff needs openGL, and the overlay needs the GL object and the
            // config. isOpenGLInitialized is set last, so OpenGLDraw and Resized skip their work
            // until every GL resource exists.
            openGL = args.OpenGL;
            this.InitGLStuff();

            // The overlay draws the positions passed to UpdatePositionDisplay; its reference plane
            // texture follows bReferenceGridReferencePlaneEnabled.
            this.PositionDisplayOverlay1 = new GLPositionDisplayOverlay(10, this.openGL, this.currentDatalyzerConfig.GLPositionDisplayOverlayConfig1);
            this.PositionDisplayOverlay1.UpdateReferencePlaneTexture(this.currentDatalyzerConfig.bReferenceGridReferencePlaneEnabled);

            isOpenGLInitialized = true;
        }

        private bool isOpenGLInitialized = false;
        /// <summary>
        /// Per-frame draw handler. It does nothing until GL setup has finished, then renders under
        /// GridDataLock so that UpdateGridData cannot swap the grid, the rectangles or the maps
        /// halfway through a frame.
        /// </summary>
        public void OpenGLControl_OpenGLDraw(object sender, OpenGLEventArgs args)
        {
            double fps = this.openGLControl.FrameRate;

            if (!this.isOpenGLInitialized) return;

            lock (this.GridDataLock)
            {
                this.RenderScene();
                // Marks the current data as shown, which lets the next non-forced UpdateGridData
                // through.
                this.bNewDataToShow = false;
            }
        }

        /// <summary>
        /// Handles the Resized event of the openGLControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="SharpGL.SceneGraph.OpenGLEventArgs"/> instance containing the event data.</param>
        private void openGLControl_Resized(object sender, OpenGLEventArgs args)
        {
            // Resize events can arrive before OpenGLInitialized, and ChangeSize needs the GL
            // object.
            if (!this.isOpenGLInitialized) return;

            this.ChangeSize();
        }

        /// <summary>
        /// Change the size of the viewport
        /// </summary>
        private void ChangeSize()
        {
            // Recomputes the scene extent from the control size, rebuilds the cell layout under
            // the lock and flags a redraw. It is reached on resize, from InitGLStuff and through
            // ControlUpdateDelegate.
            if (this.openGL == null) return;

            this.UpdateWindowWidthHeightDepth();

            // No layout is built while there is no config or no grid.
            if (this.currentDatalyzerConfig != null && this.CurrentGridData != null)
            {
                lock (this.GridDataLock)
                {
                    // The layout reads WindowWidth and WindowHeight, so it must come after
                    // UpdateWindowWidthHeightDepth.
                    this.UpdateCellRectangles();
                    this.bNewDataToShow = true;
                }
            }
        }

        /// <summary>
        /// Chooses the scene extent by mode. Locked aspect projects the control's width and height
        /// through the Z rotation: at 0 degrees the extent is ActualWidth x ActualHeight with a
        /// depth of half the height, and at 90 degrees width and height swap. Auto XY aspect keeps
        /// the control width and sizes the height by the grid's rows-to-columns ratio. Otherwise
        /// the control size is used as it is. Outside locked mode the depth is the width times
        /// AspectRatioDepth.
        /// </summary>
        private void UpdateWindowWidthHeightDepth()
        {
            if (this.currentDatalyzerConfig.bLockAspectToWindow)
            {
                // Example at 45 degrees for a 400x300 control: |400 * 0.707 - 300 * 0.707| gives
                // 70.7 for both width and height, and the depth below is 35.4 * 0.707 + 35.4 *
                // 0.707 = 50.
                WindowWidth = Math.Abs(this.ActualWidth * Math.Cos(this.currentDatalyzerConfig.CameraInfo1.ZRotation * Math.PI / 180.0) - this.ActualHeight * Math.Sin(this.currentDatalyzerConfig.CameraInfo1.ZRotation * Math.PI / 180.0));

                WindowHeight = Math.Abs(this.ActualHeight * Math.Cos(this.currentDatalyzerConfig.CameraInfo1.ZRotation * Math.PI / 180.0) - this.ActualWidth * Math.Sin(this.currentDatalyzerConfig.CameraInfo1.ZRotation * Math.PI / 180.0));

                WindowDepth = (WindowHeight / 2) * Math.Abs(Math.Cos(this.currentDatalyzerConfig.CameraInfo1.ZRotation * Math.PI / 180.0)) + (WindowWidth / 2) * Math.Abs(Math.Sin(this.currentDatalyzerConfig.CameraInfo1.ZRotation * Math.PI / 180.0));
            }
            else if (this.currentDatalyzerConfig.bAutoXYAspectRatio)
            {
                this.WindowWidth = this.ActualWidth;

                // Without a grid the control height is used. Otherwise height = width * rows /
                // columns, since dimension 0 counts columns and dimension 1 rows; a 16x12 grid in
                // an 800-wide control gives 800 * 12 / 16 = 600.
                if (this.CurrentGridData == null) WindowHeight = this.ActualHeight;
                else WindowHeight = WindowWidth * (this.CurrentGridData.CellElements.GetUpperBound(1) + 1) / (this.CurrentGridData.CellElements.GetUpperBound(0) + 1);
                // Depth scales with the width alone, so the value axis keeps its proportion to the
                // grid as the control is resized.
                WindowDepth = WindowWidth * this.currentDatalyzerConfig.AspectRatioDepth;
            }
            else
            {
                WindowWidth = this.ActualWidth;
                WindowHeight = this.ActualHeight;
                WindowDepth = WindowWidth * this.currentDatalyzerConfig.AspectRatioDepth;
            }
        }

        /// <summary>
        /// Resets the camera, drag state and extent to defaults, and builds a 16x12 grid of default
        /// cells (value 0, blue, full fill) so the view can draw before any data arrives.
        /// CellToGridDataMap stays null for this grid, so picking returns (-1,-1) until real data
        /// is loaded.
        /// </summary>
        private void InitGridViewVars()
        {
            this.currentDatalyzerConfig.CameraInfo1.XPosition = 0;
            this.currentDatalyzerConfig.CameraInfo1.YPosition = 0;
            // Replaced on every frame, since RenderScene derives ZPosition from ZoomCounts.
            this.currentDatalyzerConfig.CameraInfo1.ZPosition = -400;
            // 45 + 270 = 315 degrees, the starting tilt about X.
            this.currentDatalyzerConfig.CameraInfo1.XRotation = 45 + 270;
            this.currentDatalyzerConfig.CameraInfo1.YRotation = 0;
            this.currentDatalyzerConfig.CameraInfo1.ZRotation = 0;

            XMin = 0;
            XMax = 0;
            YMin = 0;
            YMax = 0;
            XSize = 0;
            YSize = 0;
            ZSize = 0;
            XFocalPosition = 0;
            YFocalPosition = 0;
            ZFocalPosition = (int)WindowDepth / 2;

            bDoingXYRotation = bDoingZRotation = false;
            bDoingReferenceGridZoom = false;
            bDoingXYFocalPosition = bDoingZFocalPosition = false;

            XPos = 0;
            YPos = 0;
            LastXPos = 0;
            LastYPos = 0;
            XDelta = 0;
            YDelta = 0;

            // Fixed starting extent, used until the real control size is known;
            // UpdateCellRectangles below needs non-zero values to give the cells any size.
            WindowWidth = 200;
            WindowHeight = 150;
            WindowDepth = 15;

            this.CurrentGridData = new GridData();
            this.CurrentGridData.CellElements = new CellElement[16, 12];
            int x, y;
            for (x = 0; x <= this.CurrentGridData.CellElements.GetUpperBound(0); ++x)
            {
                for (y = 0; y <= this.CurrentGridData.CellElements.GetUpperBound(1); ++y)
                {
                    this.CurrentGridData.CellElements[x, y] = new CellElement();
                    this.CurrentGridData.CellElements[x, y].CellDataTop = new CellData();
                    this.CurrentGridData.CellElements[x, y].CellDataBottom = new CellData();
                }
            }

            // Asks the next frame to draw the default grid.
            this.bNewDataToShow = true;

            this.UpdateCellRectangles();
        }

        /// <summary>
        /// Divides the extent into equal cells, one per grid element, then records the bounding box
        /// and the centring offsets. Width is always WindowWidth. Height depends on the mode: the
        /// locked window height, width * rows / columns, or width * AspectRatioHeight, truncated to
        /// whole units outside locked mode. ChangeSize and UpdateGridData call it under
        /// GridDataLock, since the render loop reads the array it replaces.
        /// </summary>
        private void UpdateCellRectangles()
        {
            double newWindowWidth, newWindowHeight;

            // Locked aspect takes the extent already rotated by UpdateWindowWidthHeightDepth.
            if (this.currentDatalyzerConfig.bLockAspectToWindow)
            {
                newWindowWidth = WindowWidth;
                newWindowHeight = WindowHeight;
            }
            else if (this.currentDatalyzerConfig.bAutoXYAspectRatio)
            {
                newWindowWidth = WindowWidth;

                int xMax, yMax;
                if (this.CurrentGridData.CellElements != null)
                {
                    // xMax holds the row count and yMax the column count, so the ratio below is
                    // rows to columns: a 16x12 grid at width 200 gives a height of 150.
                    xMax = this.CurrentGridData.CellElements.GetUpperBound(1) + 1;
                    yMax = this.CurrentGridData.CellElements.GetUpperBound(0) + 1;
                }
                else
                {
                    xMax = yMax = 1;
                }
                newWindowHeight = (int)(WindowWidth * ((float)xMax / (float)yMax));
            }
            else
            {
                newWindowWidth = WindowWidth;
                // Truncated to whole scene units, e.g. 200 * 0.75 = 150.
                newWindowHeight = (int)(WindowWidth * this.currentDatalyzerConfig.AspectRatioHeight);
            }

            int x, y;

            x = y = 0;

            // Same shape as the grid, so CellRectangles[x, y] always describes
            // CurrentGridData.CellElements[x, y].
            this.CellRectangles = new RectangleF[this.CurrentGridData.CellElements.GetUpperBound(0) + 1, this.CurrentGridData.CellElements.GetUpperBound(1) + 1];
            for (x = 0; x <= this.CellRectangles.GetUpperBound(0); ++x)
            {
                for (y = 0; y <= this.CellRectangles.GetUpperBound(1); ++y)
                {
                    this.CellRectangles[x, y] = new RectangleF();
                }
            }
            for (x = 0; x <= this.CellRectangles.GetUpperBound(0); ++x)
            {
                for (y = 0; y <= this.CellRectangles.GetUpperBound(1); ++y)
                {
                    // Each edge is computed from its index rather than by adding widths, so
                    // rounding does not build up across the row. With width 200 and 16 columns,
                    // each X is 12.5 * x, each width is 12.5, and the last right edge lands on
                    // 200.
                    this.CellRectangles[x, y].X = (float)(x * newWindowWidth / (this.CellRectangles.GetUpperBound(0) + 1));
                    this.CellRectangles[x, y].Y = (float)(y * newWindowHeight / (this.CellRectangles.GetUpperBound(1) + 1));
                    this.CellRectangles[x, y].Width = (float)((x + 1) * newWindowWidth / (this.CellRectangles.GetUpperBound(0) + 1) - this.CellRectangles[x, y].X);
                    this.CellRectangles[x, y].Height = (float)((y + 1) * newWindowHeight / (this.CellRectangles.GetUpperBound(1) + 1) - this.CellRectangles[x, y].Y);
                }
            }

            // Seeds the bounds with the first cell, so the scan below needs no sentinel values.
            // With this layout XMin and YMin come out as 0, so XSize and YSize equal the layout
            // width and height.
            this.XMin = this.CellRectangles[0, 0].Left;
            this.XMax = this.CellRectangles[0, 0].Right;
            this.YMin = this.CellRectangles[0, 0].Top;
            this.YMax = this.CellRectangles[0, 0].Bottom;

            x = y = 0;
            for (x = 0; x <= this.CellRectangles.GetUpperBound(0); ++x)
            {
                for (y = 0; y <= this.CellRectangles.GetUpperBound(1); ++y)
                {
                    if (this.CellRectangles[x, y].Left < this.XMin) this.XMin = this.CellRectangles[x, y].Left;
                    if (this.CellRectangles[x, y].Right > this.XMax) this.XMax = this.CellRectangles[x, y].Right;
                    if (this.CellRectangles[x, y].Top < this.YMin) this.YMin = this.CellRectangles[x, y].Top;
                    if (this.CellRectangles[x, y].Bottom > this.YMax) this.YMax = this.CellRectangles[x, y].Bottom;
                }
            }

            XSize = XMax - XMin;
            YSize = YMax - YMin;
            // For a 200x150 layout these are 100 and 75.
            XFocalPosition = (int)(XSize / 2);
            YFocalPosition = (int)(YSize / 2);
        }

        /// <summary>
        /// Replaces the side texture. It deletes any existing GL texture and releases the bitmap,
        /// then, if enabled, loads CellSidesTexturePath and uploads it. It returns false only when
        /// the image cannot be opened; no texture is then left and CellSideTexture[0] stays 0. It
        /// uses openGL, so it can only run after OpenGLInitialized.
        /// </summary>
        public bool UpdateCellSideTexture(bool bEnabled)
        {
            this.openGL.Enable(OpenGL.GL_TEXTURE_2D);
            // IsTexture answers 1 only for a name GL knows, so a 0 name, or one never generated,
            // is not deleted.
            if (this.openGL.IsTexture(this.CellSideTexture[0]) == 1)
            {
                this.openGL.DeleteTextures(1, this.CellSideTexture);
                CellSideTexture[0] = 0;
            }
            if (this.CellSideTextureImage != null)
            {
                // The bits are still locked from the previous upload and must be unlocked before
                // the bitmap is disposed.
                this.CellSideTextureImage.UnlockBits(this.CellSideBitmapData);
                this.CellSideBitmapData = null;
            }
            if (this.CellSideTextureImage != null)
            {
                this.CellSideTextureImage.Dispose();
                this.CellSideTextureImage = null;
            }

            if (bEnabled)
            {
                try
                {
                    // A missing or unreadable file ends in the catch below with false. The bitmap
                    // stays open as the texture source until the next call.
                    this.CellSideTextureImage = new System.Drawing.Bitmap(this.currentDatalyzerConfig.CellSidesTexturePath);
                }
                catch (Exception)
                {
                    return false;
                }

                // A fresh name is generated and bound, so the upload and the parameters below
                // apply to it.
                this.openGL.GenTextures(1, CellSideTexture);
                this.openGL.BindTexture(OpenGL.GL_TEXTURE_2D, CellSideTexture[0]);
                // Locked as 24bpp RGB, GDI+ hands over rows in blue-green-red byte order, each
                // padded to a multiple of four bytes. That matches GL_BGR_EXT and GL's default
                // unpack alignment of 4.
                this.CellSideBitmapData = this.CellSideTextureImage.LockBits(new System.Drawing.Rectangle(0, 0, this.CellSideTextureImage.Width, this.CellSideTextureImage.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                // Three components, level 0, no border; the pixel pointer comes from the locked
                // bits.
                this.openGL.TexImage2D(OpenGL.GL_TEXTURE_2D, 0, 3, this.CellSideTextureImage.Width, this.CellSideTextureImage.Height, 0, OpenGL.GL_BGR_EXT, OpenGL.GL_UNSIGNED_BYTE, this.CellSideBitmapData.Scan0);

                // Linear filters with no mipmaps. GL's default minifying filter samples mipmap
                // levels, and with only level 0 uploaded the texture would be incomplete and would
                // not show.
                this.openGL.TexParameter(OpenGL.GL_TEXTURE_2D, OpenGL.GL_TEXTURE_MIN_FILTER, OpenGL.GL_LINEAR);
                this.openGL.TexParameter(OpenGL.GL_TEXTURE_2D, OpenGL.GL_TEXTURE_MAG_FILTER, OpenGL.GL_LINEAR);
            }

            // GL_TEXTURE_2D is left disabled; RenderScene enables it only where bTextures asks for
            // it.
            this.openGL.Disable(OpenGL.GL_TEXTURE_2D);
            return true;
        }

        /// <summary>
        /// Same steps as UpdateCellSideTexture, for the top texture, which RenderScene binds on the
        /// cell faces and on the surface.
        /// </summary>
        public bool UpdateCellTopTexture(bool bEnabled)
        {
            this.openGL.Enable(OpenGL.GL_TEXTURE_2D);
            if (this.openGL.IsTexture(CellTopTexture[0]) == 1)
            {
                this.openGL.DeleteTextures(1, CellTopTexture);
                CellTopTexture[0] = 0;
            }
            if (this.CellTopTextureImage != null)
            {
                this.CellTopTextureImage.UnlockBits(CellTopBitmapData);
                this.CellTopBitmapData = null;
            }
            if (this.CellTopTextureImage != null)
            {
                this.CellTopTextureImage.Dispose();
                this.CellTopTextureImage = null;
            }

            if (bEnabled)
            {
                try
                {
                    this.CellTopTextureImage = new System.Drawing.Bitmap(this.currentDatalyzerConfig.CellTopTexturePath);
                }
                catch (Exception)
                {
                    return false;
                }

                this.openGL.GenTextures(1, CellTopTexture);
                this.openGL.BindTexture(OpenGL.GL_TEXTURE_2D, CellTopTexture[0]);
                this.CellTopBitmapData = this.CellTopTextureImage.LockBits(new System.Drawing.Rectangle(0, 0, this.CellTopTextureImage.Width, this.CellTopTextureImage.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                this.openGL.TexImage2D(OpenGL.GL_TEXTURE_2D, 0, 3, this.CellTopTextureImage.Width, this.CellTopTextureImage.Height, 0, OpenGL.GL_BGR_EXT, OpenGL.GL_UNSIGNED_BYTE, this.CellTopBitmapData.Scan0);

                this.openGL.TexParameter(OpenGL.GL_TEXTURE_2D, OpenGL.GL_TEXTURE_MIN_FILTER, OpenGL.GL_LINEAR);
                this.openGL.TexParameter(OpenGL.GL_TEXTURE_2D, OpenGL.GL_TEXTURE_MAG_FILTER, OpenGL.GL_LINEAR);
            }

            this.openGL.Disable(OpenGL.GL_TEXTURE_2D);
            return true;
        }

        /// <summary>
        /// One-time GL state: size, winding, depth test, and one two-sided light whose material
        /// colour follows glColor. It then loads textures for whichever paths are set.
        /// </summary>
        private void InitGLStuff()
        {
            float[] lightAmbient = new float[] { 0.2f, 0.2f, 0.2f, 1.0f };       //  Set the light's ambient colour to dark grey.
            float[] lightDiffuse = new float[] { 1.0f, 1.0f, 1.0f, 1.0f };       //  Set the light's diffuse colour to white.

            // Sets the scene extent from the real control size before the first frame.
            this.ChangeSize();

            // Front faces are counter-clockwise; RenderScene switches to clockwise only while it
            // draws the surface.
            this.openGL.FrontFace(OpenGL.GL_CCW);
            this.openGL.Enable(OpenGL.GL_DEPTH_TEST);
            this.openGL.Enable(OpenGL.GL_LIGHTING);

            // Two-sided lighting also lights the back faces of the cells and the surface, which
            // come into view when the grid is rotated from below.
            this.openGL.LightModel(OpenGL.GL_LIGHT_MODEL_TWO_SIDE, 1.0f);
            this.openGL.Light(OpenGL.GL_LIGHT0, OpenGL.GL_AMBIENT, lightAmbient);           // Set the ambient light.
            this.openGL.Light(OpenGL.GL_LIGHT0, OpenGL.GL_DIFFUSE, lightDiffuse);           // Set the diffuse light.
            this.openGL.Enable(OpenGL.GL_LIGHT0);
            // With colour material, each glColor call sets the ambient and diffuse material, so
            // the per-cell fill colours still show when lighting is on.
            this.openGL.Enable(OpenGL.GL_COLOR_MATERIAL);
            this.openGL.ColorMaterial(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_AMBIENT_AND_DIFFUSE);

            // A null path means disabled, so no file load is attempted.
            this.UpdateCellSideTexture(this.currentDatalyzerConfig.CellSidesTexturePath != null);

            this.UpdateCellTopTexture(this.currentDatalyzerConfig.CellTopTexturePath != null);
        }

        /// <summary>
        /// Draws one frame in this order: projection and camera, focal markers, reference grid box,
        /// labels and lines, floor rings, cell frames, selection highlights, the interpolated
        /// surface, the cell prisms, the position overlay and then the translucent reference plane.
        /// It is called only from OpenGLDraw, under GridDataLock. The matrix pushed before the
        /// reference grid holds the ReferenceGridOffset shift for all data geometry, so the visible
        /// window limits stay fixed on screen while the data scrolls in depth.
        /// </summary>
        private void RenderScene()
        {
            int x, y;
            double[] normalvector = new double[3];

            x = y = 0;

            if (this.currentDatalyzerConfig.bOrthoProjectionOn)
            {
                // Both projections use ZPosition = -5000 + ZoomCounts * 250, recomputed each
                // frame, so any stored ZPosition is replaced.
                this.currentDatalyzerConfig.CameraInfo1.ZPosition = MIN_Z_POSITION - this.currentDatalyzerConfig.ZoomCounts * MIN_Z_POSITION / MAX_ZOOM_COUNTS;
            }
            else
            {
                this.currentDatalyzerConfig.CameraInfo1.ZPosition = MIN_Z_POSITION - this.currentDatalyzerConfig.ZoomCounts * MIN_Z_POSITION / MAX_ZOOM_COUNTS;
            }

            if (this.currentDatalyzerConfig.CameraInfo1.ZPosition > MAX_Z_POSITION) this.currentDatalyzerConfig.CameraInfo1.ZPosition = MAX_Z_POSITION;
            if (this.currentDatalyzerConfig.CameraInfo1.ZPosition < MIN_Z_POSITION) this.currentDatalyzerConfig.CameraInfo1.ZPosition = MIN_Z_POSITION;

            // Unpacks the ARGB integer: bits 16-23 are red, 8-15 green, 0-7 blue and 24-31 alpha,
            // each scaled to 0..1.
            this.openGL.ClearColor(
                ((currentDatalyzerConfig.BackgroundColorARGB >> 16) & 0xFF) / 255.0f,
                ((currentDatalyzerConfig.BackgroundColorARGB >> 8) & 0xFF) / 255.0f,
                (currentDatalyzerConfig.BackgroundColorARGB & 0xFF) / 255.0f,
                ((currentDatalyzerConfig.BackgroundColorARGB >> 24) & 0xFF) / 255.0f);
            this.openGL.Clear(OpenGL.GL_COLOR_BUFFER_BIT | OpenGL.GL_DEPTH_BUFFER_BIT);


            // The projection is rebuilt every frame from ActualWidth and ActualHeight, so a resize
            // needs no extra GL call here.
            this.openGL.MatrixMode(OpenGL.GL_PROJECTION);
            this.openGL.LoadIdentity();

            // Line and point smoothing follows bLinePointAntiAliasing on every frame.
            if (this.currentDatalyzerConfig.bLinePointAntiAliasing)
            {
                this.openGL.Enable(OpenGL.GL_LINE_SMOOTH);
                this.openGL.Enable(OpenGL.GL_POINT_SMOOTH);
            }
            else
            {
                this.openGL.Disable(OpenGL.GL_LINE_SMOOTH);
                this.openGL.Disable(OpenGL.GL_POINT_SMOOTH);
            }

            int nWidth = (int)this.ActualWidth;
            int nHeight = (int)this.ActualHeight;
            double OpenGLRatio = (double)nWidth / (double)nHeight;

            if (this.currentDatalyzerConfig.bOrthoProjectionOn)
            {
                // Orthographic volume with one scene unit per pixel, centred on the origin, with Z
                // from -500 to 2000.
                this.openGL.Ortho(-(double)nWidth / 2, (double)nWidth / 2, -(double)nHeight / 2, (double)nHeight / 2, -500.0, 2000.0);
            }
            else
            {
                // Both branches pass width/height as the aspect, with a 60 degree vertical field
                // of view; an 800x600 control gives 1.333.
                if (nWidth > nHeight)
                {
                    double dratio = (double)nHeight / (double)nWidth;
                    double FOV = 60.0;
                    this.openGL.Perspective(FOV, 1.0 / dratio, 1.0, 20000.0);
                }
                else
                {
                    double dratio = (double)nWidth / (double)nHeight;
                    double FOV = 60.0;
                    this.openGL.Perspective(FOV, dratio, 1.0, 20000.0);
                }
            }

            // The camera transforms start from identity on each frame.
            this.openGL.MatrixMode(OpenGL.GL_MODELVIEW);
            this.openGL.LoadIdentity();

            float[] lightDir = new float[] { 0.0f, 0.0f, -1.0f, 0.0f };        // Directional Light from straight in front of screen

            // A w of 0 makes the light directional. It is set right after the modelview reset, so
            // it stays fixed relative to the viewer whatever rotations follow.
            this.openGL.Light(OpenGL.GL_LIGHT0, OpenGL.GL_POSITION, lightDir);          // Set the directional light.
            // Lines, boxes and labels are drawn unlit; lighting returns later for the filled
            // geometry when bLightingOn is set.
            this.openGL.Disable(OpenGL.GL_LIGHTING);

            // With the aspect locked, the zoom-derived ZPosition is left out, so the mouse wheel
            // does not move the view.
            if (this.currentDatalyzerConfig.bLockAspectToWindow)
            {
                this.openGL.Translate(-this.currentDatalyzerConfig.CameraInfo1.XPosition, this.currentDatalyzerConfig.CameraInfo1.YPosition, 0);
            }
            else
            {
                this.openGL.Translate(-this.currentDatalyzerConfig.CameraInfo1.XPosition, this.currentDatalyzerConfig.CameraInfo1.YPosition, this.currentDatalyzerConfig.CameraInfo1.ZPosition);
            }

            // Rotations go in X, Y, Z order. Every billboard label below undoes them in Z, Y, X
            // order, so the digits face the viewer.
            this.openGL.Rotate(currentDatalyzerConfig.CameraInfo1.XRotation, 1.0, 0.0, 0.0);
            this.openGL.Rotate(currentDatalyzerConfig.CameraInfo1.YRotation, 0.0, 1.0, 0.0);
            this.openGL.Rotate(currentDatalyzerConfig.CameraInfo1.ZRotation, 0.0, 0.0, 1.0);

            // Focal position markers

            if (this.currentDatalyzerConfig.bShowFocalPositionMarkers)
            {
                // Markers are drawn before the focal translation, so they sit on the rotation
                // pivot.
                this.openGL.PushMatrix();

                this.openGL.Color(1.0f, 1.0f, 1.0f);                    // White

                this.openGL.LineWidth(2.0f);

                // A cross through the pivot along X and Y.
                this.openGL.Begin(OpenGL.GL_LINES);
                this.openGL.Vertex(0, -(YSize - 0.1f));
                this.openGL.Vertex(0, (YSize - 0.1f));
                this.openGL.Vertex(-(XSize - 0.1f), 0);
                this.openGL.Vertex((XSize - 0.1f), 0);
                this.openGL.End();

                // Boxes at +WindowDepth and -WindowDepth, each reaching one full XSize and YSize
                // out from the pivot less 0.1, and joined by the edges drawn next.
                this.openGL.Begin(OpenGL.GL_LINE_LOOP);
                this.openGL.Vertex(-(XSize - 0.1f), -(YSize - 0.1f), WindowDepth);
                this.openGL.Vertex((XSize - 0.1f), -(YSize - 0.1f), WindowDepth);
                this.openGL.Vertex((XSize - 0.1f), (YSize - 0.1f), WindowDepth);
                this.openGL.Vertex(-(XSize - 0.1f), (YSize - 0.1f), WindowDepth);
                this.openGL.End();

                this.openGL.Begin(OpenGL.GL_LINE_LOOP);
                this.openGL.Vertex(-(XSize - 0.1f), -(YSize - 0.1f), -WindowDepth);
                this.openGL.Vertex((XSize - 0.1f), -(YSize - 0.1f), -WindowDepth);
                this.openGL.Vertex((XSize - 0.1f), (YSize - 0.1f), -WindowDepth);
                this.openGL.Vertex(-(XSize - 0.1f), (YSize - 0.1f), -WindowDepth);
                this.openGL.End();

                this.openGL.Begin(OpenGL.GL_LINES);
                this.openGL.Vertex(-(XSize - 0.1f), -(YSize - 0.1f), WindowDepth);
                this.openGL.Vertex(-(XSize - 0.1f), -(YSize - 0.1f), -WindowDepth);
                this.openGL.Vertex(-(XSize - 0.1f), (YSize - 0.1f), WindowDepth);
                this.openGL.Vertex(-(XSize - 0.1f), (YSize - 0.1f), -WindowDepth);
                this.openGL.Vertex((XSize - 0.1f), -(YSize - 0.1f), WindowDepth);
                this.openGL.Vertex((XSize - 0.1f), -(YSize - 0.1f), -WindowDepth);
                this.openGL.Vertex((XSize - 0.1f), (YSize - 0.1f), WindowDepth);
                this.openGL.Vertex((XSize - 0.1f), (YSize - 0.1f), -WindowDepth);
                // A vertical line through the pivot, from +WindowDepth to -WindowDepth.
                this.openGL.Vertex(0, 0, WindowDepth);
                this.openGL.Vertex(0, 0, -WindowDepth);
                this.openGL.End();

                this.openGL.LineWidth(1.0f);

                // The marker transforms are undone here, after the line width has been reset to 1.
                this.openGL.PopMatrix();
            }

            // Moves the pivot within the grid. A FocalPosition1.X of 1 shifts by -XSize/2;
            // together with the -XFocalPosition centring below, that puts the grid's right edge on
            // the pivot, while 0 keeps the centre. Locked aspect ignores the Z part.
            if (this.currentDatalyzerConfig.bLockAspectToWindow)
            {
                this.openGL.Translate(XSize * -this.currentDatalyzerConfig.FocalPosition1.X / 2, YSize * -this.currentDatalyzerConfig.FocalPosition1.Y / 2, 0);
            }
            else
            {
                this.openGL.Translate(XSize * -this.currentDatalyzerConfig.FocalPosition1.X / 2, YSize * -this.currentDatalyzerConfig.FocalPosition1.Y / 2, WindowDepth * this.currentDatalyzerConfig.FocalPosition1.Z);
            }
            this.openGL.Translate(-XFocalPosition, -YFocalPosition, 0);

            // Reference Grid

            this.openGL.PushMatrix();
            // Shifts all data by ReferenceGridOffset data units in depth, converted with
            // WindowDepth / VisibleGridCounts. It is popped just before the position overlay.
            this.openGL.Translate(0, 0, this.currentDatalyzerConfig.ReferenceGridOffset * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));

            // Box around the visible range of the reference grid, with labels for its centre, minimum and maximum
            if (this.currentDatalyzerConfig.bReferenceGridEnabled)
            {
                int IntReferenceGrid1Color = 0x00555555;
                double ReferenceGrid1LineWidth = 1.0f;

                // The box sits one line width outside the cell area, with Y flipped to scene
                // orientation as YSize minus the rectangle Y.
                double BoxLeft = this.CellRectangles[0, 0].Left - ReferenceGrid1LineWidth;
                double BoxRight = this.CellRectangles[this.CellRectangles.GetUpperBound(0), 0].Right + ReferenceGrid1LineWidth;
                double BoxTop = YSize - this.CellRectangles[0, 0].Top + ReferenceGrid1LineWidth;
                double BoxBottom = YSize - this.CellRectangles[0, this.CellRectangles.GetUpperBound(1)].Bottom - ReferenceGrid1LineWidth;
                // BoxMaxDepth is VisibleGridCountsMax data units converted to depth.
                // GridOffsetDepth is the same shift the enclosing matrix applies.
                double BoxMaxDepth = this.currentDatalyzerConfig.VisibleGridCountsMax * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts);
                double GridOffsetDepth = this.currentDatalyzerConfig.ReferenceGridOffset * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts);

                this.openGL.Color((System.Drawing.Color.FromArgb(IntReferenceGrid1Color).R / 255.0f), (System.Drawing.Color.FromArgb(IntReferenceGrid1Color).G / 255.0f), (System.Drawing.Color.FromArgb(IntReferenceGrid1Color).B / 255.0f));
                // Line mode draws these quads as outlines; fill mode is restored for the labels
                // after End.
                this.openGL.PolygonMode(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_LINE);
                this.openGL.Begin(OpenGL.GL_QUADS);

                // Upper and lower limit planes
                this.openGL.Vertex(BoxLeft, BoxTop, BoxMaxDepth);
                this.openGL.Vertex(BoxRight, BoxTop, BoxMaxDepth);
                this.openGL.Vertex(BoxRight, BoxBottom, BoxMaxDepth);
                this.openGL.Vertex(BoxLeft, BoxBottom, BoxMaxDepth);

                this.openGL.Vertex(BoxLeft, BoxTop, -BoxMaxDepth);
                this.openGL.Vertex(BoxRight, BoxTop, -BoxMaxDepth);
                this.openGL.Vertex(BoxRight, BoxBottom, -BoxMaxDepth);
                this.openGL.Vertex(BoxLeft, BoxBottom, -BoxMaxDepth);

                // Front and back walls between the limits
                this.openGL.Vertex(BoxLeft, BoxTop, BoxMaxDepth);
                this.openGL.Vertex(BoxRight, BoxTop, BoxMaxDepth);
                this.openGL.Vertex(BoxRight, BoxTop, -BoxMaxDepth);
                this.openGL.Vertex(BoxLeft, BoxTop, -BoxMaxDepth);

                this.openGL.Vertex(BoxRight, BoxBottom, BoxMaxDepth);
                this.openGL.Vertex(BoxLeft, BoxBottom, BoxMaxDepth);
                this.openGL.Vertex(BoxLeft, BoxBottom, -BoxMaxDepth);
                this.openGL.Vertex(BoxRight, BoxBottom, -BoxMaxDepth);

                // Visible maximum, visible minimum and visible centre planes
                this.openGL.Vertex(BoxLeft, BoxTop, WindowDepth - GridOffsetDepth);
                this.openGL.Vertex(BoxRight, BoxTop, WindowDepth - GridOffsetDepth);
                this.openGL.Vertex(BoxRight, BoxBottom, WindowDepth - GridOffsetDepth);
                this.openGL.Vertex(BoxLeft, BoxBottom, WindowDepth - GridOffsetDepth);

                this.openGL.Vertex(BoxLeft, BoxTop, -WindowDepth - GridOffsetDepth);
                this.openGL.Vertex(BoxRight, BoxTop, -WindowDepth - GridOffsetDepth);
                this.openGL.Vertex(BoxRight, BoxBottom, -WindowDepth - GridOffsetDepth);
                this.openGL.Vertex(BoxLeft, BoxBottom, -WindowDepth - GridOffsetDepth);

                this.openGL.Vertex(BoxLeft, BoxTop, -GridOffsetDepth);
                this.openGL.Vertex(BoxRight, BoxTop, -GridOffsetDepth);
                this.openGL.Vertex(BoxRight, BoxBottom, -GridOffsetDepth);
                this.openGL.Vertex(BoxLeft, BoxBottom, -GridOffsetDepth);

                this.openGL.End();

                IntReferenceGrid1Color = 0x00FFFFFF;
                this.openGL.Color((System.Drawing.Color.FromArgb(IntReferenceGrid1Color).R / 255.0f), (System.Drawing.Color.FromArgb(IntReferenceGrid1Color).G / 255.0f), (System.Drawing.Color.FromArgb(IntReferenceGrid1Color).B / 255.0f));
                this.openGL.PolygonMode(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_FILL);

                // Centre label
                this.openGL.PushMatrix();
                // Each label sits on the right wall at one of those planes and shows the data
                // value found there: centre -Offset, minimum -(Offset + VisibleGridCounts),
                // maximum -(Offset - VisibleGridCounts). With an Offset of 20 and
                // VisibleGridCounts of 100, the labels read -20, -120 and 80.
                this.openGL.Translate(BoxRight, 0.0, -GridOffsetDepth);
                this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.ZRotation, 0.0, 0.0, 1.0);
                this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.YRotation, 0.0, 1.0, 0.0);
                this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.XRotation, 1.0, 0.0, 0.0);
                // Text scale and alignment come from the settings for the current projection.
                if (this.currentDatalyzerConfig.bOrthoProjectionOn)
                {
                    this.openGL.Scale(this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling);
                    GLNumberDraw.DrawNumber(this.openGL, (int)(-this.currentDatalyzerConfig.ReferenceGridOffset), 0.0, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.VisibleGridCenter_TextHorzAlignment, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.VisibleGridCenter_TextVertAlignment);
                }
                else
                {
                    this.openGL.Scale(this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling);
                    GLNumberDraw.DrawNumber(this.openGL, (int)(-this.currentDatalyzerConfig.ReferenceGridOffset), 0.0, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.VisibleGridCenter_TextHorzAlignment, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.VisibleGridCenter_TextVertAlignment);
                }
                this.openGL.PopMatrix();

                // Minimum label
                this.openGL.PushMatrix();
                this.openGL.Translate(BoxRight, 0.0, -WindowDepth - GridOffsetDepth);
                this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.ZRotation, 0.0, 0.0, 1.0);
                this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.YRotation, 0.0, 1.0, 0.0);
                this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.XRotation, 1.0, 0.0, 0.0);
                if (this.currentDatalyzerConfig.bOrthoProjectionOn)
                {
                    this.openGL.Scale(this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling);
                    GLNumberDraw.DrawNumber(this.openGL, -(int)(this.currentDatalyzerConfig.ReferenceGridOffset + this.currentDatalyzerConfig.VisibleGridCounts), 0.0, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.VisibleGridMin_TextHorzAlignment, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.VisibleGridMin_TextVertAlignment);
                }
                else
                {
                    this.openGL.Scale(this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling);
                    GLNumberDraw.DrawNumber(this.openGL, -(int)(this.currentDatalyzerConfig.ReferenceGridOffset + this.currentDatalyzerConfig.VisibleGridCounts), 0.0, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.VisibleGridMin_TextHorzAlignment, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.VisibleGridMin_TextVertAlignment);
                }
                this.openGL.PopMatrix();

                // Maximum label
                this.openGL.PushMatrix();
                this.openGL.Translate(BoxRight, 0.0, WindowDepth - GridOffsetDepth);
                this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.ZRotation, 0.0, 0.0, 1.0);
                this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.YRotation, 0.0, 1.0, 0.0);
                this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.XRotation, 1.0, 0.0, 0.0);
                if (this.currentDatalyzerConfig.bOrthoProjectionOn)
                {
                    this.openGL.Scale(this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling);
                    GLNumberDraw.DrawNumber(this.openGL, -(int)(this.currentDatalyzerConfig.ReferenceGridOffset - this.currentDatalyzerConfig.VisibleGridCounts), 0.0, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.VisibleGridMax_TextHorzAlignment, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.VisibleGridMax_TextVertAlignment);
                }
                else
                {
                    this.openGL.Scale(this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling);
                    GLNumberDraw.DrawNumber(this.openGL, -(int)(this.currentDatalyzerConfig.ReferenceGridOffset - this.currentDatalyzerConfig.VisibleGridCounts), 0.0, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.VisibleGridMax_TextHorzAlignment, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.VisibleGridMax_TextVertAlignment);
                }
                this.openGL.PopMatrix();
            }

            // Drawing a Reference Grid with different spacings using segmentation
            if (this.currentDatalyzerConfig.bReferenceGridEnabled)
            {
                // Grid levels are sent as quads inside one Begin/End and drawn as outlines.
                // Back-face culling hides the wall segments facing away from the viewer.
                this.openGL.CullFace(OpenGL.GL_BACK);
                this.openGL.Enable(OpenGL.GL_CULL_FACE);
                this.openGL.PolygonMode(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_LINE);
                this.openGL.Begin(OpenGL.GL_QUADS);

                // Coarsest level first. Each finer level moves further out, by an offset from 0.1
                // to 0.5, so its lines do not sit on those of another level. Inside
                // DrawReferenceGridLines, a level whose step in scene units does not exceed the
                // projection's segment threshold is skipped.
                this.DrawReferenceGridLines(this.openGL, 10000, 0.1f, this.currentDatalyzerConfig.ReferenceGridColorARGB_10000s);
                this.DrawReferenceGridLines(this.openGL, 1000, 0.2f, this.currentDatalyzerConfig.ReferenceGridColorARGB_1000s);
                this.DrawReferenceGridLines(this.openGL, 100, 0.3f, this.currentDatalyzerConfig.ReferenceGridColorARGB_100s);
                this.DrawReferenceGridLines(this.openGL, 10, 0.4f, this.currentDatalyzerConfig.ReferenceGridColorARGB_10s);
                this.DrawReferenceGridLines(this.openGL, 1, 0.5f, this.currentDatalyzerConfig.ReferenceGridColorARGB_1s);

                this.openGL.End();

                // Culling is used only for the grid lines.
                this.openGL.Disable(OpenGL.GL_CULL_FACE);
            }

            // Rings around nodes
            this.openGL.Color((System.Drawing.Color.FromArgb(this.currentDatalyzerConfig.CellFloorRingColorARGB).R / 255.0f), (System.Drawing.Color.FromArgb(this.currentDatalyzerConfig.CellFloorRingColorARGB).G / 255.0f), (System.Drawing.Color.FromArgb(this.currentDatalyzerConfig.CellFloorRingColorARGB).B / 255.0f));
            // Outlines each cell at data value 0, in CellFloorRingColorARGB, inside the offset
            // frame.
            if (this.currentDatalyzerConfig.bShowLowCellRing)
            {
                x = y = 0;
                for (x = 0; x <= this.CellRectangles.GetUpperBound(0); ++x)
                {
                    for (y = 0; y <= this.CellRectangles.GetUpperBound(1); ++y)
                    {
                        this.openGL.Begin(OpenGL.GL_LINE_LOOP);
                        this.openGL.Vertex(CellRectangles[x, y].Left, YSize - CellRectangles[x, y].Top, 0.0);
                        this.openGL.Vertex(CellRectangles[x, y].Right, YSize - CellRectangles[x, y].Top, 0.0);
                        this.openGL.Vertex(CellRectangles[x, y].Right, YSize - CellRectangles[x, y].Bottom, 0.0);
                        this.openGL.Vertex(CellRectangles[x, y].Left, YSize - CellRectangles[x, y].Bottom, 0.0);
                        this.openGL.End();
                    }
                }
            }

            // Draws each cell's column as outlines at data values +VisibleGridCounts and
            // -VisibleGridCounts (±WindowDepth in the offset frame), joined by vertical posts.
            if (this.currentDatalyzerConfig.bShowCellFrame)
            {
                // Frame around cells

                x = y = 0;

                for (x = 0; x <= this.CellRectangles.GetUpperBound(0); ++x)
                {
                    for (y = 0; y <= this.CellRectangles.GetUpperBound(1); ++y)
                    {
                        this.openGL.Begin(OpenGL.GL_LINE_LOOP);
                        this.openGL.Vertex(CellRectangles[x, y].Left, YSize - CellRectangles[x, y].Top, WindowDepth);
                        this.openGL.Vertex(CellRectangles[x, y].Right, YSize - CellRectangles[x, y].Top, WindowDepth);
                        this.openGL.Vertex(CellRectangles[x, y].Right, YSize - CellRectangles[x, y].Bottom, WindowDepth);
                        this.openGL.Vertex(CellRectangles[x, y].Left, YSize - CellRectangles[x, y].Bottom, WindowDepth);
                        this.openGL.End();
                    }
                }

                // Four vertical posts per cell in one GL_LINES batch, each running from
                // -WindowDepth to +WindowDepth.
                this.openGL.Begin(OpenGL.GL_LINES);
                for (x = 0; x <= this.CellRectangles.GetUpperBound(0); ++x)
                {
                    for (y = 0; y <= this.CellRectangles.GetUpperBound(1); ++y)
                    {
                        this.openGL.Vertex(CellRectangles[x, y].Left, YSize - CellRectangles[x, y].Top, -WindowDepth);
                        this.openGL.Vertex(CellRectangles[x, y].Left, YSize - CellRectangles[x, y].Top, WindowDepth);
                        this.openGL.Vertex(CellRectangles[x, y].Right, YSize - CellRectangles[x, y].Top, -WindowDepth);
                        this.openGL.Vertex(CellRectangles[x, y].Right, YSize - CellRectangles[x, y].Top, WindowDepth);

                        this.openGL.Vertex(CellRectangles[x, y].Right, YSize - CellRectangles[x, y].Bottom, -WindowDepth);
                        this.openGL.Vertex(CellRectangles[x, y].Right, YSize - CellRectangles[x, y].Bottom, WindowDepth);
                        this.openGL.Vertex(CellRectangles[x, y].Left, YSize - CellRectangles[x, y].Bottom, -WindowDepth);
                        this.openGL.Vertex(CellRectangles[x, y].Left, YSize - CellRectangles[x, y].Bottom, WindowDepth);
                    }
                }
                this.openGL.End();

                for (x = 0; x <= this.CellRectangles.GetUpperBound(0); ++x)
                {
                    for (y = 0; y <= this.CellRectangles.GetUpperBound(1); ++y)
                    {
                        this.openGL.Begin(OpenGL.GL_LINE_LOOP);
                        this.openGL.Vertex(CellRectangles[x, y].Left, YSize - CellRectangles[x, y].Top, -WindowDepth);
                        this.openGL.Vertex(CellRectangles[x, y].Right, YSize - CellRectangles[x, y].Top, -WindowDepth);
                        this.openGL.Vertex(CellRectangles[x, y].Right, YSize - CellRectangles[x, y].Bottom, -WindowDepth);
                        this.openGL.Vertex(CellRectangles[x, y].Left, YSize - CellRectangles[x, y].Bottom, -WindowDepth);
                        this.openGL.End();
                    }
                }
            }

            // For each selected grid cell, finds its display cell and outlines the top face, the
            // four corner edges down to the bottom value and the bottom face. It then writes the
            // top value beside it.
            if (this.currentDatalyzerConfig.bHighlightSelecetedCells)
            {
                // Outline the selected cells and label them with their value
                int CursorsColor = 0x0000FF00;
                // Iterates a copy of the list. Entries outside the current map, for instance left
                // over from a larger grid, are skipped.
                foreach (System.Drawing.Point selectedCellPoint in selectedCells.ToList())
                {
                    if (selectedCellPoint.X >= this.GridDataToCellMap.GetLength(0) || selectedCellPoint.Y >= this.GridDataToCellMap.GetLength(1)) continue;
                    System.Drawing.Point Cell = this.GridDataToCellMap[selectedCellPoint.X, selectedCellPoint.Y];
                    if (Cell.X < 0 || Cell.Y < 0) continue;

                    // Saves the line width and polygon state, so the 4-pixel lines do not carry
                    // into later drawing.
                    this.openGL.PushAttrib(AttributeMask.Polygon | AttributeMask.Point | AttributeMask.Line);
                    CursorsColor = currentDatalyzerConfig.SelectedCellsHighlightColorARGB;
                    this.openGL.Color((System.Drawing.Color.FromArgb(CursorsColor).R / 255.0f), (System.Drawing.Color.FromArgb(CursorsColor).G / 255.0f), (System.Drawing.Color.FromArgb(CursorsColor).B / 255.0f));
                    this.openGL.LineWidth(4.0f);
                    double marginXpixels, marginYpixels;
                    if (this.currentDatalyzerConfig.bForceCellTopFillPercentOverride)
                    {
                        // Margin per side from the fill percentage: a 12.5-unit cell at 80% fill
                        // gives 12.5 * 20 / 100 / 2 = 1.25, leaving a 10-unit face centred in the
                        // rectangle. The override settings replace every cell's own percentages.
                        marginXpixels = CellRectangles[Cell.X, Cell.Y].Width * (100.0f - currentDatalyzerConfig.CellTopXFillOverridePercent) / 100.0f / 2.0f;
                        marginYpixels = CellRectangles[Cell.X, Cell.Y].Height * (100.0f - currentDatalyzerConfig.CellTopYFillOverridePercent) / 100.0f / 2.0f;
                    }
                    else
                    {
                        marginXpixels = CellRectangles[Cell.X, Cell.Y].Width * (100.0 - CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.XFillPercent) / 100.0 / 2.0;
                        marginYpixels = CellRectangles[Cell.X, Cell.Y].Height * (100.0 - CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.YFillPercent) / 100.0 / 2.0;
                    }

                    double marginXpixels1, marginYpixels1;
                    if (this.currentDatalyzerConfig.bForceCellBottomFillPercentOverride)
                    {
                        marginXpixels1 = CellRectangles[Cell.X, Cell.Y].Width * (100.0f - currentDatalyzerConfig.CellBottomXFillOverridePercent) / 100.0f / 2.0f;
                        marginYpixels1 = CellRectangles[Cell.X, Cell.Y].Height * (100.0f - currentDatalyzerConfig.CellBottomYFillOverridePercent) / 100.0f / 2.0f;
                    }
                    else
                    {
                        marginXpixels1 = CellRectangles[Cell.X, Cell.Y].Width * (100.0 - CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataBottom.XFillPercent) / 100.0 / 2.0;
                        marginYpixels1 = CellRectangles[Cell.X, Cell.Y].Height * (100.0 - CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataBottom.YFillPercent) / 100.0 / 2.0;
                    }

                    // Top outline at the top value, inset by the top margins.
                    this.openGL.Begin(OpenGL.GL_LINE_LOOP);
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Left + marginXpixels, YSize - CellRectangles[Cell.X, Cell.Y].Bottom + marginYpixels, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Right - marginXpixels, YSize - CellRectangles[Cell.X, Cell.Y].Bottom + marginYpixels, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Right - marginXpixels, YSize - CellRectangles[Cell.X, Cell.Y].Top - marginYpixels, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Left + marginXpixels, YSize - CellRectangles[Cell.X, Cell.Y].Top - marginYpixels, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.End();

                    // Four corner edges, inset by the bottom face's margins, running from the top
                    // value to the bottom value.
                    this.openGL.Begin(OpenGL.GL_LINES);
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Left + marginXpixels1, YSize - CellRectangles[Cell.X, Cell.Y].Bottom + marginYpixels1, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Left + marginXpixels1, YSize - CellRectangles[Cell.X, Cell.Y].Bottom + marginYpixels1, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Left + marginXpixels1, YSize - CellRectangles[Cell.X, Cell.Y].Top - marginYpixels1, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Left + marginXpixels1, YSize - CellRectangles[Cell.X, Cell.Y].Top - marginYpixels1, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Right - marginXpixels1, YSize - CellRectangles[Cell.X, Cell.Y].Top - marginYpixels1, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Right - marginXpixels1, YSize - CellRectangles[Cell.X, Cell.Y].Top - marginYpixels1, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Right - marginXpixels1, YSize - CellRectangles[Cell.X, Cell.Y].Bottom + marginYpixels1, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Right - marginXpixels1, YSize - CellRectangles[Cell.X, Cell.Y].Bottom + marginYpixels1, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.End();

                    // Bottom outline at the bottom value.
                    this.openGL.Begin(OpenGL.GL_LINE_LOOP);
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Left + marginXpixels1, YSize - CellRectangles[Cell.X, Cell.Y].Bottom + marginYpixels1, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Left + marginXpixels1, YSize - CellRectangles[Cell.X, Cell.Y].Top - marginYpixels1, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Right - marginXpixels1, YSize - CellRectangles[Cell.X, Cell.Y].Top - marginYpixels1, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[Cell.X, Cell.Y].Right - marginXpixels1, YSize - CellRectangles[Cell.X, Cell.Y].Bottom + marginYpixels1, CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.End();

                    // Restores the line width and polygon mode before the label.
                    this.openGL.PopAttrib();

                    this.openGL.PushMatrix();
                    int IntReferenceGrid1Color = 0x00FFFFFF;
                    // The label sits 15 units beyond the top face, on the negative side when the
                    // value is negative, so it stays clear of the face.
                    int offset = 15;
                    if (CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.CellValue < 0)
                    {
                        offset = -offset;
                    }
                    this.openGL.PolygonMode(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_FILL);

                    this.openGL.Color((System.Drawing.Color.FromArgb(IntReferenceGrid1Color).R / 255.0f), (System.Drawing.Color.FromArgb(IntReferenceGrid1Color).G / 255.0f), (System.Drawing.Color.FromArgb(IntReferenceGrid1Color).B / 255.0f));

                    // The Y lookup uses the row mirrored top to bottom. For equal row heights, its
                    // centre equals YSize minus the centre of row Cell.Y, the same flipped
                    // position the faces use.
                    this.openGL.Translate((double)(CellRectangles[Cell.X, Cell.Y].Left + CellRectangles[Cell.X, Cell.Y].Width / 2), (double)(CellRectangles[Cell.X, CellRectangles.GetUpperBound(1) - Cell.Y].Top + CellRectangles[Cell.X, CellRectangles.GetUpperBound(1) - Cell.Y].Height / 2), (double)(CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts)) + offset);

                    this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.ZRotation, 0.0, 0.0, 1.0);
                    this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.YRotation, 0.0, 1.0, 0.0);
                    this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.XRotation, 1.0, 0.0, 0.0);
                    if (currentDatalyzerConfig.bOrthoProjectionOn)
                    {
                        this.openGL.Scale(currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling, currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling, currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling);
                        // The value is truncated to an integer for display.
                        GLNumberDraw.DrawNumber(this.openGL, (int)CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.CellValue, 0.0, GLNumberDraw_HorzAlignment.Center, GLNumberDraw_VertAlignment.Center);
                    }
                    else
                    {
                        this.openGL.Scale(currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling, currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling, currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling);
                        GLNumberDraw.DrawNumber(this.openGL, (int)CurrentGridData.CellElements[Cell.X, Cell.Y].CellDataTop.CellValue, 0.0, GLNumberDraw_HorzAlignment.Center, GLNumberDraw_VertAlignment.Center);
                    }
                    this.openGL.PopMatrix();
                }
            }

            this.openGL.PolygonMode(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_FILL);

            // Blending by source alpha lets fill colours and transparency overrides with alpha
            // below 255 show through. It is switched on only together with lighting.
            if (this.currentDatalyzerConfig.bLightingOn)
            {
                this.openGL.Enable(OpenGL.GL_LIGHTING);

                this.openGL.Enable(OpenGL.GL_BLEND);
                this.openGL.BlendFunc(OpenGL.GL_SRC_ALPHA, OpenGL.GL_ONE_MINUS_SRC_ALPHA);
            }

            // Draws a smooth surface through the cell centres, one quad per 2x2 block of
            // neighbouring cells. A grid of n by m cells gives (n-1) by (m-1) quads, and a grid
            // only one cell thick in either direction gives none.
            if (this.currentDatalyzerConfig.bDrawSurface)
            {
                this.openGL.FrontFace(OpenGL.GL_CW);                                        //  Clock-wise polygons are out.
                this.openGL.PolygonMode(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_FILL);

                this.openGL.Enable(OpenGL.GL_COLOR_MATERIAL);

                float XOffset, YOffset;
                // Half a cell in each direction moves each vertex from a rectangle's corner to its
                // centre. Y is negative because scene Y is flipped.
                XOffset = (float)this.WindowWidth / this.CellRectangles.GetLength(0) / 2;
                YOffset = -(float)this.WindowHeight / this.CellRectangles.GetLength(1) / 2;

                SharpGL.SceneGraph.Primitives.Polygon[,] CustomPolygon;

                CustomPolygon = new SharpGL.SceneGraph.Primitives.Polygon[this.CellRectangles.GetLength(0) - 1, this.CellRectangles.GetLength(1) - 1];

                // Full width and height of the layout, used to spread the texture once across the
                // whole grid.
                double dsignal_range = this.CellRectangles[this.CellRectangles.GetUpperBound(0), 0].Right - this.CellRectangles[0, 0].Left;
                double dsample_range = this.CellRectangles[0, this.CellRectangles.GetUpperBound(1)].Bottom - this.CellRectangles[0, 0].Top;

                if (this.currentDatalyzerConfig.bTextures)
                {
                    this.openGL.Enable(OpenGL.GL_TEXTURE_2D);
                    this.openGL.BindTexture(OpenGL.GL_TEXTURE_2D, CellTopTexture[0]);
                }

                // The loops stop one short in each direction, because each quad also uses the next
                // column and row.
                for (x = 0; x <= this.CellRectangles.GetUpperBound(0) - 1; ++x)
                {
                    for (y = 0; y <= this.CellRectangles.GetUpperBound(1) - 1; ++y)
                    {
                        CustomPolygon[x, y] = new SharpGL.SceneGraph.Primitives.Polygon();

                        Vertex[] v = new Vertex[4];

                        // The vertices are the centres of cells (x,y+1), (x,y), (x+1,y) and
                        // (x+1,y+1), each at that cell's top value. The quad takes its colour from
                        // cell (x,y).
                        v[0] = new Vertex(CellRectangles[x, y + 1].Left + XOffset, (float)(YSize - CellRectangles[x, y + 1].Top + YOffset), (float)(CurrentGridData.CellElements[x, y + 1].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts)));
                        v[1] = new Vertex(CellRectangles[x, y].Left + XOffset, (float)(YSize - CellRectangles[x, y].Top) + YOffset, (float)(CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts)));
                        v[2] = new Vertex(CellRectangles[x + 1, y].Left + XOffset, (float)(YSize - CellRectangles[x + 1, y].Top + YOffset), (float)(CurrentGridData.CellElements[x + 1, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts)));
                        v[3] = new Vertex(CellRectangles[x + 1, y + 1].Left + XOffset, (float)(YSize - CellRectangles[x + 1, y + 1].Top + YOffset), (float)(CurrentGridData.CellElements[x + 1, y + 1].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts)));

                        CustomPolygon[x, y].AddFaceFromVertexData(v);

                        int index = 0;
                        this.openGL.Color(CurrentGridData.CellElements[x, y].CellDataTop.FillColor.R / 255.0, CurrentGridData.CellElements[x, y].CellDataTop.FillColor.G / 255.0, CurrentGridData.CellElements[x, y].CellDataTop.FillColor.B / 255.0, CurrentGridData.CellElements[x, y].CellDataTop.FillColor.A / 255.0);

                        foreach (var _face in CustomPolygon[x, y].Faces)
                        {
                            foreach (var _index in _face.Indices)
                            {
                                // U maps scene X across the layout width to 0..1. V is flipped
                                // back from scene Y, so it follows the rectangle Y just as the
                                // cell faces' texture coordinates do. Each face index gets the
                                // next UV in turn.
                                CustomPolygon[x, y].UVs.Add(new UV((float)((CustomPolygon[x, y].Vertices[_index.Vertex].X - this.CellRectangles[0, 0].Left) / dsignal_range),
                                    (float)((dsample_range - (CustomPolygon[x, y].Vertices[_index.Vertex].Y - this.CellRectangles[0, 0].Top)) / dsample_range)));

                                _index.UV = index++;
                            }
                        }

                        // Each polygon is built, frozen, drawn and unfrozen within the same frame.
                        // Nothing is kept between frames, and the heights always come from the
                        // current grid.
                        CustomPolygon[x, y].Freeze(openGL);
                        CustomPolygon[x, y].PushObjectSpace(openGL);
                        CustomPolygon[x, y].Render(openGL, SharpGL.SceneGraph.Core.RenderMode.Render);
                        CustomPolygon[x, y].PopObjectSpace(openGL);
                        CustomPolygon[x, y].Unfreeze(openGL);
                    }
                }


                this.openGL.Disable(OpenGL.GL_TEXTURE_2D);
                this.openGL.FrontFace(OpenGL.GL_CCW);                                     //  Counter-clock-wise polygons are out.
            }

            // Draws every cell as a prism from its bottom value to its top value. The top and
            // bottom faces are inset by their own fill margins, and four sides join the top face's
            // edges to the bottom face's, so different top and bottom fills give tapered sides.
            if (this.currentDatalyzerConfig.bDrawCells)
            {
                this.openGL.PushMatrix();
                this.openGL.PushAttrib(AttributeMask.Polygon | AttributeMask.Point | AttributeMask.Line);

                this.openGL.PolygonMode(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_FILL);
                this.openGL.FrontFace(OpenGL.GL_CCW);

                x = y = 0;
                double marginXpixels, marginYpixels, marginXpixels1, marginYpixels1;

                for (x = 0; x <= this.CellRectangles.GetUpperBound(0); ++x)
                {
                    for (y = 0; y <= this.CellRectangles.GetUpperBound(1); ++y)
                    {
                        if (this.currentDatalyzerConfig.bForceCellTopFillPercentOverride)
                        {
                            marginXpixels = CellRectangles[x, y].Width * (100.0f - currentDatalyzerConfig.CellTopXFillOverridePercent) / 100.0f / 2.0f;
                            marginYpixels = CellRectangles[x, y].Height * (100.0f - currentDatalyzerConfig.CellTopYFillOverridePercent) / 100.0f / 2.0f;
                        }
                        else
                        {
                            marginXpixels = CellRectangles[x, y].Width * (100.0 - CurrentGridData.CellElements[x, y].CellDataTop.XFillPercent) / 100.0 / 2.0;
                            marginYpixels = CellRectangles[x, y].Height * (100.0 - CurrentGridData.CellElements[x, y].CellDataTop.YFillPercent) / 100.0 / 2.0;
                        }

                        if (this.currentDatalyzerConfig.bForceCellBottomFillPercentOverride)
                        {
                            marginXpixels1 = CellRectangles[x, y].Width * (100.0f - currentDatalyzerConfig.CellBottomXFillOverridePercent) / 100.0f / 2.0f;
                            marginYpixels1 = CellRectangles[x, y].Height * (100.0f - currentDatalyzerConfig.CellBottomYFillOverridePercent) / 100.0f / 2.0f;
                        }
                        else
                        {
                            marginXpixels1 = CellRectangles[x, y].Width * (100.0 - CurrentGridData.CellElements[x, y].CellDataBottom.XFillPercent) / 100.0 / 2.0;
                            marginYpixels1 = CellRectangles[x, y].Height * (100.0 - CurrentGridData.CellElements[x, y].CellDataBottom.YFillPercent) / 100.0 / 2.0;
                        }

                        // Top
                        this.openGL.PolygonMode(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_FILL);

                        // Side texture coordinates. U is swapped when the top value is below the
                        // bottom value.
                        float[,] texturecoords = new float[,] { { 1.0f, 0.0f }, { 0.0f, 0.0f }, { 0.0f, 1.0f }, { 1.0f, 1.0f }, }; // TopFaceTextureCoords
                        if (CurrentGridData.CellElements[x, y].CellDataTop.CellValue < CurrentGridData.CellElements[x, y].CellDataBottom.CellValue)
                        {
                            texturecoords = new float[,] { { 0.0f, 0.0f }, { 1.0f, 0.0f }, { 1.0f, 1.0f }, { 0.0f, 1.0f }, }; // TopFaceTextureCoords
                        }

                        // Top colour: the override colour and alpha from the config when forced,
                        // otherwise the cell's own FillColor, with each channel scaled to 0..1.
                        this.openGL.Color(((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).R / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.R / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).G / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.G / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).B / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.B / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopTransparencyOverride) ? (currentDatalyzerConfig.CellTopTransparencyOverrideByte / 255.0) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.A / 255.0)));

                        normalvector[0] = 0;
                        normalvector[1] = 0;
                        normalvector[2] = -1;
                        // These normals are already unit length, so ReduceToUnit leaves them
                        // unchanged.
                        this.ReduceToUnit(ref normalvector);

                        // Texturing is enabled for each face and disabled after it, so the
                        // untextured draws in between are unaffected.
                        if (this.currentDatalyzerConfig.bTextures)
                        {
                            this.openGL.Enable(OpenGL.GL_TEXTURE_2D);
                            this.openGL.BindTexture(OpenGL.GL_TEXTURE_2D, CellTopTexture[0]);
                        }

                        double dsignal_range = this.CellRectangles[this.CellRectangles.GetUpperBound(0), 0].Right - this.CellRectangles[0, 0].Left;
                        double dsample_range = this.CellRectangles[0, this.CellRectangles.GetUpperBound(1)].Bottom - this.CellRectangles[0, 0].Top;

                        // Texture coordinates for the face's inset corners, as fractions of the
                        // whole layout, so one texture stretches across all cells. On a 200-wide
                        // layout, a face running from 26.25 to 36.25 gets U from 0.13125 to
                        // 0.18125.
                        double tx1 = (CellRectangles[x, y].Left + marginXpixels - this.CellRectangles[0, 0].Left) / dsignal_range;
                        double tx2 = (CellRectangles[x, y].Right - marginXpixels - this.CellRectangles[0, 0].Left) / dsignal_range;
                        double ty1 = (CellRectangles[x, y].Top + marginYpixels - this.CellRectangles[0, 0].Top) / dsample_range;
                        double ty2 = (CellRectangles[x, y].Bottom - marginYpixels - this.CellRectangles[0, 0].Top) / dsample_range;
                        this.openGL.Begin(OpenGL.GL_QUADS);

                        // One normal for the whole face: the top face's points toward -Z and the
                        // bottom face's toward +Z.
                        this.openGL.Normal(normalvector);
                        this.openGL.TexCoord(tx1, ty2);
                        // Z is the top value scaled by WindowDepth / VisibleGridCounts. Y is
                        // flipped as YSize minus the rectangle edge, so the rectangle's Bottom
                        // becomes the lower scene Y.
                        this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels, YSize - CellRectangles[x, y].Bottom + marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(tx2, ty2);
                        this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels, YSize - CellRectangles[x, y].Bottom + marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(tx2, ty1);
                        this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels, YSize - CellRectangles[x, y].Top - marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(tx1, ty1);
                        this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels, YSize - CellRectangles[x, y].Top - marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));

                        this.openGL.End();

                        this.openGL.Disable(OpenGL.GL_TEXTURE_2D);

                        //Bottom
                        this.openGL.Color(((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).R / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.R / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).G / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.G / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).B / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.B / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomTransparencyOverride) ? (currentDatalyzerConfig.CellBottomTransparencyOverrideByte / 255.0) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.A / 255.0)));

                        normalvector[0] = 0;
                        normalvector[1] = 0;
                        normalvector[2] = 1;
                        this.ReduceToUnit(ref normalvector);

                        if (this.currentDatalyzerConfig.bTextures)
                        {
                            this.openGL.Enable(OpenGL.GL_TEXTURE_2D);
                            this.openGL.BindTexture(OpenGL.GL_TEXTURE_2D, CellTopTexture[0]);
                        }

                        dsignal_range = this.CellRectangles[this.CellRectangles.GetUpperBound(0), 0].Right - this.CellRectangles[0, 0].Left;
                        dsample_range = this.CellRectangles[0, this.CellRectangles.GetUpperBound(1)].Bottom - this.CellRectangles[0, 0].Top;

                        tx1 = (CellRectangles[x, y].Left + marginXpixels1 - this.CellRectangles[0, 0].Left) / dsignal_range;
                        tx2 = (CellRectangles[x, y].Right - marginXpixels1 - this.CellRectangles[0, 0].Left) / dsignal_range;
                        ty1 = (CellRectangles[x, y].Top + marginYpixels1 - this.CellRectangles[0, 0].Top) / dsample_range;
                        ty2 = (CellRectangles[x, y].Bottom - marginYpixels1 - this.CellRectangles[0, 0].Top) / dsample_range;
                        // The bottom face's corners come in the opposite order to the top face's,
                        // so the two faces wind opposite ways.
                        this.openGL.Begin(OpenGL.GL_QUADS);
                        this.openGL.Normal(normalvector);
                        this.openGL.TexCoord(tx1, ty2);
                        this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels1, YSize - CellRectangles[x, y].Bottom + marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(tx1, ty1);
                        this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels1, YSize - CellRectangles[x, y].Top - marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(tx2, ty1);
                        this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels1, YSize - CellRectangles[x, y].Top - marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(tx2, ty2);
                        this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels1, YSize - CellRectangles[x, y].Bottom + marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.End();

                        this.openGL.Disable(OpenGL.GL_TEXTURE_2D);

                        this.openGL.PolygonMode(OpenGL.GL_FRONT, OpenGL.GL_FILL);

                        // Side along the top edge of the cell rectangle

                        normalvector[0] = 0;
                        // The sign of the side normal depends on which value is higher; equal
                        // values take the else branch.
                        if (CurrentGridData.CellElements[x, y].CellDataTop.CellValue > CurrentGridData.CellElements[x, y].CellDataBottom.CellValue) normalvector[1] = -1;
                        else normalvector[1] = 1;
                        normalvector[2] = 0;
                        this.ReduceToUnit(ref normalvector);

                        if (this.currentDatalyzerConfig.bTextures)
                        {
                            this.openGL.Enable(OpenGL.GL_TEXTURE_2D);
                            this.openGL.BindTexture(OpenGL.GL_TEXTURE_2D, CellSideTexture[0]);
                        }

                        this.openGL.Begin(OpenGL.GL_QUADS);

                        this.openGL.Normal(normalvector);
                        // Each side gets the top colour on its two upper vertices and the bottom
                        // colour on its two lower ones, so GL's default smooth shading blends
                        // between them along the side.
                        this.openGL.Color(((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).R / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.R / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).G / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.G / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).B / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.B / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopTransparencyOverride) ? (currentDatalyzerConfig.CellTopTransparencyOverrideByte / 255.0) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.A / 255.0)));
                        this.openGL.TexCoord(texturecoords[0, 0], texturecoords[0, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels, YSize - CellRectangles[x, y].Top - marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(texturecoords[1, 0], texturecoords[1, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels, YSize - CellRectangles[x, y].Top - marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.Color(((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).R / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.R / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).G / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.G / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).B / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.B / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomTransparencyOverride) ? (currentDatalyzerConfig.CellBottomTransparencyOverrideByte / 255.0) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.A / 255.0)));
                        this.openGL.TexCoord(texturecoords[2, 0], texturecoords[2, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels1, YSize - CellRectangles[x, y].Top - marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(texturecoords[3, 0], texturecoords[3, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels1, YSize - CellRectangles[x, y].Top - marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));

                        this.openGL.End();

                        this.openGL.Disable(OpenGL.GL_TEXTURE_2D);

                        // Side along the bottom edge of the cell rectangle

                        normalvector[0] = 0;
                        if (CurrentGridData.CellElements[x, y].CellDataTop.CellValue > CurrentGridData.CellElements[x, y].CellDataBottom.CellValue) normalvector[1] = 1;
                        else normalvector[1] = -1;
                        normalvector[2] = 0;
                        this.ReduceToUnit(ref normalvector);

                        if (this.currentDatalyzerConfig.bTextures)
                        {
                            this.openGL.Enable(OpenGL.GL_TEXTURE_2D);
                            this.openGL.BindTexture(OpenGL.GL_TEXTURE_2D, CellSideTexture[0]);
                        }

                        this.openGL.Begin(OpenGL.GL_QUADS);

                        this.openGL.Normal(normalvector);
                        this.openGL.Color(((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).R / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.R / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).G / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.G / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).B / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.B / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopTransparencyOverride) ? (currentDatalyzerConfig.CellTopTransparencyOverrideByte / 255.0) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.A / 255.0)));
                        this.openGL.TexCoord(texturecoords[0, 0], texturecoords[0, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels, YSize - CellRectangles[x, y].Bottom + marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(texturecoords[1, 0], texturecoords[1, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels, YSize - CellRectangles[x, y].Bottom + marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.Color(((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).R / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.R / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).G / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.G / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).B / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.B / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomTransparencyOverride) ? (currentDatalyzerConfig.CellBottomTransparencyOverrideByte / 255.0) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.A / 255.0)));
                        this.openGL.TexCoord(texturecoords[2, 0], texturecoords[2, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels1, YSize - CellRectangles[x, y].Bottom + marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(texturecoords[3, 0], texturecoords[3, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels1, YSize - CellRectangles[x, y].Bottom + marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));

                        this.openGL.End();

                        this.openGL.Disable(OpenGL.GL_TEXTURE_2D);

                        // Side along the left edge of the cell rectangle

                        if (CurrentGridData.CellElements[x, y].CellDataTop.CellValue > CurrentGridData.CellElements[x, y].CellDataBottom.CellValue) normalvector[0] = 1;
                        else normalvector[0] = -1;
                        normalvector[1] = 0;
                        normalvector[2] = 0;
                        this.ReduceToUnit(ref normalvector);

                        if (this.currentDatalyzerConfig.bTextures)
                        {
                            this.openGL.Enable(OpenGL.GL_TEXTURE_2D);
                            this.openGL.BindTexture(OpenGL.GL_TEXTURE_2D, CellSideTexture[0]);
                        }

                        this.openGL.Begin(OpenGL.GL_QUADS);

                        this.openGL.Normal(normalvector);
                        this.openGL.Color(((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).R / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.R / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).G / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.G / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).B / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.B / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopTransparencyOverride) ? (currentDatalyzerConfig.CellTopTransparencyOverrideByte / 255.0) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.A / 255.0)));
                        this.openGL.TexCoord(texturecoords[0, 0], texturecoords[0, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels, YSize - CellRectangles[x, y].Bottom + marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(texturecoords[1, 0], texturecoords[1, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels, YSize - CellRectangles[x, y].Top - marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.Color(((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).R / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.R / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).G / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.G / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).B / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.B / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomTransparencyOverride) ? (currentDatalyzerConfig.CellBottomTransparencyOverrideByte / 255.0) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.A / 255.0)));
                        this.openGL.TexCoord(texturecoords[2, 0], texturecoords[2, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels1, YSize - CellRectangles[x, y].Top - marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(texturecoords[3, 0], texturecoords[3, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels1, YSize - CellRectangles[x, y].Bottom + marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));

                        this.openGL.End();

                        this.openGL.Disable(OpenGL.GL_TEXTURE_2D);

                        // Side along the right edge of the cell rectangle

                        if (CurrentGridData.CellElements[x, y].CellDataTop.CellValue > CurrentGridData.CellElements[x, y].CellDataBottom.CellValue) normalvector[0] = -1;
                        else normalvector[0] = 1;
                        normalvector[1] = 0;
                        normalvector[2] = 0;
                        this.ReduceToUnit(ref normalvector);

                        if (this.currentDatalyzerConfig.bTextures)
                        {
                            this.openGL.Enable(OpenGL.GL_TEXTURE_2D);
                            this.openGL.BindTexture(OpenGL.GL_TEXTURE_2D, CellSideTexture[0]);
                        }

                        this.openGL.Begin(OpenGL.GL_QUADS);

                        this.openGL.Normal(normalvector);
                        this.openGL.Color(((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).R / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.R / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).G / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.G / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellTopColorOverrideARGB).B / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.B / 255.0)),
                            ((currentDatalyzerConfig.bForceCellTopTransparencyOverride) ? (currentDatalyzerConfig.CellTopTransparencyOverrideByte / 255.0) : (CurrentGridData.CellElements[x, y].CellDataTop.FillColor.A / 255.0)));
                        this.openGL.TexCoord(texturecoords[0, 0], texturecoords[0, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels, YSize - CellRectangles[x, y].Top - marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(texturecoords[1, 0], texturecoords[1, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels, YSize - CellRectangles[x, y].Bottom + marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.Color(((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).R / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.R / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).G / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.G / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomColorOverride) ? (System.Drawing.Color.FromArgb(currentDatalyzerConfig.CellBottomColorOverrideARGB).B / 255.0f) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.B / 255.0)),
                            ((currentDatalyzerConfig.bForceCellBottomTransparencyOverride) ? (currentDatalyzerConfig.CellBottomTransparencyOverrideByte / 255.0) : (CurrentGridData.CellElements[x, y].CellDataBottom.FillColor.A / 255.0)));
                        this.openGL.TexCoord(texturecoords[2, 0], texturecoords[2, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels1, YSize - CellRectangles[x, y].Bottom + marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));
                        this.openGL.TexCoord(texturecoords[3, 0], texturecoords[3, 1]);
                        this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels1, YSize - CellRectangles[x, y].Top - marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / currentDatalyzerConfig.VisibleGridCounts));

                        this.openGL.End();

                        this.openGL.Disable(OpenGL.GL_TEXTURE_2D);
                    }
                }

                // Restores the polygon, point and line state and the matrix saved at the start of
                // the cell pass.
                this.openGL.PopAttrib();
                this.openGL.PopMatrix();
            }

            // Ends the ReferenceGridOffset shift pushed before the reference grid; the overlay and
            // reference plane are drawn in the unshifted frame.
            this.openGL.PopMatrix();

            //This call enables the position overlay to display the currently triggered locations.
            this.PositionDisplayOverlay1.Render((CellRectangles[CellRectangles.GetUpperBound(0), 0].Right - CellRectangles[0, 0].Left),
                (CellRectangles[0, CellRectangles.GetUpperBound(1)].Bottom - CellRectangles[0, 0].Top), WindowDepth);

            // Blend and lighting are turned off before the plane, which switches blending back on
            // only for its own translucent quad.
            this.openGL.Disable(OpenGL.GL_BLEND);
            this.openGL.Disable(OpenGL.GL_LIGHTING);

            // The plane shows only while both the reference grid and its plane are enabled, and it
            // follows the mouse Y.
            if (this.currentDatalyzerConfig.bReferenceGridEnabled && this.currentDatalyzerConfig.bReferenceGridReferencePlaneEnabled)
            {
                DrawReferenceGridPlane(this.openGL);
            }

            this.openGL.Flush();
        }

        /// <summary>
        /// Finds the grid data cell under a control pixel. It draws every cell prism in a colour
        /// that encodes its display index, then reads back that single pixel. It repeats
        /// RenderScene's camera and offset transforms so the prisms land where the user sees them,
        /// with lighting off so the colours are not shaded. The frame it draws is replaced by the
        /// next OpenGLDraw. It returns grid data coordinates from CellToGridDataMap, or (-1,-1) for
        /// the background, a negative position or a grid without a map. MouseDown calls it while
        /// holding GridDataLock.
        /// </summary>
        private System.Drawing.Point GetCellFromPosition(System.Drawing.Point position)
        {
            int x, y;
            double[] normalvector = new double[3];

            x = y = 0;

            // Same ZPosition, projection and camera steps as RenderScene. They must be kept in
            // step with it, or picks will miss the cells the user sees.
            if (this.currentDatalyzerConfig.bOrthoProjectionOn)
            {
                this.currentDatalyzerConfig.CameraInfo1.ZPosition = MIN_Z_POSITION - this.currentDatalyzerConfig.ZoomCounts * MIN_Z_POSITION / MAX_ZOOM_COUNTS;
            }
            else
            {
                this.currentDatalyzerConfig.CameraInfo1.ZPosition = MIN_Z_POSITION - this.currentDatalyzerConfig.ZoomCounts * MIN_Z_POSITION / MAX_ZOOM_COUNTS;
            }
            
            if (this.currentDatalyzerConfig.CameraInfo1.ZPosition > MAX_Z_POSITION) this.currentDatalyzerConfig.CameraInfo1.ZPosition = MAX_Z_POSITION;
            if (this.currentDatalyzerConfig.CameraInfo1.ZPosition < MIN_Z_POSITION) this.currentDatalyzerConfig.CameraInfo1.ZPosition = MIN_Z_POSITION;

            // A white background reads back as 255 in every channel, which decodes to 4095 for
            // both indices and is turned into -1 below.
            this.openGL.ClearColor(1.0f, 1.0f, 1.0f, 1.0f);
            this.openGL.Clear(OpenGL.GL_COLOR_BUFFER_BIT | OpenGL.GL_DEPTH_BUFFER_BIT);

            this.openGL.MatrixMode(OpenGL.GL_PROJECTION);
            this.openGL.LoadIdentity();

            if (this.currentDatalyzerConfig.bLinePointAntiAliasing)
            {
                this.openGL.Enable(OpenGL.GL_LINE_SMOOTH);
                this.openGL.Enable(OpenGL.GL_POINT_SMOOTH);
            }
            else
            {
                this.openGL.Disable(OpenGL.GL_LINE_SMOOTH);
                this.openGL.Disable(OpenGL.GL_POINT_SMOOTH);
            }

            int nWidth = (int)this.ActualWidth;
            int nHeight = (int)this.ActualHeight;
            double OpenGLRatio = (double)nWidth / (double)nHeight;

            if (this.currentDatalyzerConfig.bOrthoProjectionOn)
            {
                this.openGL.Ortho(-(double)nWidth/2, (double)nWidth/2, -(double)nHeight/2, (double)nHeight/2, -500.0, 2000.0);
            }
            else
            {
                if (nWidth > nHeight)
                {
                    double dratio = (double)nHeight / (double)nWidth;
                    double FOV = 60.0;
                    this.openGL.Perspective(FOV, 1.0 / dratio, 1.0, 20000.0);
                }
                else
                {
                    double dratio = (double)nWidth / (double)nHeight;
                    double FOV = 60.0;
                    this.openGL.Perspective(FOV, dratio, 1.0, 20000.0);
                }
            }

            this.openGL.MatrixMode(OpenGL.GL_MODELVIEW);
            this.openGL.LoadIdentity();
            
            this.openGL.Disable(OpenGL.GL_LIGHTING);
            
            if (this.currentDatalyzerConfig.bLockAspectToWindow)
            {
                this.openGL.Translate(-this.currentDatalyzerConfig.CameraInfo1.XPosition,this.currentDatalyzerConfig.CameraInfo1.YPosition, 0);
            }
            else
            {
                this.openGL.Translate(-this.currentDatalyzerConfig.CameraInfo1.XPosition, this.currentDatalyzerConfig.CameraInfo1.YPosition, this.currentDatalyzerConfig.CameraInfo1.ZPosition);
            }
            
            this.openGL.Rotate(this.currentDatalyzerConfig.CameraInfo1.XRotation, 1.0, 0.0, 0.0);
            this.openGL.Rotate(this.currentDatalyzerConfig.CameraInfo1.YRotation, 0.0, 1.0, 0.0);
            this.openGL.Rotate(this.currentDatalyzerConfig.CameraInfo1.ZRotation, 0.0, 0.0, 1.0);
            
            if (this.currentDatalyzerConfig.bLockAspectToWindow)
            {
                this.openGL.Translate(XSize * -this.currentDatalyzerConfig.FocalPosition1.X / 2, YSize * -this.currentDatalyzerConfig.FocalPosition1.Y / 2, 0);
            }
            else
            {
                this.openGL.Translate(XSize * -this.currentDatalyzerConfig.FocalPosition1.X / 2, YSize * -this.currentDatalyzerConfig.FocalPosition1.Y / 2, WindowDepth * this.currentDatalyzerConfig.FocalPosition1.Z);
            }
            this.openGL.Translate(-XFocalPosition, -YFocalPosition, 0);
            
            this.openGL.PushMatrix();
            // Same reference offset shift as RenderScene, so picked depths match the drawn cells.
            this.openGL.Translate(0, 0, this.currentDatalyzerConfig.ReferenceGridOffset * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));

            // Only cell prisms are drawn here; grid lines, frames and the surface cannot be
            // picked.
            this.openGL.PushAttrib(AttributeMask.Polygon | AttributeMask.Point | AttributeMask.Line);
            this.openGL.PolygonMode(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_FILL);
            this.openGL.FrontFace(OpenGL.GL_CCW);
            
            x = y = 0;

            double marginXpixels, marginYpixels, marginXpixels1, marginYpixels1;

            // Each display index gets a 12-bit code: red holds the low 8 bits of x, green the low
            // 8 bits of y, and blue bits 8-11 of x in its low nibble and bits 8-11 of y in its
            // high nibble. For x = 300, y = 5 this gives red 44, green 5, blue 1. Indices up to
            // 4094 stay distinct from the white background.
            for (x = 0; x <= this.CellRectangles.GetUpperBound(0); ++x)
            {
                for (y = 0; y <= this.CellRectangles.GetUpperBound(1); ++y)
                {
                    if (currentDatalyzerConfig.bForceCellTopFillPercentOverride)
                    {
                        marginXpixels = CellRectangles[x, y].Width * (100.0f - currentDatalyzerConfig.CellTopXFillOverridePercent) / 100.0f / 2.0f;
                        marginYpixels = CellRectangles[x, y].Height * (100.0f - currentDatalyzerConfig.CellTopYFillOverridePercent) / 100.0f / 2.0f;
                    }
                    else
                    {
                        marginXpixels = CellRectangles[x, y].Width * (100.0 - CurrentGridData.CellElements[x, y].CellDataTop.XFillPercent) / 100.0 / 2.0;
                        marginYpixels = CellRectangles[x, y].Height * (100.0 - CurrentGridData.CellElements[x, y].CellDataTop.YFillPercent) / 100.0 / 2.0;
                    }

                    if (currentDatalyzerConfig.bForceCellBottomFillPercentOverride)
                    {
                        marginXpixels1 = CellRectangles[x, y].Width * (100.0f - currentDatalyzerConfig.CellBottomXFillOverridePercent) / 100.0f / 2.0f;
                        marginYpixels1 = CellRectangles[x, y].Height * (100.0f - currentDatalyzerConfig.CellBottomYFillOverridePercent) / 100.0f / 2.0f;
                    }
                    else
                    {
                        marginXpixels1 = CellRectangles[x, y].Width * (100.0 - CurrentGridData.CellElements[x, y].CellDataBottom.XFillPercent) / 100.0 / 2.0;
                        marginYpixels1 = CellRectangles[x, y].Height * (100.0 - CurrentGridData.CellElements[x, y].CellDataBottom.YFillPercent) / 100.0 / 2.0;
                    }

                    // Top
                    this.openGL.PolygonMode(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_FILL);

                    // Encode the cell index in the colour so it can be read back
                    this.openGL.Color((x & 0xFF) / 255.0, (y & 0xFF) / 255.0, ((x >> 8) & 0x0F | ((y >> 4) & 0xF0)) / 255.0, 1.0);

                    normalvector[0] = 0;
                    normalvector[1] = 0;
                    normalvector[2] = -1;
                    this.ReduceToUnit(ref normalvector);

                    double dsignal_range = this.CellRectangles[this.CellRectangles.GetUpperBound(0), 0].Right - this.CellRectangles[0, 0].Left;
                    double dsample_range = this.CellRectangles[0, this.CellRectangles.GetUpperBound(1)].Bottom - this.CellRectangles[0, 0].Top;

                    double tx1 = (CellRectangles[x, y].Left + marginXpixels - this.CellRectangles[0, 0].Left) / dsignal_range;
                    double tx2 = (CellRectangles[x, y].Right - marginXpixels - this.CellRectangles[0, 0].Left) / dsignal_range;
                    double ty1 = (CellRectangles[x, y].Top + marginYpixels - this.CellRectangles[0, 0].Top) / dsample_range;
                    double ty2 = (CellRectangles[x, y].Bottom - marginYpixels - this.CellRectangles[0, 0].Top) / dsample_range;
                    // Same face geometry as RenderScene's cell pass, but without textures or
                    // per-vertex colours, so only the ID colour is written.
                    this.openGL.Begin(OpenGL.GL_QUADS);
                    this.openGL.Normal(normalvector);
                    this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels, YSize - CellRectangles[x, y].Bottom + marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels, YSize - CellRectangles[x, y].Bottom + marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels, YSize - CellRectangles[x, y].Top - marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels, YSize - CellRectangles[x, y].Top - marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));

                    this.openGL.End();

                    //Bottom

                    normalvector[0] = 0;
                    normalvector[1] = 0;
                    normalvector[2] = 1;
                    this.ReduceToUnit(ref normalvector);

                    dsignal_range = this.CellRectangles[this.CellRectangles.GetUpperBound(0), 0].Right - this.CellRectangles[0, 0].Left;
                    dsample_range = this.CellRectangles[0, this.CellRectangles.GetUpperBound(1)].Bottom - this.CellRectangles[0, 0].Top;

                    tx1 = (CellRectangles[x, y].Left + marginXpixels1 - this.CellRectangles[0, 0].Left) / dsignal_range;
                    tx2 = (CellRectangles[x, y].Right - marginXpixels1 - this.CellRectangles[0, 0].Left) / dsignal_range;
                    ty1 = (CellRectangles[x, y].Top + marginYpixels1 - this.CellRectangles[0, 0].Top) / dsample_range;
                    ty2 = (CellRectangles[x, y].Bottom - marginYpixels1 - this.CellRectangles[0, 0].Top) / dsample_range;
                    this.openGL.Begin(OpenGL.GL_QUADS);
                    this.openGL.Normal(normalvector);
                    this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels1, YSize - CellRectangles[x, y].Bottom + marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels1, YSize - CellRectangles[x, y].Top - marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels1, YSize - CellRectangles[x, y].Top - marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels1, YSize - CellRectangles[x, y].Bottom + marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.End();

                    this.openGL.PolygonMode(OpenGL.GL_FRONT, OpenGL.GL_FILL);

                    // Side along the top edge of the cell rectangle

                    normalvector[0] = 0;
                    if (CurrentGridData.CellElements[x, y].CellDataTop.CellValue > CurrentGridData.CellElements[x, y].CellDataBottom.CellValue) normalvector[1] = -1;
                    else normalvector[1] = 1;
                    normalvector[2] = 0;
                    this.ReduceToUnit(ref normalvector);
                    this.openGL.Begin(OpenGL.GL_QUADS);

                    this.openGL.Normal(normalvector);
                    this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels, YSize - CellRectangles[x, y].Top - marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels, YSize - CellRectangles[x, y].Top - marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels1, YSize - CellRectangles[x, y].Top - marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels1, YSize - CellRectangles[x, y].Top - marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));

                    this.openGL.End();

                    // Side along the bottom edge of the cell rectangle

                    normalvector[0] = 0;
                    if (CurrentGridData.CellElements[x, y].CellDataTop.CellValue > CurrentGridData.CellElements[x, y].CellDataBottom.CellValue) normalvector[1] = 1;
                    else normalvector[1] = -1;
                    normalvector[2] = 0;
                    this.ReduceToUnit(ref normalvector);
                    this.openGL.Begin(OpenGL.GL_QUADS);

                    this.openGL.Normal(normalvector);
                    this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels, YSize - CellRectangles[x, y].Bottom + marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels, YSize - CellRectangles[x, y].Bottom + marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels1, YSize - CellRectangles[x, y].Bottom + marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels1, YSize - CellRectangles[x, y].Bottom + marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));

                    this.openGL.End();

                    // Side along the left edge of the cell rectangle

                    if (CurrentGridData.CellElements[x, y].CellDataTop.CellValue > CurrentGridData.CellElements[x, y].CellDataBottom.CellValue) normalvector[0] = 1;
                    else normalvector[0] = -1;
                    normalvector[1] = 0;
                    normalvector[2] = 0;
                    this.ReduceToUnit(ref normalvector);
                    this.openGL.Begin(OpenGL.GL_QUADS);

                    this.openGL.Normal(normalvector);
                    this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels, YSize - CellRectangles[x, y].Bottom + marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels, YSize - CellRectangles[x, y].Top - marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels1, YSize - CellRectangles[x, y].Top - marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Left + marginXpixels1, YSize - CellRectangles[x, y].Bottom + marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));

                    this.openGL.End();

                    // Side along the right edge of the cell rectangle

                    if (CurrentGridData.CellElements[x, y].CellDataTop.CellValue > CurrentGridData.CellElements[x, y].CellDataBottom.CellValue) normalvector[0] = -1;
                    else normalvector[0] = 1;
                    normalvector[1] = 0;
                    normalvector[2] = 0;
                    this.ReduceToUnit(ref normalvector);
                    this.openGL.Begin(OpenGL.GL_QUADS);

                    this.openGL.Normal(normalvector);
                    this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels, YSize - CellRectangles[x, y].Top - marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels, YSize - CellRectangles[x, y].Bottom + marginYpixels, CurrentGridData.CellElements[x, y].CellDataTop.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels1, YSize - CellRectangles[x, y].Bottom + marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));
                    this.openGL.Vertex(CellRectangles[x, y].Right - marginXpixels1, YSize - CellRectangles[x, y].Top - marginYpixels1, CurrentGridData.CellElements[x, y].CellDataBottom.CellValue * (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts));

                    this.openGL.End();
                }
            }

            // Restores the state and drops the offset shift pushed for picking.
            this.openGL.PopAttrib();
            this.openGL.PopMatrix();

            // Check that the cell position is not outside of the view range
            if (position.X < 0 || position.Y < 0)
            {
                return new System.Drawing.Point(-1, -1);
            }
            
            // Pixel store state is saved around the read and restored afterwards.
            this.openGL.PushClientAttrib(OpenGL.GL_CLIENT_PIXEL_STORE_BIT);
            this.openGL.PixelStore(OpenGL.GL_UNPACK_ALIGNMENT, 1);

            // GL counts rows from the bottom and WPF from the top, so Y is flipped: on a 600-high
            // control, a mouse Y of 100 reads GL row 500.
            position.Y = (int)this.ActualHeight - position.Y;
            byte[] readback = new byte[4];
            // Reads one RGBA pixel from the picture just drawn.
            this.openGL.ReadPixels(position.X, position.Y, 1, 1, OpenGL.GL_RGBA, OpenGL.GL_UNSIGNED_BYTE, readback);

            this.openGL.PopClientAttrib();
            
            // Convert readback into cell element X and Y
            int cellElementX = readback[0] | ((readback[2] & 0x0f) << 8);
            // Reverses the encoding: for the pixel (44, 5, 1), X is 44 | 1 << 8 = 300 and Y is 5 |
            // 0 << 8 = 5.
            int cellElementY = readback[1] | (((readback[2] & 0xf0) >> 4) << 8);

            // 4095 is the value the white background decodes to, so it means no cell.
            if (cellElementX >= 4095) cellElementX = -1;
            if (cellElementY >= 4095) cellElementY = -1;

            // The default grid shown before any grid data has no map and no cells to pick.
            if (cellElementX < 0 || cellElementY < 0 || this.CellToGridDataMap == null) return new System.Drawing.Point(-1,-1);

            // Maps the display index back to grid data coordinates, which differ from it when
            // cells are regrouped into rows.
            return this.CellToGridDataMap[cellElementX, cellElementY];
        }

        /// <summary>
        /// Adds quads for one level of reference lines to the caller's open GL_QUADS batch, one
        /// band of four walls per Reference-sized step of data values. A level is skipped unless
        /// its step, Reference * WindowDepth / VisibleGridCounts scene units, exceeds the
        /// projection's segment threshold. With depth 200 and 1000 visible counts, steps of 1 and
        /// 10 give 0.2 and 2 units, so a threshold of 5 leaves only the 100s and coarser. Offset
        /// moves the walls outward from the cells.
        /// </summary>
        private void DrawReferenceGridLines(OpenGL openGL, int Reference, double Offset, int ColorARGB)
        {
            double YLower, YHigher;
            bool bEnoughToDraw = false;

            if (this.currentDatalyzerConfig.bOrthoProjectionOn)
            {
                if (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts * Reference > this.currentDatalyzerConfig.ReferenceGridOrthoSegmentThreshold)
                {
                    bEnoughToDraw = true;
                }
            }
            else
            {
                if (WindowDepth / this.currentDatalyzerConfig.VisibleGridCounts * Reference > this.currentDatalyzerConfig.ReferenceGridPerspectiveSegmentThreshold)
                {
                    bEnoughToDraw = true;
                }
            }

            if (bEnoughToDraw)
            {
                // Level colour from its packed ARGB setting; alpha is not used here.
                openGL.Color((System.Drawing.Color.FromArgb(ColorARGB).R / 255.0f), (System.Drawing.Color.FromArgb(ColorARGB).G / 255.0f), (System.Drawing.Color.FromArgb(ColorARGB).B / 255.0f));

                // Visible data range, -Offset ± VisibleGridCounts, clamped to the grid count
                // limits and truncated toward zero to a multiple of Reference. With an Offset of
                // 0, VisibleGridCounts of 150, Reference 100 and wide enough limits, Begin is -100
                // and End is 100.
                int Begin = (int)(-currentDatalyzerConfig.ReferenceGridOffset - currentDatalyzerConfig.VisibleGridCounts);
                if (Begin < (int)currentDatalyzerConfig.ReferenceGridCountsMin) Begin = (int)currentDatalyzerConfig.ReferenceGridCountsMin;
                Begin /= Reference;
                Begin *= Reference;

                int End = (int)(-currentDatalyzerConfig.ReferenceGridOffset + currentDatalyzerConfig.VisibleGridCounts);
                if (End > (int)currentDatalyzerConfig.ReferenceGridCountsMax) End = (int)currentDatalyzerConfig.ReferenceGridCountsMax;
                End /= Reference;
                End *= Reference;

                // Walks each step from one below the lower limit up to the upper limit, and draws
                // band [c, c + Reference] when either end lies inside Begin..End. In the example
                // this gives bands [-100, 0] and [0, 100]; the partial steps beyond ±100 are not
                // drawn.
                for (int c = (int)currentDatalyzerConfig.ReferenceGridCountsMin / Reference * Reference - Reference; c <= (int)currentDatalyzerConfig.ReferenceGridCountsMax / Reference * Reference - Reference; c += Reference)
                {
                    if ((c >= Begin && c < End) || (c + Reference > Begin && c + Reference <= End))
                    {
                        // Band limits converted from data values to depth.
                        YLower = WindowDepth / currentDatalyzerConfig.VisibleGridCounts * c;
                        YHigher = WindowDepth / currentDatalyzerConfig.VisibleGridCounts * (c + Reference);

                        // Rear wall sides
                        openGL.Vertex(CellRectangles[0, 0].Left - Offset, (float)CellRectangles[0, 0].Top, YLower);
                        openGL.Vertex(CellRectangles[0, CellRectangles.GetUpperBound(1)].Left - Offset, (float)CellRectangles[0, CellRectangles.GetUpperBound(1)].Bottom, YLower);
                        openGL.Vertex(CellRectangles[0, CellRectangles.GetUpperBound(1)].Left - Offset, (float)CellRectangles[0, CellRectangles.GetUpperBound(1)].Bottom, YHigher);
                        openGL.Vertex(CellRectangles[0, 0].Left - Offset, (float)CellRectangles[0, 0].Top, YHigher);

                        // -X wall top and bottom segments
                        openGL.Vertex(CellRectangles[CellRectangles.GetUpperBound(0), 0].Right + Offset, (float)CellRectangles[0, 0].Top, YLower);
                        openGL.Vertex(CellRectangles[CellRectangles.GetUpperBound(0), 0].Right + Offset, (float)CellRectangles[0, 0].Top, YHigher);
                        openGL.Vertex(CellRectangles[CellRectangles.GetUpperBound(0), CellRectangles.GetUpperBound(1)].Right + Offset, (float)CellRectangles[0, CellRectangles.GetUpperBound(1)].Bottom, YHigher);
                        openGL.Vertex(CellRectangles[CellRectangles.GetUpperBound(0), CellRectangles.GetUpperBound(1)].Right + Offset, (float)CellRectangles[0, CellRectangles.GetUpperBound(1)].Bottom, YLower);

                        // -Y wall top and bottom segments
                        openGL.Vertex((float)CellRectangles[0, 0].Left, CellRectangles[0, 0].Top - Offset, YLower);
                        openGL.Vertex((float)CellRectangles[0, 0].Left, CellRectangles[0, 0].Top - Offset, YHigher);
                        openGL.Vertex((float)CellRectangles[CellRectangles.GetUpperBound(0), 0].Right, CellRectangles[0, 0].Top - Offset, YHigher);
                        openGL.Vertex((float)CellRectangles[CellRectangles.GetUpperBound(0), 0].Right, CellRectangles[0, 0].Top - Offset, YLower);

                        openGL.Vertex((float)CellRectangles[0, 0].Left, CellRectangles[0, CellRectangles.GetUpperBound(1)].Bottom + Offset, YLower);
                        openGL.Vertex((float)CellRectangles[CellRectangles.GetUpperBound(0), 0].Right, CellRectangles[0, CellRectangles.GetUpperBound(1)].Bottom + Offset, YLower);
                        openGL.Vertex((float)CellRectangles[CellRectangles.GetUpperBound(0), 0].Right, CellRectangles[0, CellRectangles.GetUpperBound(1)].Bottom + Offset, YHigher);
                        openGL.Vertex((float)CellRectangles[0, 0].Left, CellRectangles[0, CellRectangles.GetUpperBound(1)].Bottom + Offset, YHigher);
                    }
                }
            }
        }

        /// <summary>
        /// Draws a flat plane at the depth under the mouse: YPos at the top of the control puts it
        /// at +WindowDepth, the middle at 0 and the bottom at -WindowDepth. It draws an outline, a
        /// label with the matching data value and a translucent fill. RenderScene calls it after
        /// popping the offset matrix, so its depth is measured in the fixed visible window.
        /// </summary>
        private void DrawReferenceGridPlane(OpenGL openGL)
        {
            uint BottomColor = 0xFFFFFFFF;
            double XYOffset = 0;

            // Outline of the reference plane
            this.openGL.Color((System.Drawing.Color.FromArgb((int)BottomColor).R / 255.0f), (System.Drawing.Color.FromArgb((int)BottomColor).G / 255.0f), (System.Drawing.Color.FromArgb((int)BottomColor).B / 255.0f), (System.Drawing.Color.FromArgb((int)BottomColor).A / 255.0f));
            openGL.Begin(OpenGL.GL_LINE_LOOP);
            // z = -((YPos / ActualHeight - 0.5) * 2 * WindowDepth). On a 600-high control with
            // depth 200, a YPos of 150 gives -((0.25 - 0.5) * 400) = 100.
            this.openGL.Vertex(CellRectangles[0, 0].Left - XYOffset, YSize - CellRectangles[0, 0].Top + XYOffset, -((YPos / this.ActualHeight - 0.5) * (WindowDepth * 2)));
            this.openGL.Vertex(CellRectangles[CellRectangles.GetUpperBound(0), 0].Right + XYOffset, YSize - CellRectangles[0, 0].Top + XYOffset, -((YPos / this.ActualHeight - 0.5) * (WindowDepth * 2)));
            this.openGL.Vertex(CellRectangles[CellRectangles.GetUpperBound(0), 0].Right + XYOffset, YSize - CellRectangles[0, CellRectangles.GetUpperBound(1)].Bottom - XYOffset, -((YPos / this.ActualHeight - 0.5) * (WindowDepth * 2)));
            this.openGL.Vertex(CellRectangles[0, 0].Left - XYOffset, YSize - CellRectangles[0, CellRectangles.GetUpperBound(1)].Bottom - XYOffset, -((YPos / this.ActualHeight - 0.5) * (WindowDepth * 2)));
            openGL.End();

            uint ReferenceGrid1Color = 0x00FFFFFF;

            this.openGL.Color((System.Drawing.Color.FromArgb((int)ReferenceGrid1Color).R / 255.0f), (System.Drawing.Color.FromArgb((int)ReferenceGrid1Color).G / 255.0f), (System.Drawing.Color.FromArgb((int)ReferenceGrid1Color).B / 255.0f));
            this.openGL.PolygonMode(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_FILL);

            // Draw dynamic reference grid text here
            this.openGL.PushMatrix();
            // The label sits on the right edge at the plane's depth, rotated back to face the
            // viewer like the reference labels.
            this.openGL.Translate(CellRectangles[CellRectangles.GetUpperBound(0), 0].Right + XYOffset, 0.0, -((YPos / this.ActualHeight - 0.5) * (WindowDepth * 2)));
            this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.ZRotation, 0.0, 0.0, 1.0);
            this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.YRotation, 0.0, 1.0, 0.0);
            this.openGL.Rotate(-currentDatalyzerConfig.CameraInfo1.XRotation, 1.0, 0.0, 0.0);
            if (this.currentDatalyzerConfig.bOrthoProjectionOn)
            {
                this.openGL.Scale(this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.DigitTextScaling);
                // Label value -Offset - (YPos / ActualHeight - 0.5) * 2 * VisibleGridCounts,
                // truncated. At YPos 150 of 600, with Offset 0 and VisibleGridCounts 100, it reads
                // 50, the data value lying on the plane.
                GLNumberDraw.DrawNumber(this.openGL, (int)(-this.currentDatalyzerConfig.ReferenceGridOffset - (YPos / this.ActualHeight - 0.5) * (this.currentDatalyzerConfig.VisibleGridCounts * 2)), 0.0, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.ReferencePlane_TextHorzAlignment, this.currentDatalyzerConfig.ReferenceGridOrthoTextSettings.ReferencePlane_TextVertAlignment);
            }
            else
            {
                this.openGL.Scale(this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.DigitTextScaling);
                GLNumberDraw.DrawNumber(this.openGL, (int)(-this.currentDatalyzerConfig.ReferenceGridOffset - (YPos / this.ActualHeight - 0.5) * (this.currentDatalyzerConfig.VisibleGridCounts * 2)), 0.0, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.ReferencePlane_TextHorzAlignment, this.currentDatalyzerConfig.ReferenceGridPerspectiveTextSettings.ReferencePlane_TextVertAlignment);
            }
            this.openGL.PopMatrix();
            this.openGL.PolygonMode(OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_FILL);

            //Approximately 50% opaque reference plane
            XYOffset = -0.1;
            uint r_2ndBottomColor = 0x88FFFFFF;
            this.openGL.Color((System.Drawing.Color.FromArgb((int)r_2ndBottomColor).R / 255.0f), (System.Drawing.Color.FromArgb((int)r_2ndBottomColor).G / 255.0f), (System.Drawing.Color.FromArgb((int)r_2ndBottomColor).B / 255.0f), (System.Drawing.Color.FromArgb((int)r_2ndBottomColor).A / 255.0f));

            // Blending is on only for this quad, and is turned off again after it.
            this.openGL.Enable(OpenGL.GL_BLEND);
            this.openGL.BlendFunc(OpenGL.GL_SRC_ALPHA, OpenGL.GL_ONE_MINUS_SRC_ALPHA);

            this.openGL.Begin(OpenGL.GL_QUADS);
            this.openGL.Vertex(CellRectangles[0, 0].Left - XYOffset, YSize - CellRectangles[0, 0].Top + XYOffset, -((YPos / this.ActualHeight - 0.5) * (WindowDepth * 2)));
            this.openGL.Vertex(CellRectangles[CellRectangles.GetUpperBound(0), 0].Right + XYOffset, YSize - CellRectangles[0, 0].Top + XYOffset, -((YPos / this.ActualHeight - 0.5) * (WindowDepth * 2)));
            this.openGL.Vertex(CellRectangles[CellRectangles.GetUpperBound(0), 0].Right + XYOffset, YSize - CellRectangles[0, CellRectangles.GetUpperBound(1)].Bottom - XYOffset, -((YPos / this.ActualHeight - 0.5) * (WindowDepth * 2)));
            this.openGL.Vertex(CellRectangles[0, 0].Left - XYOffset, YSize - CellRectangles[0, CellRectangles.GetUpperBound(1)].Bottom - XYOffset, -((YPos / this.ActualHeight - 0.5) * (WindowDepth * 2)));
            this.openGL.End();

            this.openGL.Disable(OpenGL.GL_BLEND);
        }

        #endregion GL functions

        #region Control functions

        /// <summary>
        /// Applies a configuration change. It recomputes the extent (once GL is up), rebuilds the
        /// cell layout, and opens or closes data pipes to match the config.
        /// </summary>
        private void ControlUpdateDelegate()
        {
            // Passes null event args, which the resize handler does not read.
            openGLControl_Resized(this, null);

            this.UpdateCellRectangles();

            this.ProcessDataPipes();
        }

        /// <summary>
        /// Brings each of the four pipes in line with its enable flag: it creates a pipe that is
        /// enabled and missing, and disposes and clears one that is disabled. With unchanged flags
        /// a second call does nothing, and an open pipe is not rebuilt when only its SenderInfo or
        /// ReceiverInfo changes.
        /// </summary>
        private void ProcessDataPipes()
        {
            // Grid Data Sender updates
            if (this.currentDatalyzerConfig.GridDataPipeConfig.bSendEnabled && this.GridDataPipe_Sender1 == null)
            {
                // A new sender uses the SenderInfo held in the config at this moment.
                GridDataPipe_Sender1 = new DataPipe_Sender(this.currentDatalyzerConfig.GridDataPipeConfig.SenderInfo);
            }
            if (!this.currentDatalyzerConfig.GridDataPipeConfig.bSendEnabled && this.GridDataPipe_Sender1 != null)
            {
                GridDataPipe_Sender1.Dispose();
                GridDataPipe_Sender1 = null;
            }

            // Grid Data Receiver updates
            if (this.currentDatalyzerConfig.GridDataPipeConfig.bReceiveEnabled && GridDataPipe_Receiver1 == null)
            {
                // The callback goes into ReceiverInfo before the receiver is built from it. Both
                // receivers share DataPipeReceiverCallback, which sorts packets by type name.
                this.currentDatalyzerConfig.GridDataPipeConfig.ReceiverInfo.dataPipePacketCallback = new DataPipePacketCallback(DataPipeReceiverCallback);

                GridDataPipe_Receiver1 = new DataPipe_Receiver(this.currentDatalyzerConfig.GridDataPipeConfig.ReceiverInfo);
            }
            if (!this.currentDatalyzerConfig.GridDataPipeConfig.bReceiveEnabled && GridDataPipe_Receiver1 != null)
            {
                GridDataPipe_Receiver1.Dispose();
                GridDataPipe_Receiver1 = null;
            }

            // Contact Data Sender updates
            if (this.currentDatalyzerConfig.ContactDataPipeConfig.bSendEnabled && ContactDataPipe_Sender1 == null)
            {
                ContactDataPipe_Sender1 = new DataPipe_Sender(this.currentDatalyzerConfig.ContactDataPipeConfig.SenderInfo);
            }
            if (!this.currentDatalyzerConfig.ContactDataPipeConfig.bSendEnabled && ContactDataPipe_Sender1 != null)
            {
                ContactDataPipe_Sender1.Dispose();
                ContactDataPipe_Sender1 = null;
            }

            // Contact Data Receiver updates
            if (this.currentDatalyzerConfig.ContactDataPipeConfig.bReceiveEnabled && ContactDataPipe_Receiver1 == null)
            {
                this.currentDatalyzerConfig.ContactDataPipeConfig.ReceiverInfo.dataPipePacketCallback = new DataPipePacketCallback(DataPipeReceiverCallback);

                ContactDataPipe_Receiver1 = new DataPipe_Receiver(this.currentDatalyzerConfig.ContactDataPipeConfig.ReceiverInfo);
            }
            if (!this.currentDatalyzerConfig.ContactDataPipeConfig.bReceiveEnabled && ContactDataPipe_Receiver1 != null)
            {
                ContactDataPipe_Receiver1.Dispose();
                ContactDataPipe_Receiver1 = null;
            }
        }

        /// <summary>
        /// Dispatches a received packet by its type name: a position list goes to
        /// UpdatePositionDisplay, and a GridData to a forced UpdateGridData; any other type is
        /// ignored. Both paths forward the data through the matching sender when sending is
        /// enabled.
        /// </summary>
        private void DataPipeReceiverCallback(DataPipePacket ReceivedPacket)
        {
            // Types are matched by full-name string, so the sender's types must carry the same
            // full names as this view's.
            if (ReceivedPacket.PacketObjectType.Equals(typeof(List<GLPositionDisplayOverlay.PositionInfo>).FullName))
            {
                // Incoming packet is a list of positions of type GLPositionDisplayOverlay.PositionInfo

                List<GLPositionDisplayOverlay.PositionInfo> tPositionList;

                using (MemoryStream ms = new MemoryStream(ReceivedPacket.PacketObjectData))
                {
                    // Deserialized through the binder-limited formatter; a type the binder rejects
                    // throws SerializationException out of this callback.
                    tPositionList = (List<GLPositionDisplayOverlay.PositionInfo>)formatter.Deserialize(ms);
                }

                UpdatePositionDisplay(tPositionList);
            }
            else if (ReceivedPacket.PacketObjectType.Equals(typeof(DatalyzerView.GridData).FullName))
            {
                DatalyzerView.GridData tGridData = new DatalyzerView.GridData();

                using (MemoryStream ms = new MemoryStream(ReceivedPacket.PacketObjectData))
                {
                    tGridData = (DatalyzerView.GridData)formatter.Deserialize(ms);
                }

                // Forced, so a received packet is never turned away because the previous frame has
                // not been drawn yet.
                UpdateGridData(ref tGridData, true);
            }
        }

        /// <summary>
        /// Limits the types that received data pipe packets may deserialize into
        /// </summary>
        private sealed class DataPipePacketBinder : SerializationBinder
        {
            /// <summary>
            /// BinaryFormatter asks the binder for each type named in the stream, so GridData's
            /// nested types (CellElement arrays, CellData, Color) must pass as well as the
            /// top-level type. A name that does not resolve, or a type outside the allowed set,
            /// stops deserialization with SerializationException.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The type is resolved from the assembly and type names written in the stream.
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null) throw new SerializationException("Unknown type in data pipe packet: " + typeName);

                if (IsPermittedType(type))
                {
                    return type;
                }

                throw new SerializationException("Unexpected type in data pipe packet: " + typeName);
            }

            /// <summary>
            /// Allowed: arrays of allowed elements; List&lt;&gt; and Nullable&lt;&gt; with allowed
            /// arguments; any type from this assembly or the overlay's assembly; primitives, enums
            /// and string; and value types from the core library or System.Drawing's assembly.
            /// List&lt;PositionInfo&gt; passes because PositionInfo comes from the overlay's
            /// assembly and its definition is List&lt;&gt;.
            /// </summary>
            private static bool IsPermittedType(Type type)
            {
                // Arrays are judged by their element type, recursively, so CellElement[,] passes.
                if (type.IsArray) return IsPermittedType(type.GetElementType());

                if (type.IsGenericType)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsPermittedType(argument)) return false;
                    }
                    // Other generic definitions fall through to the assembly and value-type checks
                    // below, which test the open definition.
                    type = type.GetGenericTypeDefinition();
                    if (type == typeof(List<>) || type == typeof(Nullable<>)) return true;
                }

                Assembly typeAssembly = type.Assembly;
                if (typeAssembly == typeof(DatalyzerView).Assembly ||
                    typeAssembly == typeof(GLPositionDisplayOverlay).Assembly)
                {
                    return true;
                }

                if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;

                // Value types such as Color pass when they come from System.Drawing's assembly or
                // the core library.
                return type.IsValueType &&
                    (typeAssembly == typeof(Color).Assembly || typeAssembly == typeof(object).Assembly);
            }
        }

        /// <summary>
        /// Scales a 3-vector to unit length in place. A zero vector stays zero rather than being
        /// divided by zero.
        /// </summary>
        private void ReduceToUnit(ref double[] vector)
        {
            double length = Math.Sqrt(vector[0] * vector[0] + vector[1] * vector[1] + vector[2] * vector[2]);

            if (length == 0.0) length = 1.0;

            vector[0] /= length;
            vector[1] /= length;
            vector[2] /= length;
        }
        /// <summary>
        /// The getter returns the live list, not a copy. The setter copies the given points into
        /// the existing list under GridDataLock, so the list object itself never changes.
        /// </summary>
        public List<System.Drawing.Point> SelectedCells
        {
            get
            {
                return this.selectedCells;
            }
            set
            {
                // Same lock as RenderScene, which enumerates a copy of this list.
                lock (this.GridDataLock)
                {
                    selectedCells.Clear();
                    value.ForEach(x => selectedCells.Add(x));
                }
            }
        }

        /// <summary>
        /// Loads plain values from the view model. It builds a grid of the same shape with one
        /// element per entry, puts each value on the top face with the bottom at 0, colours both
        /// faces from ConvertValueToColor, and selects every cell that has a value. Cells without a
        /// value keep default CellData (value 0, blue, full fill), are not selected, and keep
        /// default (0,0) map entries. No regrouping is applied here.
        /// </summary>
        public void UpdateGridData(double?[,] data)
        {
            // here we update cellelement matrix

            lock (this.GridDataLock)
            {
                List<System.Drawing.Point> tSelectedCells = new List<System.Drawing.Point>();
                this.GridDataToCellMap = new Point[data.GetLength(0), data.GetLength(1)];

                int x, y;
                x = y = 0;
                // The previous elements and maps are dropped; the new arrays take the shape of
                // data.
                this.CurrentGridData.CellElements = new CellElement[data.GetUpperBound(0) + 1, data.GetUpperBound(1) + 1];
                this.CellToGridDataMap = new Point[data.GetUpperBound(0) + 1, data.GetUpperBound(1) + 1];

                for (x = 0; x <= this.CurrentGridData.CellElements.GetUpperBound(0); ++x)
                {
                    for (y = 0; y <= this.CurrentGridData.CellElements.GetUpperBound(1); ++y)
                    {
                        this.CurrentGridData.CellElements[x, y] = new CellElement();
                        this.CurrentGridData.CellElements[x, y].CellDataTop = new CellData();
                        this.CurrentGridData.CellElements[x, y].CellDataBottom = new CellData();

                        if (data[x, y].HasValue)
                        {
                            double dVal = data[x, y].Value;
                            this.CurrentGridData.CellElements[x, y].CellDataTop.CellValue = dVal;
                            this.CurrentGridData.CellElements[x, y].CellDataTop.FillColor = this.ConvertValueToColor(dVal);
                            this.CurrentGridData.CellElements[x, y].CellDataBottom.CellValue = 0;
                            this.CurrentGridData.CellElements[x, y].CellDataBottom.FillColor = this.ConvertValueToColor(dVal);
                            tSelectedCells.Add(new Point(x, y));
                            this.GridDataToCellMap[x, y] = new Point(x, y);
                            this.CellToGridDataMap[x, y] = new Point(x, y);
                        }
                    }
                }

                // Selecting every filled cell labels each value in the highlight pass. The setter
                // takes GridDataLock again, which the same thread may do.
                this.SelectedCells = tSelectedCells;

                // The layout must follow any change in grid shape.
                this.UpdateCellRectangles();
                this.bNewDataToShow = true;
            }
        }

        /// <summary>
        /// Converts a data cell value into a cooresponding color to use in the heatmap
        /// </summary>
        /// <param name="value">value of type double to convert to a color</param>
        /// <returns>the converted color</returns>
        private Color ConvertValueToColor(double value)
        {
            // Maps -32767..32767 linearly onto 0..255 and returns red = 255 - v and green = blue =
            // v, so -32767 gives (255,0,0) and 32767 gives (0,255,255). A value of 0 gives 255 *
            // 32767 / 65534 = 127, hence (128,127,127). Values far enough outside that range
            // produce a component outside 0..255, and Color.FromArgb then throws
            // ArgumentException.
            int intVal = (int)(byte.MaxValue * (value + short.MaxValue) / (2 * short.MaxValue));
            return Color.FromArgb(byte.MaxValue - intVal, intVal, intVal);
        }

        /// <summary>
        /// Installs a new GridData under GridDataLock and returns 0. It returns -1 with no change
        /// when not forced and the previous update is still waiting to be drawn. The data is copied
        /// into new objects in one of three layouts chosen by the config: a single row, a reflow
        /// into rows of MultiRowMaxColumns cells, or the same shape. Both cell maps are rebuilt for
        /// that layout. When sending is enabled, the caller's original grid, not the regrouped
        /// copy, then goes out on the grid data pipe.
        /// </summary>
        public int UpdateGridData(ref GridData NewGridData, bool bForceUpdate)
        {
            lock (this.GridDataLock)
            {
                if (!bForceUpdate && bNewDataToShow) return -1;

                // Always sized to the incoming grid, since it is indexed by grid data coordinates
                // whatever the layout.
                this.GridDataToCellMap = new Point[NewGridData.CellElements.GetLength(0), NewGridData.CellElements.GetLength(1)];

                if (currentDatalyzerConfig.bForceSingleRowGrouping)
                {
                    int OrigXLength, OrigYLength;
                    // Row-major by default: all of row 0, then row 1. With grouping by Y the loop
                    // roles swap, and the cells come column by column.
                    if (!currentDatalyzerConfig.bSingleRowGroupingByY)
                    {
                        OrigXLength = NewGridData.CellElements.GetUpperBound(0) + 1;
                        OrigYLength = NewGridData.CellElements.GetUpperBound(1) + 1;
                    }
                    else
                    {
                        OrigXLength = NewGridData.CellElements.GetUpperBound(1) + 1;
                        OrigYLength = NewGridData.CellElements.GetUpperBound(0) + 1;
                    }

                    int NumElements = OrigXLength * OrigYLength;
                    // One spacer goes between groups and none after the last: a 4-column, 3-row
                    // grid gives 12 + 2 = 14 elements, with row 1 starting at index 5.
                    if (currentDatalyzerConfig.bSingleRowGroupingSpacers)
                    {
                        NumElements += OrigYLength - 1;
                    }

                    int y, x;
                    int CurrentLineX = 0;
                    int CurrentLineY = 0;
                    int OrigX, OrigY;
                    OrigX = OrigY = 0;
                    // The display grid is a single row, NumElements columns by 1.
                    this.CurrentGridData.CellElements = new CellElement[NumElements, 1];
                    this.CellToGridDataMap = new Point[NumElements, 1];

                    for (x = 0; x <= OrigYLength - 1; ++x)
                    {
                        for (y = 0; y <= OrigXLength - 1; ++y)
                        {
                            if (!currentDatalyzerConfig.bSingleRowGroupingByY)
                            {
                                OrigX = y;
                                OrigY = x;
                            }
                            else
                            {
                                OrigX = x;
                                OrigY = y;
                            }
                            this.CurrentGridData.CellElements[CurrentLineX, 0] = new CellElement();
                            this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataTop = new CellData();
                            this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataTop.XFillPercent = NewGridData.CellElements[OrigX, OrigY].CellDataTop.XFillPercent;
                            this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataTop.YFillPercent = NewGridData.CellElements[OrigX, OrigY].CellDataTop.YFillPercent;
                            this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataTop.CellValue = NewGridData.CellElements[OrigX, OrigY].CellDataTop.CellValue;
                            this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataTop.FillColor = NewGridData.CellElements[OrigX, OrigY].CellDataTop.FillColor;
                            this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataBottom = new CellData();
                            this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataBottom.XFillPercent = NewGridData.CellElements[OrigX, OrigY].CellDataBottom.XFillPercent;
                            this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataBottom.YFillPercent = NewGridData.CellElements[OrigX, OrigY].CellDataBottom.YFillPercent;
                            this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataBottom.CellValue = NewGridData.CellElements[OrigX, OrigY].CellDataBottom.CellValue;
                            this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataBottom.FillColor = NewGridData.CellElements[OrigX, OrigY].CellDataBottom.FillColor;

                            // Both maps record the pair, so picking and selection can move between
                            // grid and display coordinates.
                            this.GridDataToCellMap[OrigX, OrigY] = new Point(CurrentLineX, 0);
                            this.CellToGridDataMap[CurrentLineX, 0] = new Point(OrigX, OrigY);
                            ++CurrentLineX;
                        }
                        if (currentDatalyzerConfig.bSingleRowGroupingSpacers)
                        {
                            if (x < OrigYLength - 1)
                            {
                                // Spacer element with zero fill, so its faces and sides collapse
                                // to nothing and it shows only as a gap between groups.
                                this.CurrentGridData.CellElements[CurrentLineX, 0] = new CellElement();
                                this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataTop = new CellData();
                                this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataTop.XFillPercent = 0.0;
                                this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataTop.YFillPercent = 0.0;
                                this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataTop.CellValue = 0.0;
                                this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataTop.FillColor = Color.Black;
                                this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataBottom = new CellData();
                                this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataBottom.XFillPercent = 0.0;
                                this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataBottom.YFillPercent = 0.0;
                                this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataBottom.CellValue = 0.0;
                                this.CurrentGridData.CellElements[CurrentLineX, 0].CellDataBottom.FillColor = Color.Black;
                                ++CurrentLineX;
                            }
                        }
                    }
                }
                else if (currentDatalyzerConfig.bForceMultiRowGrouping)
                {
                    // Reflows the cells row-major into rows of MultiRowMaxColumns. A 16x12 grid
                    // has 192 cells; with 50 columns that gives 3 full rows plus one more for the
                    // remaining 42, so 4 rows, the last ending in 8 filler cells.
                    int NumColumns = NewGridData.CellElements.GetUpperBound(0) + 1;
                    int NumRows = NewGridData.CellElements.GetUpperBound(1) + 1;
                    int NumCells = NumColumns * NumRows;
                    int NumGridRows = NumCells / currentDatalyzerConfig.MultiRowMaxColumns;
                    if (NumCells % currentDatalyzerConfig.MultiRowMaxColumns != 0) ++NumGridRows;

                    this.CurrentGridData.CellElements = new CellElement[currentDatalyzerConfig.MultiRowMaxColumns, NumGridRows];
                    this.CellToGridDataMap = new Point[currentDatalyzerConfig.MultiRowMaxColumns, NumGridRows];

                    int CurrentColumn = 0;
                    int CurrentRow = 0;
                    int CurrentCell = 0;

                    for (CurrentRow = 0; CurrentRow < NumGridRows; ++CurrentRow)
                    {
                        for (CurrentColumn = 0; CurrentColumn < currentDatalyzerConfig.MultiRowMaxColumns; ++CurrentColumn)
                        {
                            this.CurrentGridData.CellElements[CurrentColumn, CurrentRow] = new CellElement();
                            if (CurrentCell < NumCells)
                            {
                                // Source coordinates of the running cell index, row-major: with 16
                                // columns, cell 37 comes from (5, 2).
                                int OrigCoordX = CurrentCell % NumColumns;
                                int OrigCoordY = CurrentCell / NumColumns;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataTop = new CellData();
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataTop.XFillPercent = NewGridData.CellElements[OrigCoordX, OrigCoordY].CellDataTop.XFillPercent;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataTop.YFillPercent = NewGridData.CellElements[OrigCoordX, OrigCoordY].CellDataTop.YFillPercent;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataTop.CellValue = NewGridData.CellElements[OrigCoordX, OrigCoordY].CellDataTop.CellValue;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataTop.FillColor = NewGridData.CellElements[OrigCoordX, OrigCoordY].CellDataTop.FillColor;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataBottom = new CellData();
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataBottom.XFillPercent = NewGridData.CellElements[OrigCoordX, OrigCoordY].CellDataBottom.XFillPercent;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataBottom.YFillPercent = NewGridData.CellElements[OrigCoordX, OrigCoordY].CellDataBottom.YFillPercent;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataBottom.CellValue = NewGridData.CellElements[OrigCoordX, OrigCoordY].CellDataBottom.CellValue;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataBottom.FillColor = NewGridData.CellElements[OrigCoordX, OrigCoordY].CellDataBottom.FillColor;
                                ++CurrentCell;

                                // Only real cells get map entries here.
                                this.GridDataToCellMap[OrigCoordX, OrigCoordY] = new Point(CurrentColumn, CurrentRow);
                                this.CellToGridDataMap[CurrentColumn, CurrentRow] = new Point(OrigCoordX, OrigCoordY);
                            }
                            else
                            {
                                // Filler cell after the last real one: flat at value 0, with a
                                // fixed colour and a smaller bottom face.
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataTop = new CellData();
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataTop.XFillPercent = 100.0;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataTop.YFillPercent = 100.0;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataTop.CellValue = 0.0;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataTop.FillColor = Color.FromArgb(0x5F5F5F5F);
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataBottom = new CellData();
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataBottom.XFillPercent = 90.0;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataBottom.YFillPercent = 90.0;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataBottom.CellValue = 0.0;
                                this.CurrentGridData.CellElements[CurrentColumn, CurrentRow].CellDataBottom.FillColor = Color.FromArgb(0x5F5F5F5F);
                            }
                        }
                    }
                }
                else
                {
                    int x, y;
                    x = y = 0;
                    // Same-shape copy with identity maps.
                    this.CurrentGridData.CellElements = new CellElement[NewGridData.CellElements.GetUpperBound(0) + 1, NewGridData.CellElements.GetUpperBound(1) + 1];
                    this.CellToGridDataMap = new Point[NewGridData.CellElements.GetUpperBound(0) + 1, NewGridData.CellElements.GetUpperBound(1) + 1];

                    for (x = 0; x <= this.CurrentGridData.CellElements.GetUpperBound(0); ++x)
                    {
                        for (y = 0; y <= this.CurrentGridData.CellElements.GetUpperBound(1); ++y)
                        {
                            this.CurrentGridData.CellElements[x, y] = new CellElement();
                            this.CurrentGridData.CellElements[x, y].CellDataTop = new CellData();
                            this.CurrentGridData.CellElements[x, y].CellDataTop.XFillPercent = NewGridData.CellElements[x, y].CellDataTop.XFillPercent;
                            this.CurrentGridData.CellElements[x, y].CellDataTop.YFillPercent = NewGridData.CellElements[x, y].CellDataTop.YFillPercent;
                            this.CurrentGridData.CellElements[x, y].CellDataTop.CellValue = NewGridData.CellElements[x, y].CellDataTop.CellValue;
                            this.CurrentGridData.CellElements[x, y].CellDataTop.FillColor = NewGridData.CellElements[x, y].CellDataTop.FillColor;
                            this.CurrentGridData.CellElements[x, y].CellDataBottom = new CellData();
                            this.CurrentGridData.CellElements[x, y].CellDataBottom.XFillPercent = NewGridData.CellElements[x, y].CellDataBottom.XFillPercent;
                            this.CurrentGridData.CellElements[x, y].CellDataBottom.YFillPercent = NewGridData.CellElements[x, y].CellDataBottom.YFillPercent;
                            this.CurrentGridData.CellElements[x, y].CellDataBottom.CellValue = NewGridData.CellElements[x, y].CellDataBottom.CellValue;
                            this.CurrentGridData.CellElements[x, y].CellDataBottom.FillColor = NewGridData.CellElements[x, y].CellDataBottom.FillColor;

                            this.GridDataToCellMap[x, y] = new Point(x, y);
                            this.CellToGridDataMap[x, y] = new Point(x, y);
                        }
                    }
                }

                // The layout follows the new shape, and the flag holds off further non-forced
                // updates until OpenGLDraw has shown this one.
                this.UpdateCellRectangles();
                this.bNewDataToShow = true;

                // Sends NewGridData as it arrived, tagged with GridData's full name, which is what
                // DataPipeReceiverCallback compares against.
                if (currentDatalyzerConfig.GridDataPipeConfig.bSendEnabled && GridDataPipe_Sender1 != null)
                {
                    DataPipePacket GridDataPacket = new DataPipePacket();
                    GridDataPacket.PacketObjectType = typeof(GridData).FullName;
                    // A plain formatter is enough for writing; the binder only matters when
                    // reading.
                    BinaryFormatter formatter = new BinaryFormatter();
                    using (MemoryStream ms = new MemoryStream())
                    {
                        formatter.Serialize(ms, NewGridData);
                        GridDataPacket.PacketObjectData = ms.ToArray();
                    }
                    GridDataPipe_Sender1.Send(GridDataPacket);
                }

                return 0;
            }
        }

        /// <summary>
        /// Adds positions to the overlay and forwards the same list on the contact pipe when
        /// sending is enabled, then returns 0. Received position packets come through here too, so
        /// they are passed along as well.
        /// </summary>
        public int UpdatePositionDisplay(List<GLPositionDisplayOverlay.PositionInfo> PositionList)
        {
            PositionDisplayOverlay1.AddPositions(PositionList);

            if (this.currentDatalyzerConfig.ContactDataPipeConfig.bSendEnabled && this.ContactDataPipe_Sender1 != null)
            {
                DataPipePacket PositionListPacket = new DataPipePacket();
                // The type name written must match the one DataPipeReceiverCallback tests for a
                // position list.
                PositionListPacket.PacketObjectType = typeof(List<GLPositionDisplayOverlay.PositionInfo>).FullName;
                BinaryFormatter formatter = new BinaryFormatter();
                using (MemoryStream ms = new MemoryStream())
                {
                    formatter.Serialize(ms, PositionList);
                    PositionListPacket.PacketObjectData = ms.ToArray();
                }
                ContactDataPipe_Sender1.Send(PositionListPacket);
            }

            return 0;
        }

        /// <summary>
        /// Removes all overlay positions and returns 0.
        /// </summary>
        public int ClearPositionDisplay()
        {
            PositionDisplayOverlay1.ClearAllPositions();

            return 0;
        }

        /// <summary>
        /// Public entry point for a configuration change; it is subscribed to the view model's
        /// ConfigChanged.
        /// </summary>
        public void RefreshView()
        {
           this.ControlUpdateDelegate();
        }
        #endregion Control functions

        #region WPF Control Code
        /// <summary>
        /// Each 120-unit wheel notch changes ZoomCounts by 0.1, with forward movement lowering it,
        /// clamped to 0..20; RenderScene turns it into ZPosition on the next frame. Integer
        /// division drops deltas under 120, so only whole notches count.
        /// </summary>
        private void openGLControl_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            int i = e.Delta;
            i /= 120;

            double ZoomClicks = -i;

            this.currentDatalyzerConfig.ZoomCounts += ZoomClicks / 10.0;
            if (this.currentDatalyzerConfig.ZoomCounts < MIN_ZOOM_COUNTS) this.currentDatalyzerConfig.ZoomCounts = MIN_ZOOM_COUNTS;
            if (this.currentDatalyzerConfig.ZoomCounts > MAX_ZOOM_COUNTS) this.currentDatalyzerConfig.ZoomCounts = MAX_ZOOM_COUNTS;
        }

        /// <summary>
        /// Applies the active drag. Rotations add one degree per pixel and wrap into 0..360;
        /// reference zoom and offset scale with VisibleGridCounts; focal moves use 200 pixels per
        /// unit, clamped to -1..1. Only the first active mode in the chain runs. The position is
        /// stored on every move, so DrawReferenceGridPlane follows the mouse even with no button
        /// down.
        /// </summary>
        private void openGLControl_MouseMove(object sender, MouseEventArgs e)
        {
            System.Windows.Point ScreenPos = e.GetPosition(this.openGLControl);

            XPos = (int)ScreenPos.X;
            YPos = (int)ScreenPos.Y;

            if (bDoingXYRotation)
            {
                XDelta = XPos - LastXPos;
                YDelta = YPos - LastYPos;
                LastXPos = XPos;
                LastYPos = YPos;

                if (YDelta != 0)
                {
                    // Vertical motion tilts about X and horizontal motion turns about Y; one wrap
                    // step is enough for moves under 360 pixels.
                    this.currentDatalyzerConfig.CameraInfo1.XRotation += YDelta;
                    if (this.currentDatalyzerConfig.CameraInfo1.XRotation < 0) this.currentDatalyzerConfig.CameraInfo1.XRotation += 360.0;
                    if (this.currentDatalyzerConfig.CameraInfo1.XRotation >= 360) this.currentDatalyzerConfig.CameraInfo1.XRotation -= 360.0;
                }
                if (XDelta != 0)
                {
                    this.currentDatalyzerConfig.CameraInfo1.YRotation += XDelta;
                    if (this.currentDatalyzerConfig.CameraInfo1.YRotation < 0) this.currentDatalyzerConfig.CameraInfo1.YRotation += 360.0;
                    if (this.currentDatalyzerConfig.CameraInfo1.YRotation >= 360) this.currentDatalyzerConfig.CameraInfo1.YRotation -= 360.0;
                }
            }
            else if (bDoingZRotation)
            {
                // Only horizontal motion turns about Z.
                XDelta = XPos - LastXPos;
                LastXPos = XPos;

                this.currentDatalyzerConfig.CameraInfo1.ZRotation += XDelta;
                if (this.currentDatalyzerConfig.CameraInfo1.ZRotation < 0) this.currentDatalyzerConfig.CameraInfo1.ZRotation += 360.0;
                if (this.currentDatalyzerConfig.CameraInfo1.ZRotation >= 360) this.currentDatalyzerConfig.CameraInfo1.ZRotation -= 360.0;
            }
            else if (bDoingReferenceGridZoom)
            {
                XDelta = XPos - LastXPos;
                YDelta = YPos - LastYPos;
                LastXPos = XPos;
                LastYPos = YPos;

                // Each pixel of vertical drag changes the visible range by VisibleGridCounts / 20,
                // or 5% of its current size: dragging down 1 pixel from 100 gives 105. The result
                // is clamped to the configured minimum and maximum.
                double NewVisibleGridCounter = this.currentDatalyzerConfig.VisibleGridCounts + YDelta * this.currentDatalyzerConfig.VisibleGridCounts / MAX_ZOOM_COUNTS;

                if (NewVisibleGridCounter < this.currentDatalyzerConfig.VisibleGridCountsMin) NewVisibleGridCounter = this.currentDatalyzerConfig.VisibleGridCountsMin;
                if (NewVisibleGridCounter > this.currentDatalyzerConfig.VisibleGridCountsMax) NewVisibleGridCounter = this.currentDatalyzerConfig.VisibleGridCountsMax;

                this.currentDatalyzerConfig.VisibleGridCounts = NewVisibleGridCounter;
            }
            else if (bDoingOffset)
            {
                XDelta = XPos - LastXPos;
                YDelta = YPos - LastYPos;
                LastXPos = XPos;
                LastYPos = YPos;

                // Dragging up raises the offset: 10 pixels up (YDelta -10) at VisibleGridCounts
                // 100 adds 50. The result is clamped to ±VisibleGridCountsMax.
                double NewRefGridOffset = this.currentDatalyzerConfig.ReferenceGridOffset + (-YDelta * this.currentDatalyzerConfig.VisibleGridCounts / MAX_ZOOM_COUNTS);
                if (NewRefGridOffset < -this.currentDatalyzerConfig.VisibleGridCountsMax) NewRefGridOffset = -this.currentDatalyzerConfig.VisibleGridCountsMax;
                if (NewRefGridOffset > this.currentDatalyzerConfig.VisibleGridCountsMax) NewRefGridOffset = this.currentDatalyzerConfig.VisibleGridCountsMax;

                this.currentDatalyzerConfig.ReferenceGridOffset = NewRefGridOffset;
            }
            else if (bDoingXYFocalPosition)
            {
                XDelta = XPos - LastXPos;
                YDelta = YPos - LastYPos;
                LastXPos = XPos;
                LastYPos = YPos;

                if (XDelta != 0)
                {
                    // Horizontal drag subtracts XDelta / 200 from X and vertical drag adds YDelta
                    // / 200 to Y, so 200 pixels move one unit, half of the -1..1 range.
                    this.currentDatalyzerConfig.FocalPosition1.X -= XDelta / 200.0;
                    if (this.currentDatalyzerConfig.FocalPosition1.X < -1.0) this.currentDatalyzerConfig.FocalPosition1.X = -1.0;
                    if (this.currentDatalyzerConfig.FocalPosition1.X > 1.0) this.currentDatalyzerConfig.FocalPosition1.X = 1.0;
                }
                if (YDelta != 0)
                {
                    this.currentDatalyzerConfig.FocalPosition1.Y += YDelta / 200.0;
                    if (this.currentDatalyzerConfig.FocalPosition1.Y < -1.0) this.currentDatalyzerConfig.FocalPosition1.Y = -1.0;
                    if (this.currentDatalyzerConfig.FocalPosition1.Y > 1.0) this.currentDatalyzerConfig.FocalPosition1.Y = 1.0;
                }
            }
            else if (bDoingZFocalPosition)
            {
                YDelta = YPos - LastYPos;
                LastYPos = YPos;

                // Dragging down lowers Z.
                this.currentDatalyzerConfig.FocalPosition1.Z -= YDelta / 200.0;
                if (this.currentDatalyzerConfig.FocalPosition1.Z < -1.0) this.currentDatalyzerConfig.FocalPosition1.Z = -1.0;
                if (this.currentDatalyzerConfig.FocalPosition1.Z > 1.0) this.currentDatalyzerConfig.FocalPosition1.Z = 1.0;
            }
        }

        /// <summary>
        /// Starts a drag or acts on cells, by button, modifier and projection. Left: Ctrl gives XY
        /// rotation in ortho (unless locked) or reference zoom in perspective; Alt toggles the cell
        /// under the cursor; Shift moves the XY focal point (unless locked); plain gives reference
        /// zoom in ortho or XY rotation in perspective. Right: Ctrl gives Z rotation in ortho
        /// (unless locked) or offset in perspective; Shift moves the Z focal point (unless locked);
        /// Alt clears the selection; plain gives offset in ortho or Z rotation in perspective.
        /// </summary>
        private void openGLControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Point ScreenPos = e.GetPosition(this.openGLControl);

            XPos = (int)ScreenPos.X;
            YPos = (int)ScreenPos.Y;

            // The left button is ignored while a Z rotation runs, and the right button below while
            // an XY rotation runs, so the two rotations cannot both be active.
            if (e.LeftButton == MouseButtonState.Pressed && !bDoingZRotation)
            {
                LastXPos = XPos;
                LastYPos = YPos;

                // Capturing the mouse keeps MouseMove and MouseUp arriving while the pointer is
                // outside the control.
                if (!this.openGLControl.IsMouseCaptured) this.openGLControl.CaptureMouse();

                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (this.currentDatalyzerConfig.bOrthoProjectionOn)
                    {
                        if (!this.currentDatalyzerConfig.bLockAspectToWindow) bDoingXYRotation = true;
                    }
                    else
                    {
                        bDoingReferenceGridZoom = true;
                    }
                }
                else if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                {
                    // Picking reads the grid, the layout and the maps, so it runs under
                    // GridDataLock. The return on a miss leaves the whole handler, skipping the
                    // right-button checks.
                    lock (this.GridDataLock)
                    {
                        System.Drawing.Point Cell = this.GetCellFromPosition(new System.Drawing.Point(XPos, YPos));
                        if (Cell.X < 0 || Cell.Y < 0) return;

                        if (this.selectedCells.Contains(Cell)) this.selectedCells.Remove(Cell);
                        else this.selectedCells.Add(Cell);
                        // Listeners receive the live selection list.
                        this.OnSelectedCellsChanged.Invoke(this.selectedCells);
                    }
                }
                else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    if (!this.currentDatalyzerConfig.bLockAspectToWindow)
                    {
                        bDoingXYFocalPosition = true;
                        // With auto markers on, the focal markers show only for the length of the
                        // drag; MouseUp hides them again.
                        if (this.currentDatalyzerConfig.bAutoFocalPositionMarkers)
                        {
                            this.currentDatalyzerConfig.bShowFocalPositionMarkers = true;
                        }
                    }
                }
                else
                {
                    if (this.currentDatalyzerConfig.bOrthoProjectionOn)
                    {
                        bDoingReferenceGridZoom = true;
                    }
                    else
                    {
                        bDoingXYRotation = true;
                    }
                }
            }

            if (e.RightButton == MouseButtonState.Pressed && !bDoingXYRotation)
            {
                LastXPos = XPos;
                LastYPos = YPos;

                if (!this.openGLControl.IsMouseCaptured) this.openGLControl.CaptureMouse();

                if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                {
                    if (this.currentDatalyzerConfig.bOrthoProjectionOn)
                    {
                        if (!this.currentDatalyzerConfig.bLockAspectToWindow) bDoingZRotation = true;
                    }
                    else
                    {
                        bDoingOffset = true;
                    }
                }
                else if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                {
                    if (!this.currentDatalyzerConfig.bLockAspectToWindow)
                    {
                        bDoingZFocalPosition = true;
                        if (this.currentDatalyzerConfig.bAutoFocalPositionMarkers)
                        {
                            this.currentDatalyzerConfig.bShowFocalPositionMarkers = true;
                        }
                    }
                }
                else if (Keyboard.IsKeyDown(Key.LeftAlt) || Keyboard.IsKeyDown(Key.RightAlt))
                {
                    // Clearing takes the lock because RenderScene reads the list. No event is
                    // raised when the list was already empty.
                    lock (this.GridDataLock)
                    {
                        if (this.selectedCells.Count != 0)
                        {
                            this.selectedCells.Clear();
                            this.OnSelectedCellsChanged.Invoke(this.selectedCells);
                        }
                    }
                }
                else
                {
                    if (this.currentDatalyzerConfig.bOrthoProjectionOn)
                    {
                        bDoingOffset = true;
                    }
                    else
                    {
                        bDoingZRotation = true;
                    }
                }
            }
        }

        /// <summary>
        /// Ends only the drags the released button started: the left button ends XY rotation,
        /// reference zoom and XY focal moves; the right ends Z rotation, offset and Z focal moves.
        /// Capture is released if it is still held.
        /// </summary>
        private void openGLControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Released)
            {
                if (bDoingXYRotation)
                {
                    if (this.openGLControl.IsMouseCaptured) this.openGLControl.ReleaseMouseCapture();
                    bDoingXYRotation = false;
                }
                if (bDoingReferenceGridZoom)
                {
                    if (this.openGLControl.IsMouseCaptured) this.openGLControl.ReleaseMouseCapture();
                    bDoingReferenceGridZoom = false;
                }
                if (bDoingXYFocalPosition)
                {
                    if (this.openGLControl.IsMouseCaptured) this.openGLControl.ReleaseMouseCapture();
                    bDoingXYFocalPosition = false;
                    if (this.currentDatalyzerConfig.bAutoFocalPositionMarkers)
                    {
                        this.currentDatalyzerConfig.bShowFocalPositionMarkers = false;
                    }
                }
            }
            if (e.RightButton == MouseButtonState.Released)
            {
                if (bDoingZRotation)
                {
                    if (this.openGLControl.IsMouseCaptured) this.openGLControl.ReleaseMouseCapture();
                    bDoingZRotation = false;
                }
                if (bDoingOffset)
                {
                    if (this.openGLControl.IsMouseCaptured) this.openGLControl.ReleaseMouseCapture();
                    bDoingOffset = false;
                }
                if (bDoingZFocalPosition)
                {
                    if (this.openGLControl.IsMouseCaptured) this.openGLControl.ReleaseMouseCapture();
                    bDoingZFocalPosition = false;
                    if (this.currentDatalyzerConfig.bAutoFocalPositionMarkers)
                    {
                        this.currentDatalyzerConfig.bShowFocalPositionMarkers = false;
                    }
                }
            }
        }

        /// <summary>
        /// Detaches from the view model so its events no longer call into this view. The config
        /// object taken in OnLoaded stays in use.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (_viewModel != null)
            {
                _viewModel.GridValuesChanged -= this.UpdateGridData;
                _viewModel.ConfigChanged -= this.RefreshView;

            }
            _viewModel = null;

        }

        /// <summary>
        /// Adopts the view model's config object as this view's own, so both see the same settings,
        /// and subscribes to its grid and config events. The window's Closing handler is removed
        /// before it is added, so repeated Loaded events leave a single subscription.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            _viewModel = this.DataContext as DatalyzerViewModel;
            if (_viewModel != null)
            {
                this.currentDatalyzerConfig = _viewModel.datalyzer.datalyzerConfig;

                _viewModel.GridValuesChanged += this.UpdateGridData;
                _viewModel.ConfigChanged += this.RefreshView;

            }
            var os = this.openGLControl.OpenGL;

            var win = Window.GetWindow(this);
            win.Closing -= ParentWindow_Closing;
            win.Closing += ParentWindow_Closing;
        }

        /// <summary>
        /// Shuts down the data pipes and the GL render context when the hosting window closes.
        /// </summary>
        private void ParentWindow_Closing(object sender, CancelEventArgs e)
        {
            // The receivers stop first, as their packets are passed on through the senders.
            if (GridDataPipe_Receiver1 != null) GridDataPipe_Receiver1.Dispose();
            if (ContactDataPipe_Receiver1 != null) ContactDataPipe_Receiver1.Dispose();
            if (GridDataPipe_Sender1 != null) GridDataPipe_Sender1.Dispose();
            if (ContactDataPipe_Sender1 != null) ContactDataPipe_Sender1.Dispose();

            // The render context provider is released through IDisposable once the pipes are
            // closed.
            if (this.openGL != null && this.openGL.RenderContextProvider != null)
            {
                ((IDisposable)this.openGL.RenderContextProvider).Dispose();
            }
        }
        #endregion WPF Control Code
    }
}
