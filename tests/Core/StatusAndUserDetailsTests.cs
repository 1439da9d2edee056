using Elmelia.Core;

namespace Elmelia.Tests.Core;

public class StatusAndUserDetailsTests
{
    [Fact]
    public void StatusHashIsTheSha256OfTheDocumentedText()
    {
        var request = new ProductStatusRequest
        {
            AccountId = "ACC-7",
            HeldDigitalFiles = new Dictionary<string, DateTimeOffset?>
            {
                ["book-1"] = new DateTimeOffset(2026, 2, 1, 10, 30, 0, TimeSpan.Zero),
                ["book-2"] = null
            },
            HeldPaperFiles = new Dictionary<string, DateTimeOffset>
            {
                ["paper-9"] = new DateTimeOffset(2025, 3, 15, 8, 0, 0, TimeSpan.Zero)
            }
        };

        // sha256sum of "ACC-7,[book-1, 01/02/2026 10:30:00 +00:00],[book-2, ],[paper-9, 15/03/2025 08:00:00 +00:00]"
        Assert.Equal("f6f06c6095bb0a9ffac5ab12fa15383236ee9e28d4c868b7e1b74a97cdd38118", request.ComputeHash());

        request.HeldPaperFiles["paper-9"] = request.HeldPaperFiles["paper-9"].AddDays(1);
        Assert.NotEqual("f6f06c6095bb0a9ffac5ab12fa15383236ee9e28d4c868b7e1b74a97cdd38118", request.ComputeHash());
    }

    [Fact]
    public void UserDetailsReadBackWhatEachSchemaWrote()
    {
        var details = new UserDetails
        {
            Mmsi = "209876000", CallSign = "5BCD7", VesselName = "MV Northern Star", ImoNumber = "9321483",
            CustomerNumber = null, LicenseExpiry = new DateTime(2027, 5, 1), IsRemoteAccessEnabled = true,
            BasketEnabled = true, AllowDevTools = true
        };
        var stream = new MemoryStream();
        using (var writer = new BinaryWriter(stream, System.Text.Encoding.UTF8, true))
        {
            details.WriteSchema2(writer);
            details.WriteSchema3(writer);
            details.WriteSchema4(writer);
        }

        stream.Position = 0;
        using var reader = new BinaryReader(stream);
        var read = UserDetails.ReadSchema2(reader);
        read.ReadSchema3(reader);
        read.ReadSchema4(reader);

        Assert.Equal((details.Mmsi, details.CallSign, details.VesselName, details.ImoNumber, "", details.LicenseExpiry, true, true, true),
            (read.Mmsi, read.CallSign, read.VesselName, read.ImoNumber, read.CustomerNumber, read.LicenseExpiry,
                read.IsRemoteAccessEnabled, read.BasketEnabled, read.AllowDevTools));
    }
}
