/*
 * Holds a static main method that takes arguments and does nothing.
 */
namespace LicenseTool
{
	public class LicenseGenerator
	{
		public static void main(string[] args)
		{
		}
	}
}
