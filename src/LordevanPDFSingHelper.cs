/*
 * Lets a COM client set the signing options for a PDF, then run the signing through a modal
 * dialog. Each property only stores a value. SignPDF copies all of them into a new Form1, shows
 * it, and on OK stores the form's signed file path in Signed_PDFFile. So callers set the
 * properties first, call SignPDF, then read Signed_PDFFile.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace VelraRia
{
    /// <summary>
    /// The fixed Guid and ProgId let COM clients create this class by name. AutoDual builds the
    /// class interface from the public members, so changing them changes what existing clients bind
    /// to.
    /// </summary>
    [Guid("E4948481-EC6B-4227-88A9-CA885E59ACD0")]
    [ComVisible(true)]
    [ProgId("Lordevan.PDFSign.LordevanPDFSingHelper")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    public class LordevanPDFSingHelper
    {
        private string m_sPDFFileNameWithPath = "";
        private string m_sSign_Reason = "";
        private string m_sSign_Location = "";
        /// <summary>
        /// Written only by SignPDF after an OK result. Otherwise it keeps its old value, which
        /// starts as empty.
        /// </summary>
        private string m_sSigned_PDFFile = "";
        /// <summary>
        /// The default box is at 355,100 with size 150x50. These four values and the two strings
        /// below are passed to Form1 unchanged.
        /// </summary>
        private int m_nSign_Visible_X = 355;
        private int m_nSign_Visible_Y = 100;
        private int m_nSign_Visible_W = 150;
        private int m_nSign_Visible_H = 50;
        private string m_sSign_Visible_Display = "ND";
        private string m_sSign_Visible_OnPage = "LAST";

        /// <summary>
        /// COM creation needs a public parameterless constructor.
        /// </summary>
        public LordevanPDFSingHelper()
        {}

        [ComVisible(true)]
        public string PDFFileNameWithPath
        {
            set { m_sPDFFileNameWithPath = value; }
            get { return m_sPDFFileNameWithPath; }
        }

        [ComVisible(true)]
        public string Sign_Reason
        {
            set { m_sSign_Reason = value; }
            get { return m_sSign_Reason; }
        }

        [ComVisible(true)]
        public string Sign_Location
        {
            set { m_sSign_Location = value; }
            get { return m_sSign_Location; }
        }

        [ComVisible(true)]
        public string Signed_PDFFile
        {
            set { m_sSigned_PDFFile = value; }
            get { return m_sSigned_PDFFile; }
        }

        [ComVisible(true)]
        public int Sign_Visible_X
        {
            set { m_nSign_Visible_X = value; }
            get { return m_nSign_Visible_X; }
        }

        [ComVisible(true)]
        public int Sign_Visible_Y
        {
            set { m_nSign_Visible_Y = value; }
            get { return m_nSign_Visible_Y; }
        }

        [ComVisible(true)]
        public int Sign_Visible_W
        {
            set { m_nSign_Visible_W = value; }
            get { return m_nSign_Visible_W; }
        }

        [ComVisible(true)]
        public int Sign_Visible_H
        {
            set { m_nSign_Visible_H = value; }
            get { return m_nSign_Visible_H; }
        }

        [ComVisible(true)]
        public string Sign_Visible_Display
        {
            set { m_sSign_Visible_Display = value; }
            get { return m_sSign_Visible_Display; }
        }

        [ComVisible(true)]
        public string Sign_Visible_OnPage
        {
            set { m_sSign_Visible_OnPage = value; }
            get { return m_sSign_Visible_OnPage; }
        }

        [ComVisible(true)]
        public bool SignPDF()
        {
            bool bResult = false;
            // A new form on each call, so nothing carries over from an earlier signing.
            Form1 oForm = new Form1();
            oForm.PDFFileNameWithPath = m_sPDFFileNameWithPath;
            oForm.Sign_Location = m_sSign_Location;
            oForm.Sign_Reason = m_sSign_Reason;
            oForm.Sign_Visible_X = m_nSign_Visible_X;
            oForm.Sign_Visible_Y = m_nSign_Visible_Y;
            oForm.Sign_Visible_W = m_nSign_Visible_W;
            oForm.Sign_Visible_H = m_nSign_Visible_H;
            oForm.Sign_Visible_Display = m_sSign_Visible_Display;
            oForm.Sign_Visible_OnPage = m_sSign_Visible_OnPage;

            // ShowDialog blocks until the form closes. Any result other than OK returns false and
            // leaves Signed_PDFFile as it was.
            if (oForm.ShowDialog() == DialogResult.OK) {
                bResult = true;
                m_sSigned_PDFFile = oForm.PDFSingedFile;
            }
            // The signed path is already read above, so the form can be disposed before returning.
            oForm.Dispose();
            return bResult;
        }
    }
}
