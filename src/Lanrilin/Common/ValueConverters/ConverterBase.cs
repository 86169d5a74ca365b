namespace Lanrilin.Common.ValueConverters
{
	/// <summary>
	/// Provides common value conversion methods to ValueConverters.
	/// </summary>
	public abstract class ConverterBase
	{
		/// <summary>
		/// Removes '0x' or '0X' text from a string if present
		/// </summary>
		protected string Remove0xFromString(string text)
		{
			// Expects a non-null string; null throws a NullReferenceException.
			if (text.StartsWith("0x") || text.StartsWith("0X"))
			{
				return text.Remove(0, 2);
			}
			else
			{
				return text;
			}
		}
	}
}
