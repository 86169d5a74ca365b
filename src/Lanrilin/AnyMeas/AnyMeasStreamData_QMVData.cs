/*
 * Extends AnyMeasStreamData with one public field, QMVPacket, which holds a QuickMeasViewPacket
 * and starts as null.
 */
using Lanrilin.QuickMeasView;

namespace Lanrilin.AnyMeas
{
    public class AnyMeasStreamData_QMVData : AnyMeasStreamData
    {
        public QuickMeasViewPacket  QMVPacket = null;

        #region Setup

        /// <summary>
        /// Default constructor
        /// </summary>
        public AnyMeasStreamData_QMVData() : base()
        {
        }

        #endregion
    }
}
