/*
 * Groups the hash items to sign with the serial selecting the signing certificate.
 */
using System.Collections.Generic;

namespace Signing
{
	public class SignData
	{
		public string CertSerial { get; set; }

		public List<SignItem> SignItems
		{
			get;
			set;
		} = new List<SignItem>();

	}
}
