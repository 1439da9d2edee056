// Stand-in for the PDF SDK that 002_ElmeliaCertificate calls, with only the members it calls.
// The work is handed on to PDFsharp. It is not the SDK maker's product: it checks no licence key
// and makes none.
using PdfSharp.Fonts;

namespace Patagames.Pdf.Net;

public static class PdfCommon
{
    public static bool IsInitialize { get; private set; }

    /// <summary>
    /// Sets up the fonts that PDFsharp draws with. The key and paths are not used.
    /// </summary>
    public static void Initialize(string licenseKey, string specificPath, string iccPath)
    {
        GlobalFontSettings.FontResolver ??= new MachineFontResolver();
        IsInitialize = true;
    }
}

/// <summary>
/// Maps every font name to DejaVu Sans from the machine's fonts-dejavu-core; italic is simulated.
/// </summary>
internal class MachineFontResolver : IFontResolver
{
    private const string FontFolder = "/usr/share/fonts/truetype/dejavu/";

    public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        => new FontResolverInfo(bold ? "DejaVuSans-Bold" : "DejaVuSans", false, italic);

    public byte[] GetFont(string faceName) => File.ReadAllBytes(FontFolder + faceName + ".ttf");
}
