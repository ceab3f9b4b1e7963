/*
 * Signs the PDF whose path is the first argument, with optional reason and location arguments, and
 * prints SignPDF's result with the signed file path.
 */
using System;

namespace VelraRia
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            LordevanPDFSingHelper oHelper = new LordevanPDFSingHelper();
            oHelper.PDFFileNameWithPath = args[0];
            oHelper.Sign_Reason = args.Length > 1 ? args[1] : "";
            oHelper.Sign_Location = args.Length > 2 ? args[2] : "";
            Console.WriteLine(oHelper.SignPDF() + " " + oHelper.Signed_PDFFile);
        }
    }
}
