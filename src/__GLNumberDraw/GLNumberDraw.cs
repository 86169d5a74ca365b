using SharpGL;
using SharpGL.Enumerations;


namespace __GLNumberDraw
{
    /// <summary>
    /// The numeric values 0 to 2 are explicit, so they are stable if the enums are cast or stored
    /// as numbers.
    /// </summary>
    public enum GLNumberDraw_VertAlignment
    {
        Top = 0,
        Center = 1,
        Bottom = 2
    }

    public enum GLNumberDraw_HorzAlignment
    {
        Left = 0,
        Center = 1,
        Right = 2
    }

    /// <summary>
    /// Draws whole numbers as seven-segment digits in GL lines, one unit high and half a unit wide
    /// per digit, aligned around the origin; the caller scales and places them.
    /// </summary>
    public static class GLNumberDraw
    {
        const double DigitWidth = 0.5;
        const double DigitAdvance = 0.75;

        // Segments a..g as (x1, y1, x2, y2) in a digit cell with its lower left corner at 0, 0.
        static readonly double[,] Segments = {
            { 0, 1, DigitWidth, 1 }, { DigitWidth, 1, DigitWidth, 0.5 }, { DigitWidth, 0.5, DigitWidth, 0 },
            { 0, 0, DigitWidth, 0 }, { 0, 0.5, 0, 0 }, { 0, 1, 0, 0.5 }, { 0, 0.5, DigitWidth, 0.5 } };

        // Lit segments of the digits 0..9, bit 0 for segment a; the minus sign is segment g.
        static readonly int[] DigitSegments = { 0x3F, 0x06, 0x5B, 0x4F, 0x66, 0x6D, 0x7D, 0x07, 0x7F, 0x6F };
        const int MinusSegments = 0x40;

        public static void DrawNumber(OpenGL gl, int Number, double Z, GLNumberDraw_HorzAlignment HorzAlignment, GLNumberDraw_VertAlignment VertAlignment)
        {
            string Text = Number.ToString();
            double Width = (Text.Length - 1) * DigitAdvance + DigitWidth;
            double X = (HorzAlignment == GLNumberDraw_HorzAlignment.Left) ? 0 : (HorzAlignment == GLNumberDraw_HorzAlignment.Center) ? -Width / 2 : -Width;
            double Y = (VertAlignment == GLNumberDraw_VertAlignment.Bottom) ? 0 : (VertAlignment == GLNumberDraw_VertAlignment.Center) ? -0.5 : -1.0;

            gl.Begin(OpenGL.GL_LINES);
            foreach (char c in Text)
            {
                int Lit = (c == '-') ? MinusSegments : DigitSegments[c - '0'];
                for (int s = 0; s < 7; s++)
                {
                    if ((Lit & (1 << s)) != 0)
                    {
                        gl.Vertex(X + Segments[s, 0], Y + Segments[s, 1], Z);
                        gl.Vertex(X + Segments[s, 2], Y + Segments[s, 3], Z);
                    }
                }
                X += DigitAdvance;
            }
            gl.End();
        }
    }
}
