// Stand-in for the maker's EVBERA.Geolocation library: finds the client IP of the current request
// in the web app's App_Data/<databaseId>.xml, one element an IPv4 range with IPGeolocationInfo's members as attributes.
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Web;
using System.Xml.Linq;

namespace EVBERA.Geolocation
{
    public class GeolocationHelper
    {
        private readonly string _databaseId;

        public GeolocationHelper(string databaseId)
        {
            _databaseId = databaseId;
        }

        /// <summary>Geolocation of the range that holds the request's client IP; null when no range holds it</summary>
        public IPGeolocationInfo GetIPGeolocationFromHttpContext()
        {
            var context = HttpContext.Current;
            if (!IPAddress.TryParse(context.Request.UserHostAddress, out var address) || address.AddressFamily != AddressFamily.InterNetwork)
            {
                return null;
            }

            var ip = ToNumber(address);
            var path = System.IO.Path.Combine(context.Server.MapPath("~/App_Data/"), _databaseId + ".xml");
            var range = XDocument.Load(path).Root.Elements()
                .FirstOrDefault(e => ToNumber(IPAddress.Parse(e.Attribute("IPStart").Value)) <= ip && ip <= ToNumber(IPAddress.Parse(e.Attribute("IPEnd").Value)));
            if (range == null)
            {
                return null;
            }

            return new IPGeolocationInfo
            {
                Key = range.Attribute("Key").Value,
                IPStart = range.Attribute("IPStart").Value,
                IPEnd = range.Attribute("IPEnd").Value,
                City = range.Attribute("City").Value,
                TimezoneName = range.Attribute("TimezoneName").Value,
                TimezoneOffset = double.Parse(range.Attribute("TimezoneOffset").Value, CultureInfo.InvariantCulture)
            };
        }

        private static uint ToNumber(IPAddress address)
        {
            var bytes = address.GetAddressBytes();
            return (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]);
        }
    }
}
