/*
 * Builds region database descriptors from appSettings. The base domain setting is split into a
 * host label and a hosting-region label. Each "core.region-map…" key becomes one RegionDbEntity
 * whose connection-string key and domain come from that split. DefaultRegionDbEntity and
 * DefaultIPGeolocationInfo are built on top of this list. The list is rebuilt from configuration
 * on every access.
 */
using System.Configuration;
using System.Linq;

namespace EVBERA.JalbeNia.MultiRegionHelper
{
    public static class Constants
    {
        public static readonly string DatabaseId = "jalbenia";

        public static readonly string baseMapKeyString = "core.region-map";
        public static readonly string baseDbConnKeyString = "core";
        public static readonly string personalDbConnKeyString = "personal";

        public static readonly string BaseDomain = ConfigurationManager.AppSettings["core.base-domain"];
        /// <summary>
        /// The first dot-separated label is the host and the second is the hosting region, so
        /// "a.b.c" gives host "a" and region "b". The setting needs at least two labels.
        /// </summary>
        public static readonly string BaseHost = BaseDomain.Split('.')[0];
        public static readonly string BaseHostingRegion = BaseDomain.Split('.')[1];
       
        // main
        public static RegionDbEntity DefaultRegionDbEntity
        {
            get
            {
                // The default is whichever region-map entry appSettings lists first, or null when
                // there are none.
                return RegionDbEntities.FirstOrDefault();
            }
        }

        // fictive
        public static IPGeolocationInfoFull DefaultIPGeolocationInfo
        {
            get
            {
                // A placeholder for when no geolocation is found: the strings are empty and the
                // region is the default entity.
                return new IPGeolocationInfoFull
                {
                    Key = "",
                    IPStart = "",
                    IPEnd = "",
                    City = "",
                    TimezoneName = "",
                    TimezoneOffset = 0,
                    Lang = "",
                    CountryCallingCodeKey = "",
                    regionDbEntity = DefaultRegionDbEntity
                };
            }
        }

        public static System.Collections.Generic.List<RegionDbEntity> RegionDbEntities
        {
            get
            {
                var regDbs = new System.Collections.Generic.List<RegionDbEntity>();
                // The prefix test also matches the bare prefix key itself, which then yields an
                // empty region key after the trim.
                var regionMapKeys = ConfigurationManager.AppSettings.AllKeys.Where(n => n.StartsWith(baseMapKeyString));
                foreach (var key in regionMapKeys)
                {
                    var regionKey = key.Substring(baseMapKeyString.Length).TrimStart('.');
                    var region = ConfigurationManager.AppSettings[key];
                    // For example, a key "core.region-map.de" with value "us" on a "b" host gives
                    // connection key "core.us" and domain "a.us". A value equal to the hosting
                    // region uses plain "core".
                    regDbs.Add(new RegionDbEntity(regionKey, region, region == BaseHostingRegion ? baseDbConnKeyString : (baseDbConnKeyString + "." + region), BaseHost + "." + region));
                }
                return regDbs;
            }
        }
    }
}
