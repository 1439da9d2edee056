namespace Zalvedor.Hardware
{
    /// <summary>
    /// The sources from which a hardware identity can be read.
    /// </summary>
    public enum IdentitySource : int
    {
        /// <summary>
        /// Win32_Bios.SerialNumber
        /// </summary>
        BiosSerialNumber = 5,

        /// <summary>
        /// Win32_DiskDrive.SerialNumber
        /// </summary>
        DiskDriveSerialNumber = 6,

        /// <summary>
        /// Win32_ComputerSystemProduct.UUID
        /// </summary>
        ManufacturerProductUuid = 7,

        /// <summary>
        /// Win32_Processor.ProcessorId
        /// </summary>
        ProcessorId = 8,

        /// <summary>
        /// Win32_BaseBoard.SerialNumber
        /// </summary>
        SystemBoardSerialNumber = 9
    }

    /// <summary>
    /// Represents an identity for a computer's hardware.
    /// </summary>
    public class HardwareIdentity
    {
        /// <summary>
        /// Construct an instance of <see cref="HardwareIdentity"/>.
        /// </summary>
        /// <param name="source">The source of the identity.</param>
        /// <param name="identity">The identity.</param>
        public HardwareIdentity(IdentitySource source, byte[] identity)
        {
            // The source is stored as given; no check ties it to the bytes, and callers comparing
            // identities across sources should compare both fields.
            Source = source;
            // The array is kept by reference, so a caller that later changes it also changes this
            // identity; the provider's duplicate check compares these same arrays.
            Identity = identity;
        }

        /// <summary>
        /// Gets the source of the hardware identity.
        /// </summary>
        public IdentitySource Source { get; }

        /// <summary>
        /// Gets the hardware identity.
        /// </summary>
        public byte[] Identity { get; }
    }
}
