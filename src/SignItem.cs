/*
 * Pairs one Base64 hash input with its Base64 signature output.
 */
namespace Signing
{
	public class SignItem
	{
		public string HashData { get; set; }

		public string SignedData { get; set; }

	}
}
