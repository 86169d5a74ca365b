// Stand-in for SharpGL's OpenGL class: the GL calls the Datalyzer makes. They draw nothing; texture names are kept.
using System;
using System.Collections.Generic;
using SharpGL.Enumerations;

namespace SharpGL
{
    /// <summary>
    /// OpenGL entry points and constants used by the Datalyzer view and its overlays. No render
    /// context stands behind it, so the calls draw nothing; texture names are handed out and kept.
    /// </summary>
    public class OpenGL
    {
        /// <summary>
        /// IsTexture gives 1 for any name GenTextures handed out and DeleteTextures has not
        /// removed, even one that was never bound; real OpenGL gives 0 for a generated name until
        /// it is first bound with BindTexture.
        /// </summary>
        public const uint GL_POINTS = 0x0000;
        public const uint GL_LINES = 0x0001;
        public const uint GL_LINE_LOOP = 0x0002;
        public const uint GL_QUADS = 0x0007;
        public const uint GL_POLYGON = 0x0009;
        public const uint GL_POINT_BIT = 0x00000002;
        public const uint GL_LINE_BIT = 0x00000004;
        public const uint GL_POLYGON_BIT = 0x00000008;
        public const uint GL_DEPTH_BUFFER_BIT = 0x00000100;
        public const uint GL_COLOR_BUFFER_BIT = 0x00004000;
        public const uint GL_CLIENT_PIXEL_STORE_BIT = 0x00000001;
        public const uint GL_SRC_ALPHA = 0x0302;
        public const uint GL_ONE_MINUS_SRC_ALPHA = 0x0303;
        public const uint GL_FRONT = 0x0404;
        public const uint GL_BACK = 0x0405;
        public const uint GL_FRONT_AND_BACK = 0x0408;
        public const uint GL_CW = 0x0900;
        public const uint GL_CCW = 0x0901;
        public const uint GL_POINT_SMOOTH = 0x0B10;
        public const uint GL_LINE_SMOOTH = 0x0B20;
        public const uint GL_CULL_FACE = 0x0B44;
        public const uint GL_LIGHTING = 0x0B50;
        public const uint GL_LIGHT_MODEL_TWO_SIDE = 0x0B52;
        public const uint GL_COLOR_MATERIAL = 0x0B57;
        public const uint GL_DEPTH_TEST = 0x0B71;
        public const uint GL_BLEND = 0x0BE2;
        public const uint GL_UNPACK_ALIGNMENT = 0x0CF5;
        public const uint GL_TEXTURE_2D = 0x0DE1;
        public const uint GL_AMBIENT = 0x1200;
        public const uint GL_DIFFUSE = 0x1201;
        public const uint GL_POSITION = 0x1203;
        public const uint GL_UNSIGNED_BYTE = 0x1401;
        public const uint GL_MODELVIEW = 0x1700;
        public const uint GL_PROJECTION = 0x1701;
        public const uint GL_RGBA = 0x1908;
        public const uint GL_LINE = 0x1B01;
        public const uint GL_FILL = 0x1B02;
        public const uint GL_LINEAR = 0x2601;
        public const uint GL_TEXTURE_MAG_FILTER = 0x2800;
        public const uint GL_TEXTURE_MIN_FILTER = 0x2801;
        public const uint GL_LIGHT0 = 0x4000;
        public const uint GL_AMBIENT_AND_DIFFUSE = 0x1602;
        public const uint GL_BGR = 0x80E0;
        public const uint GL_BGR_EXT = 0x80E0;

        private readonly HashSet<uint> textures = new HashSet<uint>();
        private uint nextTexture = 1;

        /// <summary>
        /// The window's render context; null here, as no context is made.
        /// </summary>
        public IDisposable RenderContextProvider { get; private set; }

        public void GenTextures(int n, uint[] textureNames)
        {
            for (int i = 0; i < n; i++)
            {
                textureNames[i] = nextTexture++;
                textures.Add(textureNames[i]);
            }
        }
        public void DeleteTextures(int n, uint[] textureNames)
        {
            for (int i = 0; i < n; i++)
                textures.Remove(textureNames[i]);
        }
        public byte IsTexture(uint texture) { return (byte)(textures.Contains(texture) ? 1 : 0); }

        /// <summary>
        /// These drawing and state calls have empty bodies and reach no driver, so nothing is drawn
        /// and no GL error is ever set; only Begin, End and the three-argument Vertex are virtual,
        /// so a subclass can record them.
        /// </summary>
        public virtual void Begin(uint mode) { }
        public virtual void End() { }
        public virtual void Vertex(double x, double y, double z) { }
        public void Vertex(double x, double y) { Vertex(x, y, 0); }
        public void Color(double red, double green, double blue) { }
        public void Color(double red, double green, double blue, double alpha) { }
        public void Normal(double[] vector) { }
        public void TexCoord(double s, double t) { }
        public void Enable(uint cap) { }
        public void Disable(uint cap) { }
        public void Rotate(double angle, double x, double y, double z) { }
        public void Translate(double x, double y, double z) { }
        public void Scale(double x, double y, double z) { }
        public void PushMatrix() { }
        public void PopMatrix() { }
        public void PushAttrib(AttributeMask mask) { }
        public void PopAttrib() { }
        public void PushClientAttrib(uint mask) { }
        public void PopClientAttrib() { }
        public void PolygonMode(uint face, uint mode) { }
        public void FrontFace(uint mode) { }
        public void CullFace(uint mode) { }
        public void LineWidth(float width) { }
        public void PointSize(float size) { }
        public void BindTexture(uint target, uint texture) { }
        public void TexParameter(uint target, uint pname, float param) { }
        public void TexImage2D(uint target, int level, uint internalformat, int width, int height, int border, uint format, uint type, IntPtr pixels) { }
        public void PixelStore(uint pname, int param) { }
        public void ReadPixels(int x, int y, int width, int height, uint format, uint type, byte[] pixels) { }
        public void BlendFunc(uint sfactor, uint dfactor) { }
        public void Light(uint light, uint pname, float[] parameters) { }
        public void LightModel(uint pname, float param) { }
        public void ColorMaterial(uint face, uint mode) { }
        public void MatrixMode(uint mode) { }
        public void LoadIdentity() { }
        public void Ortho(double left, double right, double bottom, double top, double zNear, double zFar) { }
        public void Perspective(double fovy, double aspect, double zNear, double zFar) { }
        public void ClearColor(float red, float green, float blue, float alpha) { }
        public void Clear(uint mask) { }
        public void Flush() { }
    }
}

namespace SharpGL.Enumerations
{
    /// <summary>
    /// Attribute groups for PushAttrib.
    /// </summary>
    [Flags]
    public enum AttributeMask : uint
    {
        Point = OpenGL.GL_POINT_BIT,
        Line = OpenGL.GL_LINE_BIT,
        Polygon = OpenGL.GL_POLYGON_BIT
    }
}
