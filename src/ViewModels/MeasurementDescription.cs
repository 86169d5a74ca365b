namespace ViewModels
{
    /// <summary>
    /// Column header of one measurement in the live data grid.
    /// </summary>
    public class MeasurementDescription
    {
        public string Name { get; set; }
        public MeasurementStatusEnum Status { get; set; }
    }
}
