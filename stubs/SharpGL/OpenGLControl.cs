// Stand-in for SharpGL's WPF OpenGLControl: a UserControl that raises OpenGLInitialized, Resized and OpenGLDraw.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using SharpGL.SceneGraph;

namespace SharpGL.WPF
{
    /// <summary>
    /// Hosts an OpenGL object: raises OpenGLInitialized and Resized when loaded, Resized on each
    /// size change and OpenGLDraw FrameRate times a second.
    /// </summary>
    public class OpenGLControl : UserControl
    {
        private readonly DispatcherTimer timer = new DispatcherTimer();

        public event OpenGLEventHandler OpenGLInitialized = delegate { };
        public event OpenGLEventHandler OpenGLDraw = delegate { };
        public event OpenGLEventHandler Resized = delegate { };

        public OpenGL OpenGL { get; } = new OpenGL();
        public double FrameRate { get; set; } = 28.0;
        public bool DrawFPS { get; set; }

        public OpenGLControl()
        {
            timer.Tick += (s, e) => OpenGLDraw(this, new OpenGLEventArgs(OpenGL));
            Loaded += (s, e) =>
            {
                OpenGLInitialized(this, new OpenGLEventArgs(OpenGL));
                Resized(this, new OpenGLEventArgs(OpenGL));
                timer.Interval = TimeSpan.FromSeconds(1.0 / FrameRate);
                timer.Start();
            };
            Unloaded += (s, e) => timer.Stop();
            SizeChanged += (s, e) => Resized(this, new OpenGLEventArgs(OpenGL));
        }
    }
}
