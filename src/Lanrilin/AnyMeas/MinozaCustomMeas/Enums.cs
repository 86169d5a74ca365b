/*
 * Byte enums for Minoza custom measurements, numbered from zero in declaration order, so
 * reordering members changes their values.
 */
namespace Lanrilin.AnyMeas.MinozaCustomMeas {
    public enum SpecialCommand : byte
    {
        Calibrate,
        EnableCalibration,
        DisableCalibration
    }

    public enum Calibration : byte
    {
        SnapShot,
        Background
    }

    public enum CapMode : byte
    {
        Mutual,
        Self_V2V,
        Self_R2V
    }
}
