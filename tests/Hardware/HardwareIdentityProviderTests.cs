using System.Management;
using Zalvedor.Hardware;

namespace Elmelia.Tests.Hardware;

// The WMI stand-in reads the file that an environment variable names, so these tests stay in
// one class and run one at a time.
public class HardwareIdentityProviderTests
{
    private static List<string> Identities(string wmiData)
    {
        var path = Path.GetTempFileName();
        File.WriteAllText(path, wmiData);
        Environment.SetEnvironmentVariable(ManagementObjectSearcher.DataFileVariable, path);
        return HardwareIdentityProvider.GetIdentities()
            .Select(id => $"{id.Source}:{Convert.ToHexString(id.Identity)}").ToList();
    }

    [Fact]
    public void YieldsTheIdentitiesThatTheRulesKeepInSourceOrder()
    {
        var identities = Identities("""
            [Win32_Processor]
            ProcessorId = BFEBFBFF000906EA
            [Win32_DiskDrive]
            MediaType = Fixed hard disk media
            InterfaceType = SCSI
            SerialNumber = 2A-3B
            [Win32_ComputerSystemProduct]
            UUID = {4C4C4544-0058-4B10-8032-B7C04F513933}
            [Win32_BaseBoard]
            SerialNumber = To be filled by O.E.M.
            [Win32_Bios]
            SerialNumber = 7XK2Q93
            """);

        Assert.Equal(new[]
        {
            "BiosSerialNumber:37584B32513933",
            "ManufacturerProductUuid:4C4C454400584B108032B7C04F513933",
            "DiskDriveSerialNumber:2A3B",
            "ProcessorId:BFEBFBFF000906EA"
        }, identities);
    }

    [Fact]
    public void RejectsForbiddenWordsAndShortManufacturerNames()
    {
        var identities = Identities("""
            [Win32_Bios]
            SerialNumber = Default string Serial
            [Win32_Bios]
            SerialNumber = Dell Inc.
            [Win32_Bios]
            SerialNumber = Virtual-1234
            [Win32_Bios]
            SerialNumber = XY-dell-00098765
            """);

        Assert.Equal(new[] { "BiosSerialNumber:58592D64656C6C2D3030303938373635" }, identities);
    }

    [Fact]
    public void DecodesUppercaseHexAndTakesOtherTextByteForByteButRejectsOneRepeatedByte()
    {
        var identities = Identities("""
            [Win32_ComputerSystemProduct]
            UUID = {0A1B-2C3D}
            [Win32_ComputerSystemProduct]
            UUID = 0a1b2c3d
            [Win32_ComputerSystemProduct]
            UUID = 00000000-0000-0000-0000-000000000000
            [Win32_ComputerSystemProduct]
            UUID = FFFF
            [Win32_ComputerSystemProduct]
            UUID = aaaa
            """);

        Assert.Equal(new[]
        {
            "ManufacturerProductUuid:0A1B2C3D",
            "ManufacturerProductUuid:3061316232633364"
        }, identities);
    }

    [Fact]
    public void KeepsOnlyFixedIdeOrScsiDisksOrThoseThatDoNotSay()
    {
        var identities = Identities("""
            [Win32_DiskDrive]
            MediaType = Fixed hard disk
            InterfaceType = IDE
            SerialNumber = D1E0
            [Win32_DiskDrive]
            MediaType = Removable Media
            InterfaceType = SCSI
            SerialNumber = D2E0
            [Win32_DiskDrive]
            MediaType = Fixed hard disk media
            InterfaceType = USB
            SerialNumber = D3E0
            [Win32_DiskDrive]
            MediaType = fixed hard disk media
            InterfaceType = SCSI
            SerialNumber = D4E0
            [Win32_DiskDrive]
            SerialNumber = D5E0
            """);

        Assert.Equal(new[] { "DiskDriveSerialNumber:D1E0", "DiskDriveSerialNumber:D5E0" }, identities);
    }

    [Fact]
    public void AValueFoundByAnEarlierSourceIsNotYieldedAgain()
    {
        var identities = Identities("""
            [Win32_Processor]
            ProcessorId = 7XK2Q93
            [Win32_BaseBoard]
            SerialNumber = 7XK2Q93
            [Win32_Bios]
            SerialNumber = 7XK2Q93
            [Win32_Processor]
            ProcessorId = 12AB
            [Win32_Processor]
            ProcessorId = 12-AB
            """);

        Assert.Equal(new[] { "BiosSerialNumber:37584B32513933", "ProcessorId:12AB" }, identities);
    }
}
