/*
 * Checks signing end to end. Each test creates a two-page PDF, runs SignPDF, presses the dialog's
 * Sign or Cancel button automatically, then reads the result back with iTextSharp. The signing
 * tests need a certificate with a private key in the current user's personal store.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using iTextSharp.text;
using iTextSharp.text.pdf;
using VelraRia;
using Xunit;

public class SignPDFTests
{
    /// <summary>
    /// Returns SignPDF's result after pressing Accept or Cancel on each open Form1 whenever the UI
    /// thread goes idle while SignPDF runs.
    /// </summary>
    private static bool Sign(LordevanPDFSingHelper oHelper, bool bAccept)
    {
        string sPDF = Path.GetTempFileName() + ".pdf";
        Document oDocument = new Document();
        FileStream oStream = File.Create(sPDF);
        PdfWriter.GetInstance(oDocument, oStream);
        oDocument.Open();
        oDocument.Add(new Paragraph("1"));
        // With two pages, LAST resolves to page 2.
        oDocument.NewPage();
        oDocument.Add(new Paragraph("2"));
        oDocument.Close();
        oStream.Close();
        oHelper.PDFFileNameWithPath = sPDF;
        Form1 oShown = null;
        EventHandler oPress = (s, e) => Application.OpenForms.OfType<Form1>().ToList()
            .ForEach(oForm => { oShown = oForm; (bAccept ? oForm.AcceptButton : oForm.CancelButton).PerformClick(); });
        Application.Idle += oPress;
        bool bResult = oHelper.SignPDF();
        // The handler is unhooked so that later tests are not pressed by it.
        Application.Idle -= oPress;
        // Throws if no dialog was ever found, and requires that dialog to be disposed by the time
        // SignPDF returns.
        Assert.True(oShown.IsDisposed);
        return bResult;
    }

    [Fact]
    public void SignWritesAVerifiedSignatureWithTheDefaultBoxOnTheLastPage()
    {
        LordevanPDFSingHelper oHelper = new LordevanPDFSingHelper { Sign_Reason = "Approved", Sign_Location = "Lyon" };
        Assert.True(Sign(oHelper, true));
        Assert.Equal(oHelper.PDFFileNameWithPath.Replace(".pdf", "_signed.pdf"), oHelper.Signed_PDFFile);
        AcroFields oFields = new PdfReader(oHelper.Signed_PDFFile).AcroFields;
        string sName = Assert.Single(oFields.GetSignatureNames());
        PdfPkcs7 oSignature = oFields.VerifySignature(sName);
        Assert.True(oSignature.Verify());
        // Holds only if the first private-key certificate in that store has this subject.
        Assert.Equal("CN=VelraRia Test", oSignature.SigningCertificate.SubjectDN.ToString());
        Assert.Equal(new[] { "Approved", "Lyon" }, new[] { oSignature.Reason, oSignature.Location });
        // The page number comes first, then the lower-left and upper-right corners: a 150 by 50
        // box at 355,100 on page 2.
        Assert.Equal(new float[] { 2, 355, 100, 505, 150 }, oFields.GetFieldPositions(sName));
    }

    [Fact]
    public void SignPutsTheSignatureOnThePageGiven()
    {
        LordevanPDFSingHelper oHelper = new LordevanPDFSingHelper { Sign_Visible_OnPage = "1" };
        Assert.True(Sign(oHelper, true));
        AcroFields oFields = new PdfReader(oHelper.Signed_PDFFile).AcroFields;
        Assert.Equal(1, oFields.GetFieldPositions(oFields.GetSignatureNames()[0])[0]);
    }

    [Fact]
    public void CancelReturnsFalseAndKeepsTheEarlierSignedFile()
    {
        LordevanPDFSingHelper oHelper = new LordevanPDFSingHelper { Signed_PDFFile = "earlier.pdf" };
        Assert.False(Sign(oHelper, false));
        Assert.Equal("earlier.pdf", oHelper.Signed_PDFFile);
        Assert.False(File.Exists(oHelper.PDFFileNameWithPath.Replace(".pdf", "_signed.pdf")));
    }
}
