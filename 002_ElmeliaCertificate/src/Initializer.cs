/*
 * Initializes the PDF library if not already done; the generator's constructor calls it first.
 */
using Patagames.Pdf.Net;

namespace Elmelia.Certificate
{
    static class Initializer
    {
        public static void InitalizeIfRequired()
        {
            if (!PdfCommon.IsInitialize)
            {
                PdfCommon.Initialize("YOUR-PDF-SDK-LICENSE-KEY", null, null);
            }
        }
    }
}
