/*
 * Declares the formats an encrypted file can take, with Pdf as the only member.
 */
namespace Elmelia.Core.Assets
{
    /// <summary>
    /// Pdf gets the implicit value zero, so an unassigned field of this type reads as Pdf.
    /// </summary>
    public enum EncryptedFileFormat
    {
        /// <summary>Adobe Portable Document Format (PDF)</summary>
        Pdf
    }
}
