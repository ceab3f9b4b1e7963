/*
 * Lets the user pick a certificate that has a private key from the current user's personal store,
 * then writes a signed copy of a PDF with it. Callers set the path, reason, location and visible
 * box properties first. Sign uses them, writes the copy beside the source and sets DialogResult to
 * OK. Cancel closes the form without setting PDFSingedFile.
 */
using System.IO;
using System.Windows.Forms;
using System.Security.Cryptography.X509Certificates;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Org.BouncyCastle.Security;

namespace VelraRia
{
    // The dialog that SignPDF() opens.
    public class Form1 : Form
    {
        public string PDFFileNameWithPath { get; set; }
        public string Sign_Reason { get; set; }
        public string Sign_Location { get; set; }
        public string Sign_Visible_Display { get; set; }
        public string Sign_Visible_OnPage { get; set; }
        public int Sign_Visible_X { get; set; }
        public int Sign_Visible_Y { get; set; }
        public int Sign_Visible_W { get; set; }
        public int Sign_Visible_H { get; set; }
        public string PDFSingedFile { get; private set; }

        private ComboBox m_oCertificates = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Subject", Width = 350, Left = 10, Top = 12 };

        public Form1()
        {
            X509Store oStore = new X509Store(StoreName.My, StoreLocation.CurrentUser);
            oStore.Open(OpenFlags.ReadOnly);
            foreach (X509Certificate2 oCert in oStore.Certificates) {
                if (oCert.HasPrivateKey) {
                    m_oCertificates.Items.Add(oCert);
                    // This is reset to 0 on every match, so the first certificate added stays
                    // selected. If none is found, nothing is selected and Sign shows a message
                    // instead.
                    m_oCertificates.SelectedIndex = 0;
                }
            }
            oStore.Close();
            Button oSign = new Button { Text = "Sign", Left = 200, Top = 45 };
            Button oCancel = new Button { Text = "Cancel", Left = 285, Top = 45, DialogResult = DialogResult.Cancel };
            oSign.Click += (s, e) => Sign();
            Controls.AddRange(new Control[] { m_oCertificates, oSign, oCancel });
            AcceptButton = oSign;
            CancelButton = oCancel;
            ClientSize = new System.Drawing.Size(370, 80);
            Text = "Sign PDF";
        }

        private void Sign()
        {
            X509Certificate2 oCert = m_oCertificates.SelectedItem as X509Certificate2;
            if (oCert == null) {
                MessageBox.Show(this, "No certificate is chosen.");
                return;
            }
            // Drops the extension and appends a suffix, so C:\docs\a.pdf becomes
            // C:\docs\a_signed.pdf. File.Create then overwrites any file already there.
            PDFSingedFile = Path.ChangeExtension(PDFFileNameWithPath, null) + "_signed.pdf";
            FileStream oOutput = File.Create(PDFSingedFile);
            PdfReader oReader = new PdfReader(PDFFileNameWithPath);
            PdfStamper oStamper = PdfStamper.CreateSignature(oReader, oOutput, '\0');
            PdfSignatureAppearance oAppearance = oStamper.SignatureAppearance;
            // Converts the Windows private key and certificate to BouncyCastle form. The chain
            // holds only this certificate, and no CRLs are passed.
            oAppearance.SetCrypto(DotNetUtilities.GetKeyPair(oCert.PrivateKey).Private,
                new[] { DotNetUtilities.FromX509Certificate(oCert) }, null, PdfSignatureAppearance.WincerSigned);
            oAppearance.Reason = Sign_Reason;
            oAppearance.Location = Sign_Location;
            oAppearance.Render = Sign_Visible_Display == "D" ? PdfSignatureAppearance.SignatureRender.Description
                : PdfSignatureAppearance.SignatureRender.NameAndDescription;
            // LAST picks the final page; any other value must parse as a page number.
            int nPage = Sign_Visible_OnPage == "LAST" ? oReader.NumberOfPages : int.Parse(Sign_Visible_OnPage);
            // The box runs from (X, Y) to (X+W, Y+H), so X=355, Y=100, W=150, H=50 spans 355,100
            // to 505,150.
            oAppearance.SetVisibleSignature(new Rectangle(Sign_Visible_X, Sign_Visible_Y,
                Sign_Visible_X + Sign_Visible_W, Sign_Visible_Y + Sign_Visible_H), nPage, null);
            // Closing the stamper writes the signed document, so it must come before the output
            // stream is closed.
            oStamper.Close();
            oOutput.Close();
            DialogResult = DialogResult.OK;
        }
    }
}
