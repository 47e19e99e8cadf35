/*
 * Extends a geolocation record with its mapped region entity, language and calling-code key.
 */
using EVBERA.Geolocation;

namespace EVBERA.JalbeNia.MultiRegionHelper
{
    public class IPGeolocationInfoFull : IPGeolocationInfo
    {
        public RegionDbEntity regionDbEntity { get; set; }
        public string Lang { get; set; }
        public string CountryCallingCodeKey { get; set; }
    }
}
