// Stand-in for the PDF SDK's enums that 002_ElmeliaCertificate names.
namespace Patagames.Pdf.Enums;

public enum SaveFlags
{
    NoIncremental
}

public enum FontCharSet
{
    DEFAULT_CHARSET
}
