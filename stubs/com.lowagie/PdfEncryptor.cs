// Stand-in for the com.lowagie PDF library, which is not served: each call is handed on to the
// same call of iTextSharp.LGPLv2.Core.
using System.IO;

namespace com.lowagie.text.pdf
{
    public class PdfReader : iTextSharp.text.pdf.PdfReader
    {
        public PdfReader(Stream entrada) : base(entrada)
        {
        }
    }

    public class PdfWriter
    {
        public const int ALLOW_PRINTING = iTextSharp.text.pdf.PdfWriter.ALLOW_PRINTING;
    }

    public class PdfEncryptor
    {
        public static void encrypt(PdfReader reader, Stream os, bool strength, string userPassword, string ownerPassword, int permissions)
        {
            iTextSharp.text.pdf.PdfEncryptor.Encrypt(reader, os, strength, userPassword, ownerPassword, permissions);
        }
    }
}
