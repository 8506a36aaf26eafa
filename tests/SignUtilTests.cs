/*
 * Tests SignUtil's certificate choice, viewing and signing by answering each modal dialog from a
 * Windows Forms idle handler. The constructor adds signer.pfx to the My store with certmgr, and
 * xUnit builds a new instance for each test. The first test picks that certificate, views it,
 * signs two hashes and checks each signature against the certificate's RSA public key. The second
 * test checks the messages thrown on a cancelled choice and an unknown serial.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Xunit;

namespace Signing.Tests
{
	public class SignUtilTests
	{
		private readonly X509Certificate2 signer = new X509Certificate2("signer.pfx", "test");

		public SignUtilTests()
		{
			Process.Start("certmgr", "-add -c -p test My signer.pfx").WaitForExit();
		}

		/// <summary>
		/// Must be called before the blocking dialog call, because Idle then fires inside that
		/// dialog's message loop. The handler unsubscribes itself, so it answers only the first
		/// form it sees. Declaring idle as null first lets the lambda refer to itself.
		/// </summary>
		private static void AnswerDialog(Action<Form> answer)
		{
			EventHandler idle = null;
			idle = (sender, e) =>
			{
				if (Application.OpenForms.Count > 0)
				{
					Application.Idle -= idle;
					answer(Application.OpenForms[0]);
				}
			};
			Application.Idle += idle;
		}

		[Fact]
		public void ChoosesViewsAndSignsWithTheChosenCertificate()
		{
			AnswerDialog(form =>
			{
				ListBox listBox = form.Controls.OfType<ListBox>().Single();
				listBox.SelectedIndex = listBox.FindStringExact(signer.Subject);
				form.AcceptButton.PerformClick();
			});
			CertInfo certInfo = SignUtil.ChooseCertificate();
			Assert.Equal(signer.SerialNumber, certInfo.CertSerial);
			Assert.Equal(signer.RawData, Convert.FromBase64String(certInfo.CertBase64));

			string caption = null;
			AnswerDialog(form =>
			{
				caption = form.Text;
				form.Close();
			});
			SignUtil.ViewCertificate(certInfo.CertBase64);
			Assert.Equal(signer.Subject, caption);

			SignData signData = new SignData { CertSerial = certInfo.CertSerial };
			// Twenty bytes matches a SHA-1 hash, and GetCertHash also gives a 20-byte SHA-1 value,
			// so both items can be checked with SHA1 below.
			signData.SignItems.Add(new SignItem { HashData = Convert.ToBase64String(new byte[20]) });
			signData.SignItems.Add(new SignItem { HashData = Convert.ToBase64String(signer.GetCertHash()) });
			SignUtil.SignHash(signData);
			Assert.All(signData.SignItems, item => Assert.True(signer.GetRSAPublicKey().VerifyHash(Convert.FromBase64String(item.HashData), Convert.FromBase64String(item.SignedData), HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1)));
		}

		[Fact]
		public void CancelledChoiceAndUnknownSerialThrow()
		{
			AnswerDialog(form => form.Close());
			Assert.Equal("Action cancelled by the user", Assert.Throws<Exception>(() => SignUtil.ChooseCertificate()).Message);
			// No certificate in the store has serial "00", so signing fails.
			Assert.Equal("Not found private key", Assert.Throws<Exception>(() => SignUtil.SignHash(new SignData { CertSerial = "00" })).Message);
		}
	}
}
