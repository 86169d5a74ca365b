/*
 * Holds the settings for a 3D position overlay as plain public fields, with Point3D as the vector
 * type used for the overlay offsets. The config constructor gives every field a default, so a new
 * instance is usable without further setup. Both classes are marked Serializable and keep a public
 * parameterless constructor for serializers that need one.
 */
using System;

namespace __GLPositionDisplayOverlay
{
    /// <summary>
    /// A point or vector in 3D; the difference of two points is the vector between them.
    /// </summary>
    [Serializable]
    public class Point3D
    {
        public double X;
        public double Y;
        public double Z;

        /// <summary>
        /// Leaves X, Y and Z at their default of 0.0, so a Point3D made this way is the origin.
        /// </summary>
        public Point3D()
        {
        }

        /// <summary>
        /// The parameters have the same names as the fields, so the fields must be reached through
        /// this.
        /// </summary>
        public Point3D(double X, double Y, double Z)
        {
            this.X = X;
            this.Y = Y;
            this.Z = Z;
        }

        /// <summary>
        /// Subtracts component by component and returns a new Point3D, leaving both operands
        /// unchanged; for example (5, 3, 1) - (2, 1, 1) gives (3, 2, 0). A null operand throws
        /// NullReferenceException.
        /// </summary>
        public static Point3D operator -(Point3D a, Point3D b)
        {
            return new Point3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }
    }

    /// <summary>
    /// What the position overlay draws and how; public fields so XmlSerializer can read and write
    /// it with the Datalyzer config.
    /// </summary>
    [Serializable]
    public class GLPositionDisplayOverlayConfig
    {
        public bool OverlayEnabled;
        public Point3D OverlayOffsets;
        public int MaxPositions;

        public bool bShowPoints;
        public bool bShowAllPoints;
        public float PointSize;

        public bool bShowLines;
        public bool bShowAllLines;
        public float LineSize;

        public bool bShowReticles;
        public float ReticleLineSize;

        public bool bShowQuads;
        public bool bShowAllQuads;
        public bool bBlendQuadSurfaceNormals;

        public bool bShowReferencePlane;
        public bool bShowReferencePlaneTexture;
        public bool bShowReferencePlaneBorder;
        public string ReferencePlaneTexturePath;
        public int ReferencePlaneColorARGB;
        public double ReferencePlaneZOffset;

        public bool bFlipXAxis;
        public bool bFlipYAxis;
        public bool bFlipZAxis;

        public GLPositionDisplayOverlayConfig()
        {
            OverlayEnabled = true;
            // Starts as a zero offset rather than null, so code can read its X, Y and Z without a
            // null check.
            OverlayOffsets = new Point3D();
            MaxPositions = 100;
            bShowPoints = true;
            bShowAllPoints = false;
            PointSize = 4.0f;
            bShowLines = true;
            bShowAllLines = false;
            LineSize = 2.0f;
            bShowReticles = true;
            ReticleLineSize = 2.0f;
            bShowQuads = false;
            bShowAllQuads = false;
            bBlendQuadSurfaceNormals = true;
            bShowReferencePlane = false;
            bShowReferencePlaneTexture = false;
            bShowReferencePlaneBorder = true;
            // Null means no texture path has been set.
            ReferencePlaneTexturePath = null;
            // Stores the colour as one packed ARGB int; opaque white is 0xFFFFFFFF, which as a
            // signed int is -1.
            ReferencePlaneColorARGB = System.Drawing.Color.White.ToArgb();
            ReferencePlaneZOffset = 0.0;
            bFlipXAxis = false;
            bFlipYAxis = false;
            bFlipZAxis = false;
        }
    }
}
