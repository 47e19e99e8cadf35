// Stand-in for the maker's EVBERA.Geolocation library: only the members that MultiRegionHelper uses.
namespace EVBERA.Geolocation
{
    /// <summary>Geolocation of an IPv4 range</summary>
    public class IPGeolocationInfo
    {
        public string Key { get; set; }
        public string IPStart { get; set; }
        public string IPEnd { get; set; }
        public string City { get; set; }
        public string TimezoneName { get; set; }
        public double TimezoneOffset { get; set; }
    }
}
