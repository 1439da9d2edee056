using System;
using System.Linq;

namespace Elmelia.Core
{
    /// <summary>
    /// Absolute URI that must name a file, not a directory.
    /// </summary>
    public class DataLocation
    {
        private readonly Uri _location;

        /// <summary>
        /// Shares the same Uri instance as the source location.
        /// </summary>
        public DataLocation(DataLocation location)
        {
            _location = location._location;
        }

        public DataLocation(string location)
        {
            try
            {
                _location = new Uri(location);
            }
            catch (FormatException)
            {
                bool tryAgain = false;
                try
                {
                    // Second attempt with an http scheme prefixed; if that also fails, the first
                    // FormatException is rethrown.
                    _location = new Uri("http://" + location);
                    // See bug 39183: some file locations are missing the http reference. So, we default to http.
                }
                catch (FormatException)
                {
                    tryAgain = true;
                }
                if (tryAgain)
                {
                    // A bare throw rethrows the outer FormatException from the first parse, not
                    // the inner one.
                    throw;
                }
            }

            // Rejects URIs whose last segment ends in a slash or backslash, so FileName always has
            // a name to return.
            if (!_location.Segments.Any() || _location.Segments.Last().EndsWith("/") || _location.Segments.Last().EndsWith("\\"))
            {
                throw new ArgumentException("Bad location \"" + location + "\"; should be the absolute URI of a file", "location");
            }
        }

        public string Location => _location.ToString();

        public Uri Uri => _location;

        public override string ToString() => Location;

        /// <summary>
        /// Last path segment with URL escapes decoded, so "my%20file.pdf" becomes "my file.pdf" and
        /// a plus sign stays a plus sign.
        /// </summary>
        public string FileName => Uri.UnescapeDataString(_location.Segments.Last());
    }
}
