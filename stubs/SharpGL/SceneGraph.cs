// Stand-in for SharpGL's scene graph: event args, Vertex, UV and a Polygon that issues its faces as GL calls.
using System.Collections.Generic;

namespace SharpGL.SceneGraph
{
    public delegate void OpenGLEventHandler(object sender, OpenGLEventArgs args);

    public class OpenGLEventArgs : System.EventArgs
    {
        public OpenGLEventArgs(OpenGL gl) { OpenGL = gl; }
        public OpenGL OpenGL { get; private set; }
    }

    public class Vertex
    {
        public Vertex(float x, float y, float z) { X = x; Y = y; Z = z; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

    public class UV
    {
        public UV(float u, float v) { U = u; V = v; }
        public float U { get; set; }
        public float V { get; set; }
    }
}

namespace SharpGL.SceneGraph.Core
{
    public enum RenderMode { Design, Render, HitTest }
}

namespace SharpGL.SceneGraph.Geometry
{
    /// <summary>
    /// One corner of a face: indices into the polygon's vertices and UVs.
    /// </summary>
    public class Index
    {
        public int Vertex { get; set; }
        public int UV { get; set; } = -1;
    }

    public class Face
    {
        public List<Index> Indices { get; } = new List<Index>();
    }
}

namespace SharpGL.SceneGraph.Primitives
{
    using SharpGL.SceneGraph.Core;
    using SharpGL.SceneGraph.Geometry;

    /// <summary>
    /// Faces over a shared vertex list; Render issues each face as a GL polygon.
    /// </summary>
    public class Polygon
    {
        public List<Vertex> Vertices { get; } = new List<Vertex>();
        public List<UV> UVs { get; } = new List<UV>();
        public List<Face> Faces { get; } = new List<Face>();

        public void AddFaceFromVertexData(Vertex[] vertexData)
        {
            Face face = new Face();
            foreach (Vertex v in vertexData)
            {
                face.Indices.Add(new Index { Vertex = Vertices.Count });
                Vertices.Add(v);
            }
            Faces.Add(face);
        }

        public void Render(OpenGL gl, RenderMode renderMode)
        {
            foreach (Face face in Faces)
            {
                gl.Begin(OpenGL.GL_POLYGON);
                foreach (Index index in face.Indices)
                {
                    if (index.UV >= 0)
                        gl.TexCoord(UVs[index.UV].U, UVs[index.UV].V);
                    gl.Vertex(Vertices[index.Vertex].X, Vertices[index.Vertex].Y, Vertices[index.Vertex].Z);
                }
                gl.End();
            }
        }

        public void PushObjectSpace(OpenGL gl) { gl.PushMatrix(); }
        public void PopObjectSpace(OpenGL gl) { gl.PopMatrix(); }
        // No display lists are compiled, so freezing changes nothing.
        public void Freeze(OpenGL gl) { }
        public void Unfreeze(OpenGL gl) { }
    }
}
