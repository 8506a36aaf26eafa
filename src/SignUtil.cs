/*
 * Lets the current Windows user pick a certificate from their personal store, view one, and sign
 * Base64 hashes with its RSA private key. ChooseCertificate returns the serial that a caller puts
 * into SignData. SignHash then finds that certificate again through GetPrivateKey and fills each
 * item's SignedData in place. Each method opens its own store handle and closes it in a finally
 * block.
 */
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace Signing
{
	public class SignUtil
	{
		[DllImport("user32.dll")]
		private static extern IntPtr GetForegroundWindow();

		public static CertInfo ChooseCertificate()
		{
			X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
			try
			{
				store.Open(OpenFlags.OpenExistingOnly);
				IntPtr foregroundWindow = GetForegroundWindow();
				X509Certificate2Collection selection = X509Certificate2UI.SelectFromCollection(store.Certificates, "Danh sách chứng thư", "Chọn chứng thư để ký số", X509SelectionFlag.SingleSelection, foregroundWindow);
				if (selection.Count <= 0)
				{
					store.Close();
					throw new Exception("Action cancelled by the user");
				}
				// With SingleSelection the dialog returns at most one certificate, so the first
				// element is the user's choice.
				X509Certificate2Enumerator enumerator = selection.GetEnumerator();
				enumerator.MoveNext();
				return new CertInfo
				{
					CertSerial = enumerator.Current.SerialNumber,
					CertBase64 = Convert.ToBase64String(enumerator.Current.Export(X509ContentType.Cert))
				};
			}
			finally
			{
				store.Close();
			}
		}

		public static void ViewCertificate(string certificate)
		{
			GetForegroundWindow();
			X509Certificate2UI.DisplayCertificate(new X509Certificate2(Convert.FromBase64String(certificate)));
		}

		public static void SignHash(SignData signData)
		{
			RSA privateKey = GetPrivateKey(signData.CertSerial);
			if (privateKey == null)
			{
				throw new Exception("Not found private key");
			}
			foreach (SignItem item in signData.SignItems)
			{
				// Each input is treated as an already computed SHA-1 digest and signed with PKCS#1
				// v1.5 padding, so it must decode to 20 bytes.
				byte[] signature = privateKey.SignHash(Convert.FromBase64String(item.HashData), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
				item.SignedData = Convert.ToBase64String(signature);
			}
		}

		private static RSA GetPrivateKey(string certSerial)
		{
			X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
			try
			{
				store.Open(OpenFlags.OpenExistingOnly);
				GetForegroundWindow();
				X509Certificate2Enumerator enumerator = store.Certificates.GetEnumerator();
				while (enumerator.MoveNext())
				{
					X509Certificate2 current = enumerator.Current;
					// Serials are compared case-insensitively, and the first matching certificate
					// wins.
					if (current.GetSerialNumberString().ToUpper().Equals(certSerial.ToUpper()))
					{
						// Returns null when the certificate has no RSA private key, and SignHash
						// reports that as not found.
						return current.GetRSAPrivateKey();
					}
				}
				return null;
			}
			finally
			{
				store.Close();
			}
		}
	}

}
