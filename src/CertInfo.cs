/*
 * Carries a selected certificate's serial and Base64 DER encoding to callers.
 */
namespace Signing
{
	public class CertInfo
	{
		public string CertBase64 { get; set; }

		public string CertSerial { get; set; }

	}

}
