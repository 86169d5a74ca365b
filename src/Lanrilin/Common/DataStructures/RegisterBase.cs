/*
 * Holds the name and description that registers and subregisters share.
 */
namespace Lanrilin.Common.DataStructures
{
	public abstract class RegisterBase
	{
		public string Name { get; set; }

		public string Description { get; set; }
	}
}
