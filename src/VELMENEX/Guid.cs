/*
 * Produces a fresh random GUID as 32 hex digits without hyphens, used for callback keys.
 */
namespace VELMENEX
{
	public class Guid
	{
		public static string New()
		{
			return System.Guid.NewGuid().ToString("n");
		}
	}
}
