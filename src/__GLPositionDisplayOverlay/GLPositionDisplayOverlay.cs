/*
 * Keeps a history of positions for each position ID in normalized 0..1 coordinates and draws them
 * with SharpGL into a volume of given width, height and depth: dots, line segments, reticles on
 * the newest entry of each history, lit translucent quads and a reference plane that can carry a
 * bitmap texture. AddPositions copies each incoming PositionInfo, mirrors its normalized
 * coordinates according to the config's flip flags, and appends it to the list chosen by its
 * PositionID. It also records that ID in an insertion-order list, which is used to drop the oldest
 * entry once MaxPositions is reached. Render reads the same lists under the same lock and
 * multiplies normalized coordinates by the volume sizes, so positions can be fed from another
 * thread while a frame is drawn. Render and UpdateReferencePlaneTexture issue GL calls on the
 * OpenGL object given at construction, so its context must be current when they run.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using SharpGL;
using SharpGL.Enumerations;
using __GLNumberDraw;
using __GLRegularPolygon;


namespace __GLPositionDisplayOverlay
{
    /// <summary>
    /// Bound to one GL interface for life: CurrentOpenGLControl is set only in the constructor, and
    /// the texture name this object creates belongs to that context.
    /// </summary>
    public class GLPositionDisplayOverlay
    {
        /// <summary>
        /// Active settings, read on every add and every render and replaced by SetConfigData.
        /// </summary>
        GLPositionDisplayOverlayConfig GLPositionDisplayOverlayConfig1;

        int NumPositionLists;                                               // Number of lists of PositionInfo objects
        /// <summary>
        /// Indexed by PositionID; each list is appended in arrival order, so index 0 is its oldest
        /// entry and the last index its newest, which Render uses for reticles and non-persistent
        /// lines.
        /// </summary>
        List <PositionInfo> [] PositionInfoList;                            // Array of PositionInfo lists
        /// <summary>
        /// Guards PositionInfoList and PositionOrderList together; AddPositions, ClearAllPositions
        /// and Render all hold it while touching either.
        /// </summary>
        object PositionInfoListLock;
        /// <summary>
        /// One PositionID per stored entry, in arrival order across all lists, so its count equals
        /// the total stored and its first item names the list whose front entry is oldest overall;
        /// e.g. adds with IDs 2, 0, 2 give [2, 0, 2].
        /// </summary>
        List <int> PositionOrderList;
        /// <summary>
        /// Single-slot array because GenTextures and DeleteTextures read and fill arrays of names;
        /// 0 means no texture has been generated.
        /// </summary>
        uint [] ReferencePlaneTexture = new uint [1];                       // Kind of a hack (but safer), this is an OpenGL texture handle
        /// <summary>
        /// The loaded bitmap and its locked pixel data are kept while the texture exists and are
        /// unlocked and disposed at the start of the next UpdateReferencePlaneTexture call.
        /// </summary>
        Bitmap ReferencePlaneBitmap;
        BitmapData ReferencePlaneBitmapData;

        /// <summary>
        /// GL interface used for all drawing and texture calls; never reassigned after
        /// construction.
        /// </summary>
        OpenGL CurrentOpenGLControl;

        /// <summary>
        /// Chooses which volume extent, width or height, the reticle ring and crosshair ratios are
        /// multiplied by.
        /// </summary>
        [Serializable]
        public enum ReticleSizingDimension { Width, Height };

        /// <summary>
        /// One sample for a position ID with its own styling; AddPositions stores copies, never the
        /// caller's instance, and Render scales the Normalized* points by the volume sizes, so 0
        /// and 1 map to the volume edges.
        /// </summary>
        [Serializable]
        public class PositionInfo
        {
            /// <summary>
            /// Also the index into PositionInfoList; AddPositions drops entries whose ID is not
            /// less than the number of lists.
            /// </summary>
            public int PositionID;                                          // position display id
            public Point3D Position;                                        // position coordinates
            /// <summary>
            /// Fraction of the volume on each axis; e.g. (0.5, 0.25, 1) in a 200 by 100 by 50
            /// volume is drawn at (100, 25, 50).
            /// </summary>
            public Point3D NormalizedPosition;
            public int PositionLifespan;

            // reticle properties
            public bool bShowReticleRing;                                   // if true, the ring will be drawn
            public bool bShowReticleCrosshair;
            public bool bShowReticleZIndicator;
            public Color ReticleColor;                            // reticle color
            public ReticleSizingDimension ReticleSizeDimension;             // sets the reticle to be dependend on volume width or height.
            /// <summary>
            /// E.g. a ring ratio of 0.02 with Width sizing in a 200-wide volume gives a ring size
            /// of 4 units.
            /// </summary>
            public double ReticleRingSizeRatio;                             // sizing of reticle parts relative to volume size of the depending dimension
            public double ReticleLineSizeRatio;
            public bool bReticleRingFill;                                   // if true the reticle is filled

            // text for HUD
            public string Text;                                             // If NULL, no text
            public Color TextColor;                               // text color
            public int TextHeight;

            // dots
            public bool bShowDots;
            public Color DotColor;

            // lines
            public bool bShowLines;
            /// <summary>
            /// When false, Render draws the line only while this is the newest entry of its list,
            /// and it clears bShowLines the first time it visits the entry.
            /// </summary>
            public bool bLinesPersist;
            public Color LinePositionColor;
            public Color LineEndPositionColor;
            /// <summary>
            /// Other end of the line segment, in the same normalized units as NormalizedPosition.
            /// </summary>
            public Point3D NormalizedLineEndPosition;
            
            // quad
            public bool bShowQuad;
            /// <summary>
            /// When false, the quad is drawn on one Render pass and bShowQuad is then cleared.
            /// </summary>
            public bool bQuadPersists;
            /// <summary>
            /// Corners in order 0..3; Render takes the edges 0 to 1 and 0 to 3 for the face normal,
            /// so the winding decides which way the normal points.
            /// </summary>
            public Point3D [] NormalizedQuadPositions;
            /// <summary>
            /// One color per corner; the default alpha of 127 makes quads half transparent under
            /// the blending Render enables for them.
            /// </summary>
            public Color [] QuadPositionColors;

            // axis flipping
            public bool bFlipXAxis;
            public bool bFlipYAxis;
            public bool bFlipZAxis;
            
            /// <summary>
            /// Defaults turn on ring, crosshair, Z indicator, dots, lines and quads, with every
            /// point at the origin and four quad corners allocated so the copy constructor and
            /// Render can index 0..3.
            /// </summary>
            public PositionInfo()
            {
                // position
                PositionID = 0;
                Position = new Point3D ();
                NormalizedPosition = new Point3D ();
                PositionLifespan = -1;

                // reticle
                bShowReticleRing = true;
                bShowReticleCrosshair = true;
                bShowReticleZIndicator = true;
                ReticleColor = Color.LimeGreen;
                ReticleSizeDimension = ReticleSizingDimension.Width;
                ReticleRingSizeRatio = 0.02;
                ReticleLineSizeRatio = 0.03;
                bReticleRingFill = false;

                // text
                Text = null;
                TextColor = Color.White;
                TextHeight = 6;

                // dots
                bShowDots = true;
                DotColor = Color.LightGray;
                
                // lines
                bShowLines = true;
                bLinesPersist = false;
                LinePositionColor = Color.Red;
                LineEndPositionColor = Color.Blue;
                NormalizedLineEndPosition = new Point3D ();

                // quads
                bShowQuad = true;
                bQuadPersists = true;
                QuadPositionColors = new Color [] { Color.FromArgb (127, Color.Green),
                                                    Color.FromArgb (127, Color.Blue),
                                                    Color.FromArgb (127, Color.Red),
                                                    Color.FromArgb (127, Color.Yellow)};
                // Four separate points, so flipping or editing one corner leaves the others as
                // they were.
                NormalizedQuadPositions = new Point3D [4];
                for (int c = 0; c < 4; c++)
                    NormalizedQuadPositions[c] = new Point3D ();
            }

            // Copy constructor
            public PositionInfo(PositionInfo PositionInfoIn)
            {
                // position
                PositionID = PositionInfoIn.PositionID;
                // New points are built from the coordinates instead of sharing the input's, so
                // ProcessAxisFlips on the stored copy leaves the caller's object unchanged.
                Position = new Point3D(PositionInfoIn.Position.X, PositionInfoIn.Position.Y, PositionInfoIn.Position.Z);
                NormalizedPosition = new Point3D(PositionInfoIn.NormalizedPosition.X, PositionInfoIn.NormalizedPosition.Y, PositionInfoIn.NormalizedPosition.Z);       // position

                // reticle
                bShowReticleRing = PositionInfoIn.bShowReticleRing;
                bShowReticleCrosshair = PositionInfoIn.bShowReticleCrosshair;
                bShowReticleZIndicator = PositionInfoIn.bShowReticleZIndicator;
                ReticleColor = PositionInfoIn.ReticleColor;
                ReticleSizeDimension = PositionInfoIn.ReticleSizeDimension;
                ReticleRingSizeRatio = PositionInfoIn.ReticleRingSizeRatio;
                ReticleLineSizeRatio = PositionInfoIn.ReticleLineSizeRatio;
                bReticleRingFill = PositionInfoIn.bReticleRingFill;

                // text
                Text = PositionInfoIn.Text == null ? null : new String (PositionInfoIn.Text.ToCharArray ());
                TextColor = PositionInfoIn.TextColor;
                TextHeight = PositionInfoIn.TextHeight;
             
                // dots
                bShowDots = PositionInfoIn.bShowDots;
                DotColor = PositionInfoIn.DotColor;

                // lines
                bShowLines = PositionInfoIn.bShowLines;
                bLinesPersist = PositionInfoIn.bLinesPersist;
                LinePositionColor = PositionInfoIn.LinePositionColor;
                LineEndPositionColor = PositionInfoIn.LineEndPositionColor;
                NormalizedLineEndPosition = new Point3D (PositionInfoIn.NormalizedLineEndPosition.X,
                                                PositionInfoIn.NormalizedLineEndPosition.Y,
                                                PositionInfoIn.NormalizedLineEndPosition.Z);       // position

                // quad
                bShowQuad = PositionInfoIn.bShowQuad;
                bQuadPersists = PositionInfoIn.bQuadPersists;
                // The input must have at least four quad corners and four colors; fewer throws
                // IndexOutOfRangeException in the loop below.
                NormalizedQuadPositions = new Point3D [4];
                QuadPositionColors = new Color [4];
                for (int c = 0; c < 4; c++)
                {
                    NormalizedQuadPositions[c] = new Point3D (PositionInfoIn.NormalizedQuadPositions[c].X,
                                                    PositionInfoIn.NormalizedQuadPositions[c].Y,
                                                    PositionInfoIn.NormalizedQuadPositions[c].Z);       // position
                    QuadPositionColors[c] = PositionInfoIn.QuadPositionColors[c];
                }
            }
        };
        /// <summary>
        /// Creates NumPositionListsIn empty lists, so valid PositionIDs run from 0 to
        /// NumPositionListsIn - 1; no GL calls are made here, so no texture exists until
        /// UpdateReferencePlaneTexture or SetConfigData runs.
        /// </summary>
        public GLPositionDisplayOverlay(int NumPositionListsIn, 
                                        OpenGL OpenGLControl, 
                                        GLPositionDisplayOverlayConfig GLPositionDisplayOverlayConfigIn)
        {
            NumPositionLists = NumPositionListsIn;

            // Create PositionInfoLists
            PositionInfoList = new List<PositionInfo> [NumPositionLists];
            PositionInfoListLock = new Object ();
            PositionOrderList = new List<int> ();
            GLPositionDisplayOverlayConfig1 = GLPositionDisplayOverlayConfigIn;
            CurrentOpenGLControl = OpenGLControl;

            for (int c = 0; c < NumPositionLists; c++)
            {
                PositionInfoList[c] = new List<PositionInfo> ();
            }
        }

        /// <summary>
        /// Replaces the settings and reloads the reference plane bitmap from the new
        /// ReferencePlaneTexturePath, which needs the GL context current; the bool from the reload
        /// is dropped. Flip flags only affect positions added afterwards, because flips are applied
        /// once, at add time.
        /// </summary>
        public void SetConfigData(GLPositionDisplayOverlayConfig GLPositionDisplayOverlayConfigIn)
        {
            GLPositionDisplayOverlayConfig1 = GLPositionDisplayOverlayConfigIn;
            UpdateReferencePlaneTexture (true);
        }

        /// <summary>
        /// The whole batch is processed under one lock, so a Render on another thread sees either
        /// none or all of it.
        /// </summary>
        public void AddPositions(List<PositionInfo> PositionList)
        {
            lock (PositionInfoListLock)
            {
                foreach (PositionInfo p in PositionList)
                {
                    // When MaxPositions is positive, the oldest stored position across all lists
                    // is dropped before each add that would go past it, so the total stays at most
                    // MaxPositions. Zero or a negative value means no cap.
                    if (GLPositionDisplayOverlayConfig1.MaxPositions > 0 && PositionOrderList.Count >= GLPositionDisplayOverlayConfig1.MaxPositions)
                    {
                        // The oldest entry overall is the front of the list named by
                        // PositionOrderList[0], because each list is appended in arrival order;
                        // e.g. MaxPositions 3 and order [1, 0, 1] removes list 1's first entry and
                        // leaves [0, 1].
                        PositionInfoList[PositionOrderList[0]].RemoveAt(0);
                        PositionOrderList.RemoveAt(0);
                    }

                    // IDs at or above the list count are skipped without making a copy.
                    if (p.PositionID < NumPositionLists)
                    {
                        // Copying first means flipping here and Render's clearing of bShowLines
                        // and bShowQuad act on the stored instance, not the caller's.
                        PositionInfo p1 = new PositionInfo (p);         // make a copy

                        // Check for flipping
                        ProcessAxisFlips (p1);

                        // Appending to both lists together keeps the order list's count equal to
                        // the stored total, which the eviction above depends on.
                        PositionInfoList[p.PositionID].Add(p1);
                        PositionOrderList.Add (p.PositionID);
                    }
                }
            }
        }

        /// <summary>
        /// Empties every list and the order list under the lock, so the two stay consistent and the
        /// next AddPositions starts with no eviction.
        /// </summary>
        public void ClearAllPositions()
        {
            lock (PositionInfoListLock)
            {
                PositionOrderList.Clear ();
                for (int c = 0; c < NumPositionLists; c++)
                    PositionInfoList[c].Clear();
            }
        }
        // Allows only a single reference texture to be loaded
        public bool UpdateReferencePlaneTexture(bool bEnabled)
        {
            // Releases any previous texture and bitmap first; then, when bEnabled is set, loads
            // the configured file into a new texture. Returns false only when the bitmap cannot be
            // opened, and true otherwise, including when bEnabled is false and nothing is loaded.
            OpenGL gl = CurrentOpenGLControl;

            gl.Enable (OpenGL.GL_TEXTURE_2D);

            // IsTexture guards the delete, so a first call with handle 0 deletes nothing.
            if (gl.IsTexture (ReferencePlaneTexture[0]) == 1)
            {
                gl.DeleteTextures (1, ReferencePlaneTexture);
                ReferencePlaneTexture[0] = 0;
            }

            // Unlock happens before Dispose because the locked data belongs to this bitmap.
            if (ReferencePlaneBitmapData != null)
            {
                ReferencePlaneBitmap.UnlockBits (ReferencePlaneBitmapData);
                ReferencePlaneBitmapData = null;
            }

            if (ReferencePlaneBitmap != null)
            {
                ReferencePlaneBitmap.Dispose ();
                ReferencePlaneBitmap = null;
            }

            if (bEnabled)
            {
                // Load the bitmap
                try
                {
                    // Any exception from the Bitmap constructor, such as a missing file or an
                    // unreadable format, ends here with false and leaves no bitmap or texture.
                    ReferencePlaneBitmap = new Bitmap (GLPositionDisplayOverlayConfig1.ReferencePlaneTexturePath);
                }
                catch (Exception )
                {
                    return false;           // Couldn't load the texture
                }

                // A new name is generated and bound so the TexImage2D and TexParameter calls below
                // apply to it.
                gl.GenTextures(1, ReferencePlaneTexture);
                gl.BindTexture(OpenGL.GL_TEXTURE_2D, ReferencePlaneTexture[0]);

                // Format24bppRgb stores each pixel as blue, green, red bytes, which is why the
                // upload names GL_BGR; GDI+ pads each row to a multiple of four bytes, matching
                // OpenGL's default unpack alignment of 4.
                ReferencePlaneBitmapData = ReferencePlaneBitmap.LockBits (new Rectangle (0, 0, ReferencePlaneBitmap.Width, ReferencePlaneBitmap.Height),
                            ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb);

                // Internal format 3 keeps three color components; only mipmap level 0 is uploaded,
                // so the min filter has to be a non-mipmap one such as GL_LINEAR for the texture
                // to be complete.
                gl.TexImage2D (OpenGL.GL_TEXTURE_2D, 0, 3, ReferencePlaneBitmap.Width, ReferencePlaneBitmap.Height, 0, OpenGL.GL_BGR, OpenGL.GL_UNSIGNED_BYTE,
                            ReferencePlaneBitmapData.Scan0);

                gl.TexParameter(OpenGL.GL_TEXTURE_2D, OpenGL.GL_TEXTURE_MIN_FILTER, OpenGL.GL_LINEAR);
                gl.TexParameter(OpenGL.GL_TEXTURE_2D, OpenGL.GL_TEXTURE_MAG_FILTER, OpenGL.GL_LINEAR);
            }

            // Texturing is turned off again here; Render enables it only around the reference
            // plane.
            gl.Disable (OpenGL.GL_TEXTURE_2D);

            return true;
        }

        
        /// <summary>
        /// Draws the layers in order: points, lines, reticles, quads, then the reference plane, all
        /// inside one matrix and attribute push and under the list lock. Non-persistent lines and
        /// quads are cleared as they are drawn, so each one appears on one pass only.
        /// </summary>
        public void Render(double VolumeWidth, double VolumeHeight, double VolumeDepth)
        {
            OpenGL gl = CurrentOpenGLControl;

            if (GLPositionDisplayOverlayConfig1.OverlayEnabled)
            {
                // Lighting is off for points, lines and reticles so their colors show as set; the
                // quad and plane sections enable it and turn it off again.
                gl.Disable (OpenGL.GL_LIGHTING);

                lock (PositionInfoListLock)
                {
                    gl.PushMatrix ();
                    // Saves point size, line width and polygon mode so the changes below are
                    // undone by PopAttrib; lighting, blending and texturing are not in these bits
                    // and are switched off by hand instead.
                    gl.PushAttrib((AttributeMask) (OpenGL.GL_POINT_BIT | OpenGL.GL_LINE_BIT | OpenGL.GL_POLYGON_BIT));

                    // Shifts every layer, the reference plane included, by the configured offsets.
                    gl.Translate(GLPositionDisplayOverlayConfig1.OverlayOffsets.X, GLPositionDisplayOverlayConfig1.OverlayOffsets.Y, GLPositionDisplayOverlayConfig1.OverlayOffsets.Z);

                    // Line mode stays in effect through the reticles; the quad and plane sections
                    // switch to fill.
                    gl.PolygonMode (OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_LINE);
                    

                    // Points
                    if (GLPositionDisplayOverlayConfig1.bShowPoints)
                    {
                        gl.PointSize (GLPositionDisplayOverlayConfig1.PointSize);
                        gl.Begin(OpenGL.GL_POINTS);
                        for (int i = 0; i < NumPositionLists; i++)
                        {
                            foreach (PositionInfo p1 in PositionInfoList[i])
                            {
                                // bShowAllPoints draws dots even for entries whose own bShowDots
                                // is false.
                                if (p1.bShowDots || GLPositionDisplayOverlayConfig1.bShowAllPoints)
                                {
                                    gl.Color (p1.DotColor.R / 255.0f, p1.DotColor.G / 255.0f, p1.DotColor.B / 255.0f, p1.DotColor.A / 255.0f);
                                    gl.Vertex(p1.NormalizedPosition.X * VolumeWidth, p1.NormalizedPosition.Y * VolumeHeight, p1.NormalizedPosition.Z * VolumeDepth);
                                }
                            }
                        }
                        gl.End();
                    }

                    // Lines
                    if (GLPositionDisplayOverlayConfig1.bShowLines)
                    {
                        gl.LineWidth(GLPositionDisplayOverlayConfig1.LineSize);
                        for (int i = 0; i < NumPositionLists; i++)
                        {
                            // GL_LINES takes vertex pairs, so each drawn entry adds exactly one
                            // segment from its position to its line end.
                            gl.Begin(OpenGL.GL_LINES);
                            for (int j = 0; j < PositionInfoList[i].Count; j++)
                            {
                                PositionInfo p1 = PositionInfoList[i][j];
                                if (p1.bShowLines || GLPositionDisplayOverlayConfig1.bShowAllLines)
                                {
                                    // A non-persistent entry is cleared on its first visit whether
                                    // or not it is drawn, so with non-persistent A, B and C in a
                                    // list only C's segment appears, once. bShowAllLines bypasses
                                    // the flag, so with it set the newest non-persistent segment
                                    // is drawn on every pass.
                                    if (!p1.bLinesPersist)
                                        p1.bShowLines = false;
                                    if (p1.bLinesPersist || j == PositionInfoList[i].Count()-1)
                                    {
                                        gl.Color (p1.LinePositionColor.R / 255.0f, p1.LinePositionColor.G / 255.0f, p1.LinePositionColor.B / 255.0f, p1.LinePositionColor.A / 255.0f);
                                        gl.Vertex(p1.NormalizedPosition.X * VolumeWidth, p1.NormalizedPosition.Y * VolumeHeight, p1.NormalizedPosition.Z * VolumeDepth);
                                        gl.Color (p1.LineEndPositionColor.R / 255.0f, p1.LineEndPositionColor.G / 255.0f, p1.LineEndPositionColor.B / 255.0f, p1.LineEndPositionColor.A / 255.0f);
                                        gl.Vertex(p1.NormalizedLineEndPosition.X * VolumeWidth, p1.NormalizedLineEndPosition.Y * VolumeHeight, p1.NormalizedLineEndPosition.Z * VolumeDepth);
                                    }
                                }
                            }
                            gl.End();
                        }
                    }

                    // Reticles
                    if (GLPositionDisplayOverlayConfig1.bShowReticles)
                    {
                        // Reticles mark only the newest entry in each non-empty list.
                        gl.LineWidth (GLPositionDisplayOverlayConfig1.ReticleLineSize);
                        for (int i = 0; i < NumPositionLists; i++)
                        {
                            if (PositionInfoList[i].Count > 0)
                            {
                                PositionInfo p = PositionInfoList [i][PositionInfoList[i].Count - 1];
                                gl.Color(p.ReticleColor.R / 255.0f, p.ReticleColor.G / 255.0f, p.ReticleColor.B / 255.0f, p.ReticleColor.A / 255.0f);
                                // Reticle Rings
                                if (p.bShowReticleRing)
                                {
                                    gl.PushMatrix();
                                    // After this translate the polygon helper draws around the
                                    // local origin, which is now the point; PopMatrix undoes the
                                    // shift before the crosshair.
                                    gl.Translate(p.NormalizedPosition.X * VolumeWidth, p.NormalizedPosition.Y * VolumeHeight, p.NormalizedPosition.Z * VolumeDepth);
                                    if (p.bReticleRingFill)
                                    {
                                        // Size is the ring ratio times width or height according
                                        // to ReticleSizeDimension, e.g. 0.02 × 200 = 4, with 60 as
                                        // the last argument.
                                        GLRegularPolygon.DrawRegularPolygonFill (gl, (float) p.ReticleRingSizeRatio * 
                                                (p.ReticleSizeDimension == ReticleSizingDimension.Width ? (float) VolumeWidth : (float) VolumeHeight), 60);
                                    }
                                    else
                                    {
                                        GLRegularPolygon.DrawRegularPolygonOutline (gl, (float) p.ReticleRingSizeRatio * 
                                                (p.ReticleSizeDimension == ReticleSizingDimension.Width ? (float) VolumeWidth : (float) VolumeHeight), 60);
                                    }
                                    gl.PopMatrix();
                                }
                                if (p.bShowReticleCrosshair)
                                {
                                    gl.PushMatrix();
                                    gl.Begin(OpenGL.GL_LINES);
                                    // Two segments centred on the position, first along X and then
                                    // along Y, each reaching LineSizeRatio times the chosen
                                    // dimension each way; e.g. 0.03 in a 200-wide volume gives
                                    // arms of 6, so 12 units across. No arm is drawn along Z.
                                    gl.Vertex(p.NormalizedPosition.X * VolumeWidth - (float) p.ReticleLineSizeRatio * (p.ReticleSizeDimension == ReticleSizingDimension.Width ? 
                                        (float) VolumeWidth : (float) VolumeHeight),
                                        p.NormalizedPosition.Y * VolumeHeight,
                                        p.NormalizedPosition.Z * VolumeDepth);
                                    gl.Vertex(p.NormalizedPosition.X * VolumeWidth + (float) p.ReticleLineSizeRatio * (p.ReticleSizeDimension == ReticleSizingDimension.Width ? 
                                        (float) VolumeWidth : (float) VolumeHeight),
                                        p.NormalizedPosition.Y * VolumeHeight,
                                        p.NormalizedPosition.Z * VolumeDepth);
                                    gl.Vertex(p.NormalizedPosition.X * VolumeWidth, 
                                        p.NormalizedPosition.Y * VolumeHeight - (float) p.ReticleLineSizeRatio * (p.ReticleSizeDimension == ReticleSizingDimension.Width ? 
                                        (float) VolumeWidth : (float) VolumeHeight), 
                                        p.NormalizedPosition.Z * VolumeDepth);
                                    gl.Vertex(p.NormalizedPosition.X * VolumeWidth, 
                                        p.NormalizedPosition.Y * VolumeHeight + (float) p.ReticleLineSizeRatio * (p.ReticleSizeDimension == ReticleSizingDimension.Width ? 
                                        (float) VolumeWidth : (float) VolumeHeight), 
                                        p.NormalizedPosition.Z * VolumeDepth);

                                    gl.End();
                                    gl.PopMatrix();
                                }
                                if (p.bShowReticleZIndicator)
                                {
                                    gl.Begin(OpenGL.GL_LINES);
                                    // A line from the position straight down to z = 0 of the
                                    // overlay space, which is the reference plane's level before
                                    // its ReferencePlaneZOffset shift.
                                    gl.Vertex(p.NormalizedPosition.X * VolumeWidth, p.NormalizedPosition.Y * VolumeHeight, p.NormalizedPosition.Z * VolumeDepth);
                                    gl.Vertex(p.NormalizedPosition.X * VolumeWidth, p.NormalizedPosition.Y * VolumeHeight, 0 * VolumeDepth);
                                    gl.End();
                                }
                            }
                        }
                    }

                    // Quads
                    if (GLPositionDisplayOverlayConfig1.bShowQuads)
                    {
                        // Quads are filled, lit and alpha blended so their per-corner normals and
                        // half-transparent default colors take effect.
                        gl.PolygonMode (OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_FILL);
                        double [] SurfaceNormal = new double [3];
                        bool bSmoothEdges = true;

                        gl.Enable (OpenGL.GL_LIGHTING);
                        gl.Enable (OpenGL.GL_BLEND);
                        gl.BlendFunc (OpenGL.GL_SRC_ALPHA, OpenGL.GL_ONE_MINUS_SRC_ALPHA);
                        for (int i = 0; i < NumPositionLists; i++)
                        {
                            gl.Begin(OpenGL.GL_QUADS);
                            for (int j = 0; j < PositionInfoList[i].Count; j++)
                            {
                                PositionInfo p1 = PositionInfoList[i][j];
                                // New zero vectors for every entry: when blending is off, or a
                                // neighbour is missing at either end of the list, the zero adds
                                // nothing and the corner gets the plain face normal.
                                double[] v1 = new double [3];
                                double[] v2 = new double[3];
                                if (GLPositionDisplayOverlayConfig1.bBlendQuadSurfaceNormals)
                                {
                                    // Normal of the previous entry's quad, found the same way as
                                    // SurfaceNormal below; it is blended into corners 1 and 2.
                                    if (j > 0)
                                    {
                                        PositionInfo p2 = PositionInfoList[i][j - 1];
                                        Point3D V1 = p2.NormalizedQuadPositions[1] - p2.NormalizedQuadPositions[0];
                                        Point3D V2 = p2.NormalizedQuadPositions[3] - p2.NormalizedQuadPositions[0];
                                        v1[0] = (V1.Y * V2.Z) - (V1.Z * V2.Y);
                                        v1[1] = (V1.Z * V2.X) - (V1.X * V2.Z);
                                        v1[2] = (V1.X * V2.Y) - (V1.Y * V2.X);
                                        v1[0] = -v1[0]; v1[1] = -v1[1]; v1[2] = -v1[2];
                                        ReduceToUnit (ref v1);
                                    }

                                    // Normal of the next entry's quad, blended into corners 0 and
                                    // 3, so neighbouring quads in the list lean their corner
                                    // normals toward each other.
                                    if (j < PositionInfoList[i].Count - 1)
                                    {
                                        PositionInfo p2 = PositionInfoList[i][j + 1];
                                        Point3D V1 = p2.NormalizedQuadPositions[1] - p2.NormalizedQuadPositions[0];
                                        Point3D V2 = p2.NormalizedQuadPositions[3] - p2.NormalizedQuadPositions[0];
                                        v2[0] = (V1.Y * V2.Z) - (V1.Z * V2.Y);
                                        v2[1] = (V1.Z * V2.X) - (V1.X * V2.Z);
                                        v2[2] = (V1.X * V2.Y) - (V1.Y * V2.X);
                                        v2[0] = -v2[0]; v2[1] = -v2[1]; v2[2] = -v2[2];
                                       ReduceToUnit(ref v2);
                                    }
                                }

                                // Neighbour normals are worked out whether or not this quad or its
                                // neighbours are shown.
                                if (p1.bShowQuad || GLPositionDisplayOverlayConfig1.bShowAllQuads)
                                {
                                    // The face normal is the negated cross product of edges 0 to 1
                                    // and 0 to 3; e.g. corners (0,0,0), (1,0,0), (1,1,0), (0,1,0)
                                    // give (1,0,0) × (0,1,0) = (0,0,1), negated to (0,0,-1), the
                                    // direction the reference plane uses.
                                    Point3D V1 = p1.NormalizedQuadPositions[1] - p1.NormalizedQuadPositions[0];
                                    Point3D V2 = p1.NormalizedQuadPositions[3] - p1.NormalizedQuadPositions[0];
                                    SurfaceNormal[0] = (V1.Y * V2.Z) - (V1.Z * V2.Y);
                                    SurfaceNormal[1] = (V1.Z * V2.X) - (V1.X * V2.Z);
                                    SurfaceNormal[2] = (V1.X * V2.Y) - (V1.Y * V2.X);
                                    SurfaceNormal[0] = -SurfaceNormal[0]; SurfaceNormal[1] = -SurfaceNormal[1]; SurfaceNormal[2] = -SurfaceNormal[2];
                                    ReduceToUnit(ref SurfaceNormal);

                                    // Quads
                                    double[] v = new double [3];
                                    // Non-persistent quads are cleared here and drawn on this pass
                                    // only; unlike lines, they are not limited to the newest
                                    // entry.
                                    if (!p1.bQuadPersists)
                                        p1.bShowQuad = false;
                                    for (int Corner = 0; Corner < 4; Corner++)
                                    {
                                        if (Corner == 1 || Corner == 2)
                                        {
                                            v[0] = SurfaceNormal[0] + v1[0]; v[1] = SurfaceNormal[1] + v1[1]; v[2] = SurfaceNormal[2] + v1[2];
                                        }
                                        else if (Corner == 0 || Corner == 3)
                                        {
                                            v[0] = SurfaceNormal[0] + v2[0]; v[1] = SurfaceNormal[1] + v2[1]; v[2] = SurfaceNormal[2] + v2[2];
                                        }
                                        else
                                        {
                                            v[0] = SurfaceNormal[0]; v[1] = SurfaceNormal[1]; v[2] = SurfaceNormal[2];
                                        }
                                        // Renormalizes the sum so lighting sees a unit normal;
                                        // e.g. a face normal of (0,0,-1) plus a neighbour's
                                        // (0,0,-1) gives (0,0,-2), then (0,0,-1).
                                        ReduceToUnit(ref v);

                                        gl.Normal(v);
                                        gl.Color(p1.QuadPositionColors[Corner].R / 255.0f, p1.QuadPositionColors[Corner].G / 255.0f, p1.QuadPositionColors[Corner].B / 255.0f, p1.QuadPositionColors[Corner].A / 255.0f);
                                        gl.Vertex(p1.NormalizedQuadPositions[Corner].X * VolumeWidth, p1.NormalizedQuadPositions[Corner].Y * VolumeHeight, p1.NormalizedQuadPositions[Corner].Z * VolumeDepth);
                                    }
                                }
                            }
                            gl.End();
                        }
                        gl.Disable (OpenGL.GL_BLEND);
                        gl.Disable (OpenGL.GL_LIGHTING);
                    }

                    // Reference plane
                    if (GLPositionDisplayOverlayConfig1.bShowReferencePlane)
                    {
                        // The texture is enabled and bound only when the config asks for it;
                        // otherwise GL_TEXTURE_2D is not enabled here.
                        if (GLPositionDisplayOverlayConfig1.bShowReferencePlaneTexture && ReferencePlaneTexture != null)
                        {
                            gl.Enable (OpenGL.GL_TEXTURE_2D);
                            gl.BindTexture (OpenGL.GL_TEXTURE_2D, ReferencePlaneTexture[0]);
                        }

                        // The full 0..1 texture range, so the whole image stretches over the
                        // plane.
                        double TextureLocX = 0, TextureLocXMax = 1;
                        double TextureLocY = 0, TextureLocYMax = 1;

                        gl.PolygonMode (OpenGL.GL_FRONT_AND_BACK, OpenGL.GL_FILL);

                        bool bSmoothEdges = true;

                        gl.Enable (OpenGL.GL_LIGHTING);
                        gl.Enable (OpenGL.GL_BLEND);
                        gl.BlendFunc (OpenGL.GL_SRC_ALPHA, OpenGL.GL_ONE_MINUS_SRC_ALPHA);

                        // Now draw the Reference Plane
                        double[] v = new double[3];
                        // The plane normal points along -Z and is already unit length.
                        v[0] = 0; v[1] = 0; v[2] = -1;
                        ReduceToUnit(ref v);
                        // ReferencePlaneColorARGB is a packed ARGB int, so its alpha byte sets the
                        // plane's transparency under the blending above.
                        gl.Color (Color.FromArgb (GLPositionDisplayOverlayConfig1.ReferencePlaneColorARGB).R / 255.0f, 
                                  Color.FromArgb (GLPositionDisplayOverlayConfig1.ReferencePlaneColorARGB).G / 255.0f, 
                                  Color.FromArgb (GLPositionDisplayOverlayConfig1.ReferencePlaneColorARGB).B / 255.0f, 
                                  Color.FromArgb (GLPositionDisplayOverlayConfig1.ReferencePlaneColorARGB).A / 255.0f);

                        // Moves the plane, and the border after it, by a fraction of the depth;
                        // e.g. 0.5 with depth 50 puts it at z = 25. The shift lasts until the
                        // final PopMatrix.
                        gl.Translate (0.0, 0.0, GLPositionDisplayOverlayConfig1.ReferencePlaneZOffset * VolumeDepth);

                        gl.Begin(OpenGL.GL_QUADS);
                        gl.Normal(v);
                        if (ReferencePlaneTexture != null)
                            gl.TexCoord(TextureLocX, TextureLocYMax);
                        // Corner (0,0) gets t = 1 and (0, height) gets t = 0; LockBits rows start
                        // at the image top, which TexImage2D stores at t = 0, so the image is
                        // upright with its top at y = height.
                        gl.Vertex(0, 0, 0);
                        if (ReferencePlaneTexture != null)
                            gl.TexCoord (TextureLocXMax, TextureLocYMax);
                        gl.Vertex (VolumeWidth, 0, 0);
                        if (ReferencePlaneTexture != null)
                            gl.TexCoord (TextureLocXMax, TextureLocY);
                        gl.Vertex (VolumeWidth, VolumeHeight, 0);
                        if (ReferencePlaneTexture != null)
                            gl.TexCoord (TextureLocX, TextureLocY);
                        gl.Vertex (0, VolumeHeight, 0);


                        gl.End();

                        gl.Disable (OpenGL.GL_TEXTURE_2D);
                        gl.Disable (OpenGL.GL_BLEND);
                        gl.Disable (OpenGL.GL_LIGHTING);


                        // The border sits 0.1 units outside the plane on each side, at full
                        // opacity in the plane's color.
                        if (GLPositionDisplayOverlayConfig1.bShowReferencePlaneBorder)
                        {
                            // Draw border around reference plane
                            float lw = 0.1f;
                            gl.Color (Color.FromArgb (GLPositionDisplayOverlayConfig1.ReferencePlaneColorARGB).R / 255.0f, 
                                      Color.FromArgb (GLPositionDisplayOverlayConfig1.ReferencePlaneColorARGB).G / 255.0f, 
                                      Color.FromArgb (GLPositionDisplayOverlayConfig1.ReferencePlaneColorARGB).B / 255.0f, 
                                      1.0f);
                            gl.Begin(OpenGL.GL_LINE_LOOP);
                            gl.Vertex(0 - lw, 0 - lw, 0);
                            gl.Vertex(VolumeWidth + lw, 0 - lw, 0);
                            gl.Vertex(VolumeWidth + lw, VolumeHeight + lw, 0);
                            gl.Vertex(0 - lw, VolumeHeight + lw, 0);
                            gl.End();
                        }
                    }
                    

                    // Pops in reverse push order, restoring point size, line width, polygon mode
                    // and the matrix, including the overlay and plane translations.
                    gl.PopAttrib ();
                    gl.PopMatrix ();
                }
            }
        }

        
        /// <summary>
        /// Scales a 3-vector to length 1 in place, e.g. (3, 0, 4) becomes (0.6, 0, 0.8); a zero
        /// vector is divided by 1 and stays zero instead of becoming NaN.
        /// </summary>
        private void ReduceToUnit (ref double[] vector)
        {
            double length = Math.Sqrt (vector[0] * vector[0] + vector[1] * vector[1] + vector[2] * vector[2]);

            if (length == 0.0f)
                length = 1.0f;
            
            vector [0] = vector [0] / length;
            vector [1] = vector [1] / length;
            vector [2] = vector [2] / length;
        }
        
        /// <summary>
        /// Mirrors the normalized point, the line end and all four quad corners on each axis whose
        /// config flag is set, using 1 - v, so 0.2 becomes 0.8 and the 0..1 range maps onto itself.
        /// Position keeps the value it was given.
        /// </summary>
        private void ProcessAxisFlips (PositionInfo PositionInfoIn)
        {
            if (GLPositionDisplayOverlayConfig1.bFlipXAxis)
            {
                PositionInfoIn.NormalizedPosition.X = 1.0 - PositionInfoIn.NormalizedPosition.X;
                PositionInfoIn.NormalizedLineEndPosition.X = 1.0 - PositionInfoIn.NormalizedLineEndPosition.X;

                // Flip quads
                for (int c = 0; c < 4; c++)
                {
                    PositionInfoIn.NormalizedQuadPositions[c].X = 1.0 - PositionInfoIn.NormalizedQuadPositions[c].X;
                }
            }

            if (GLPositionDisplayOverlayConfig1.bFlipYAxis)
            {
                PositionInfoIn.NormalizedPosition.Y = 1.0 - PositionInfoIn.NormalizedPosition.Y;
                PositionInfoIn.NormalizedLineEndPosition.Y = 1.0 - PositionInfoIn.NormalizedLineEndPosition.Y;
                
                // Flip quads
                for (int c = 0; c < 4; c++)
                {
                    PositionInfoIn.NormalizedQuadPositions[c].Y = 1.0 - PositionInfoIn.NormalizedQuadPositions[c].Y;
                }
            }

            if (GLPositionDisplayOverlayConfig1.bFlipZAxis)
            {
                PositionInfoIn.NormalizedPosition.Z = 1.0 - PositionInfoIn.NormalizedPosition.Z;
                PositionInfoIn.NormalizedLineEndPosition.Z = 1.0 - PositionInfoIn.NormalizedLineEndPosition.Z;
                
                // Flip quads
                for (int c = 0; c < 4; c++)
                {
                    PositionInfoIn.NormalizedQuadPositions[c].Z = 1.0 - PositionInfoIn.NormalizedQuadPositions[c].Z;
                }
            }
        }
    };
}
