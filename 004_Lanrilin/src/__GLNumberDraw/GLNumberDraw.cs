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
}
