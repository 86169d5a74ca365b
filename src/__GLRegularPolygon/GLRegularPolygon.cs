/*
 * Draws a regular polygon whose corners lie on a circle of the given Radius, either filled as
 * GL_POLYGON or as a closed GL_LINE_LOOP outline, with both sharing one vertex loop.
 */
using System;
using SharpGL;

namespace __GLRegularPolygon
{
    /// <summary>
    /// Regular polygons centred on the origin in the XY plane, the first corner on +X.
    /// </summary>
    public static class GLRegularPolygon
    {
        public static void DrawRegularPolygonFill(OpenGL gl, float Radius, int NumSides)
        {
            DrawRegularPolygon(gl, OpenGL.GL_POLYGON, Radius, NumSides);
        }

        public static void DrawRegularPolygonOutline(OpenGL gl, float Radius, int NumSides)
        {
            DrawRegularPolygon(gl, OpenGL.GL_LINE_LOOP, Radius, NumSides);
        }

        private static void DrawRegularPolygon(OpenGL gl, uint Mode, float Radius, int NumSides)
        {
            gl.Begin(Mode);
            // If NumSides is zero or negative the loop does not run, and Begin is followed
            // directly by End with no vertices.
            for (int c = 0; c < NumSides; c++)
            {
                // Because the multiplication by 2.0 * Math.PI happens first, the division is done
                // in double and is not truncated. For NumSides 4 the angles are 0, π/2, π and
                // 3π/2, which give the corners (R, 0), (0, R), (-R, 0) and (0, -R).
                double Angle = 2.0 * Math.PI * c / NumSides;
                gl.Vertex(Radius * Math.Cos(Angle), Radius * Math.Sin(Angle), 0.0);
            }
            gl.End();
        }
    }
}
