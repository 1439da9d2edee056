/*
 * Strongly typed identifiers for collections, distributors, files, publishers and transactions.
 * CollectionId wraps a title and compares by it. The others derive from IdentifierBase and compare
 * only by the wrapped Guid, with == and != operators that treat two nulls as equal. Their private
 * parameterless constructors, reached through Create, take a fresh Guid from the base class.
 * TransactionId also carries an eight-character date prefix that ToString prepends but equality
 * and hashing ignore.
 */
using System;
using System.Globalization;
using Assets;

namespace Elmelia.Core.Ids
{
    [Serializable]
    public class CollectionId : IEquatable<CollectionId>
    {
        public CollectionId(string title)
        {
            Title = title;
        }

        public string Title { get; }

        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Title comparison is ordinal and case-sensitive; a null Title throws here and in
        /// GetHashCode.
        /// </summary>
        public bool Equals(CollectionId that) { return that != null && Title.Equals(that.Title); }
        public override bool Equals(object that) { return Equals(that as CollectionId); }

        public static bool operator ==(CollectionId lhs, CollectionId rhs)
        {
            return ReferenceEquals(lhs, null) ? ReferenceEquals(rhs, null) : lhs.Equals(rhs);
        }
        public static bool operator !=(CollectionId lhs, CollectionId rhs) { return !(lhs == rhs); }

        public override int GetHashCode() { return Title.GetHashCode(); }
    }

    [Serializable]
    public class DistributorId : IdentifierBase, IEquatable<DistributorId>
    {
        public DistributorId(Guid distributorId) : base(distributorId) { }
        public DistributorId(string distributorIdString) : base(distributorIdString) { }
        private DistributorId() { }
        public static DistributorId Create() { return new DistributorId(); }

        public bool Equals(DistributorId that) { return that != null && Guid.Equals(that.Guid); }
        public override bool Equals(object that) { return Equals(that as DistributorId); }

        public static bool operator ==(DistributorId lhs, DistributorId rhs) { return ReferenceEquals(lhs, null) ? ReferenceEquals(null, rhs) : lhs.Equals(rhs);}
        public static bool operator !=(DistributorId lhs, DistributorId rhs) { return ReferenceEquals(lhs, null) ? !(ReferenceEquals(null, rhs)) : !(lhs.Equals(rhs)); }

        /// <summary>
        /// Because 10007 is odd, multiplying by it is invertible modulo 2^32. The same Guid in two
        /// id types therefore hashes differently exactly when the type-name hashes differ; overflow
        /// wraps.
        /// </summary>
        public override int GetHashCode() { return 10007*"DistributorId".GetHashCode() + Guid.GetHashCode(); }

        /// <summary>
        /// Each access builds a new instance, but these still compare equal because equality looks
        /// only at the Guid.
        /// </summary>
        public static DistributorId Lorlavik { get { return new DistributorId(new Guid("77004065599340328F7CC179E204F2E0")); } }
    }

    [Serializable]
    public class FileId : IdentifierBase, IEquatable<FileId>
    {
        public FileId(Guid fileId) : base(fileId) { }
        public FileId(string fileIdString) : base(fileIdString) { }
        private FileId() { }
        public static FileId Create() { return new FileId(); }

        public bool Equals(FileId that) { return that != null && Guid.Equals(that.Guid); }
        public override bool Equals(object that) { return Equals(that as FileId); }

        public static bool operator ==(FileId lhs, FileId rhs) { return ReferenceEquals(lhs, null) ? ReferenceEquals(null, rhs) : lhs.Equals(rhs); }
        public static bool operator !=(FileId lhs, FileId rhs) { return ReferenceEquals(lhs, null) ? !(ReferenceEquals(null, rhs)) : !(lhs.Equals(rhs)); }

        public override int GetHashCode() { return 10007*"FileId".GetHashCode() + Guid.GetHashCode(); }
    }

    [Serializable]
    public class PublisherId : IdentifierBase, IEquatable<PublisherId>
    {
        public PublisherId(Guid publisherId) : base(publisherId) { }
        public PublisherId(string publisherIdString) : base(publisherIdString) { }
        private PublisherId() { }
        public static PublisherId Create() { return new PublisherId(); }

        public bool Equals(PublisherId that) { return that != null && Guid.Equals(that.Guid); }

        public static bool operator ==(PublisherId lhs, PublisherId rhs) { return ReferenceEquals(lhs, null) ? ReferenceEquals(null, rhs) : lhs.Equals(rhs); }
        public static bool operator !=(PublisherId lhs, PublisherId rhs) { return ReferenceEquals(lhs, null) ? !(ReferenceEquals(null, rhs)) : !(lhs.Equals(rhs)); }

        public override bool Equals(object that) { return Equals(that as PublisherId); }
        public override int GetHashCode() { return 10007 * "PublisherId".GetHashCode() + Guid.GetHashCode(); }

        public static PublisherId Lorlavik { get { return new PublisherId(new Guid("77004065599340328F7CC179E204F2E0"));} }
        public static PublisherId NullPublisherIdForPlatformLicences { get { return new PublisherId(new Guid("00000000000000000000000000000000"));} }
    }

    [Serializable]
    public class TransactionId : IdentifierBase, IEquatable<TransactionId>
    {
        /// <summary>
        /// Eight-character date text kept apart from the Guid; it only affects ToString.
        /// </summary>
        private string _idDatePrefix;

        /// <summary>
        /// Expects date text followed by Guid text. The first eight characters become the prefix as
        /// given, and the Guid is parsed from index 17 to the end, so characters 8 through 16 are
        /// skipped. Input shorter than 17 characters throws from Substring.
        /// </summary>
        public TransactionId(string idString) : base(SlimIdHandle(idString))
        {
            _idDatePrefix = idString.Substring(0, 8);
        }

        /// <summary>
        /// Prefix comes from the given time, while idString must hold only Guid text.
        /// </summary>
        public TransactionId(DateTime transDateTime, string idString) : base(idString)
        {
            _idDatePrefix = FormatDatePrefix(transDateTime);
        }

        /// <summary>
        /// Used by Create; the base parameterless constructor generates the new Guid.
        /// </summary>
        private TransactionId(DateTime transDateTime)
        {
            _idDatePrefix = FormatDatePrefix(transDateTime);
        }

        public static string FormatDatePrefix(DateTime transactionDateTime)
        {
            // Invariant culture gives a Gregorian four-digit year, two-digit month and two-digit
            // day, always eight digits, whatever the current culture.
            return transactionDateTime.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
        }

        private static string SlimIdHandle(string idString)
        {
            return idString.Substring(17);
        }

        public static TransactionId Create(DateTime transDateTime) { return new TransactionId(transDateTime); }

        public override string ToString()
        {
            // base.ToString gives the Guid's 36-character hyphenated form, so the result is 44
            // characters with no separator after the prefix.
            var uuid = base.ToString();
            return _idDatePrefix + uuid;
        }

        /// <summary>
        /// Ids with the same Guid but different date prefixes are equal and hash alike.
        /// </summary>
        public bool Equals(TransactionId that) { return that != null && Guid.Equals(that.Guid); }

        public static bool operator ==(TransactionId lhs, TransactionId rhs) { return ReferenceEquals(lhs, null) ? ReferenceEquals(null, rhs) : lhs.Equals(rhs); }
        public static bool operator !=(TransactionId lhs, TransactionId rhs) { return ReferenceEquals(lhs, null) ? !(ReferenceEquals(null, rhs)) : !(lhs.Equals(rhs)); }

        public override bool Equals(object that) { return Equals(that as TransactionId); }
        public override int GetHashCode() { return 10007 * "TransactionId".GetHashCode() + Guid.GetHashCode(); }
    }
}
