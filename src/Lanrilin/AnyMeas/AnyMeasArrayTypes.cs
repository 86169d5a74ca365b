namespace Lanrilin.AnyMeas
{
    /// <summary>
    /// Each chip family has its own block of ten codes (Rushmore 0, Flare 10, Comet 20, Minoza 30,
    /// Sirius 40, MinozaCustomMeas 50). The values are sent as one byte, so existing numbers must
    /// not change.
    /// </summary>
    public enum AnyMeasArrayTypes : byte
    {
        Rushmore_AnyMeasInfo = 0,
        Rushmore_ElectrodeConfig, //1
        Rushmore_ADCConfig, //2
        Rushmore_MeasResults, //3

        Flare_AnyMeasInfo = 10,
        Flare_ElectrodeConfig,//11
        Flare_ADCConfig, //12
        Flare_ADCOffset, //13
        Flare_MeasResults, //14

        Comet_AnyMeasInfo=20,
        Comet_ElectrodeConfig, //21
        Comet_ADCConfig, //22
        Comet_MeasResults, //23

        Minoza_AnyMeasInfo =30,
        Minoza_PatternConfig, //31
        Minoza_ElectrodeConfig,//32
        Minoza_ADCOffset, //33
        Minoza_Misc, //34
        Minoza_MeasResults, //35
        Minoza_FilterWFConfig, //36
        Minoza_FilterData, //37
        Minoza_WaveformData, //38

        Sirius_AnyMeasInfo = 40,
        Sirius_ControlSettings, //41
        Sirius_ElectrodeConfig, //42
        Sirius_MeasResults, //43

        MinozaCustomMeas_GlobalInfo = 50,
        MinozaCustomMeas_FrameInfo, //51
        MinozaCustomMeas_MeasInfo, //52
        MinozaCustomMeas_Command, //53

        /// <summary>
        /// 0xFF is outside every family block.
        /// </summary>
        Unused = 0xFF,

    }

}
