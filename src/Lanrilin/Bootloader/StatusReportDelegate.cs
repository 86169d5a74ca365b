/*
 * Callback type for bootloader progress text; busy is false for failure reports and for the final
 * Done.
 */
namespace Lanrilin.Bootloader
{
    public delegate void StatusReportDelegate( string statusString, bool busy);
}
