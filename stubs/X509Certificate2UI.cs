// Stand-in for Windows' certificate dialogs in System.Security, which Mono lacks: Windows Forms dialogs.
using System.Windows.Forms;

namespace System.Security.Cryptography.X509Certificates
{
	public enum X509SelectionFlag
	{
		SingleSelection
	}

	public static class X509Certificate2UI
	{
		/// <summary>
		/// This stub ignores selectionFlag and hwndParent and always allows a single choice, unlike
		/// Windows, which honours MultiSelection and parents the dialog to that window.
		/// </summary>
		public static X509Certificate2Collection SelectFromCollection(X509Certificate2Collection certificates, string title, string message, X509SelectionFlag selectionFlag, IntPtr hwndParent)
		{
			ListBox listBox = new ListBox { Dock = DockStyle.Fill, DisplayMember = "Subject", DataSource = certificates };
			Button okButton = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
			Form form = new Form { Text = title, AcceptButton = okButton };
			form.Controls.AddRange(new Control[] { listBox, new Label { Text = message, Dock = DockStyle.Top }, okButton });
			if (form.ShowDialog() != DialogResult.OK || listBox.SelectedItem == null)
			{
				return new X509Certificate2Collection();
			}
			return new X509Certificate2Collection((X509Certificate2)listBox.SelectedItem);
		}

		public static void DisplayCertificate(X509Certificate2 certificate)
		{
			Form form = new Form { Text = certificate.Subject };
			form.Controls.Add(new TextBox { Text = certificate.ToString(true), Multiline = true, ReadOnly = true, Dock = DockStyle.Fill });
			form.ShowDialog();
		}
	}
}
