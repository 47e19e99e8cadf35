/*
 * Resolves a regional database and domain for the current request's IP geolocation.
 * GetIPGeolocationInfoFull copies the geolocation and calls SetFieldsFromXML. That method finds
 * the region's element in App_Data/region.dbids.xml, takes its mappedTo value as a db key and
 * resolves it through GetRegionDbEntityByDbKey against appSettings. The XML paths depend on
 * HttpContext.Current, and the file is reloaded on each call.
 */
using System.Configuration;
using System.Linq;
using System.Xml.Linq;
using EVBERA.Geolocation;
using log4net;

namespace EVBERA.JalbeNia.MultiRegionHelper
{
    public class MultiRegionHelper
    {
        protected readonly ILog _log = LogManager.GetLogger("EVBERA.MultiRegionHelper");

        /// <summary>
        /// A single shared instance, created when the type initializes.
        /// </summary>
        private static MultiRegionHelper _instance = new MultiRegionHelper();

        public static MultiRegionHelper Instance
        {
            get
            {
                return _instance;
            }
        }

        public RegionDbEntity GetRegionDbEntityByDbKey(string dbKey)
        {
            // An empty dbKey reads the bare prefix key. Otherwise dbKey "de" reads
            // "core.region-map.de".
            var key = string.IsNullOrEmpty(dbKey) ? Constants.baseMapKeyString : Constants.baseMapKeyString+"."+dbKey;
            var region = ConfigurationManager.AppSettings[key];
            if (string.IsNullOrEmpty(region))
            {
                _log.DebugFormat("GetRegionDbEntityByDbKey. Can't find entity of region db with key = {0}", dbKey);

                // Unknown keys fall back to the first configured entity, which may itself be null.
                return Constants.DefaultRegionDbEntity;
            }

            var domain = Constants.BaseHost + "." + region;
            // This uses the same rule as Constants.RegionDbEntities, so both yield matching
            // connection-string keys for a region.
            var dbConnectionStringKey = region == Constants.BaseHostingRegion ? Constants.baseDbConnKeyString : Constants.baseDbConnKeyString + "." + region;
            return new RegionDbEntity(dbKey, region, dbConnectionStringKey, domain);
        }

        public string GetRegionKey()
        {
            // With no geolocation for the request, the result is an empty string.
            var ipGeo = new GeolocationHelper(Constants.DatabaseId).GetIPGeolocationFromHttpContext();
            if (ipGeo != null)
            {
                return ipGeo.Key;
            }

            return string.Empty;
        }

        public RegionDbEntity GetRegionDbEntityByRegionKey(string regionKey)
        {
            // Two lookups are chained: the XML maps the region key to a db key, then appSettings
            // maps the db key to a region.
            var dbKey = GetDbKeyByRegionKey(regionKey);
            return GetRegionDbEntityByDbKey(dbKey);
        }

        public IPGeolocationInfoFull GetIPGeolocationInfoFull()
        {
            var ipGeo = new GeolocationHelper(Constants.DatabaseId).GetIPGeolocationFromHttpContext();

            if (ipGeo == null)
            {
                return Constants.DefaultIPGeolocationInfo;
            }

            var res = new IPGeolocationInfoFull
            {
                Key = ipGeo.Key,
                City = ipGeo.City,
                IPStart = ipGeo.IPStart,
                IPEnd = ipGeo.IPEnd,
                TimezoneName = ipGeo.TimezoneName,
                TimezoneOffset = ipGeo.TimezoneOffset,
                regionDbEntity = null,
                Lang = "",
                CountryCallingCodeKey = ""
            };
            // When the XML has no element for the key, Lang and CountryCallingCodeKey stay empty
            // and the region becomes the default entity.
            this.SetFieldsFromXML(ref res);

            return res;
        }

        #region with old xml

        private string GetDbKeyByRegionKey(string regionKey)
        {
            // The fallback is the default entity's connection-string key, which callers then pass
            // on as a db key.
            var defaultDBKey = Constants.DefaultRegionDbEntity.DbConnectionStringKey;
            var res = defaultDBKey;

            var path = System.IO.Path.Combine(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/"), "region.dbids.xml");

            var xdoc = XDocument.Load(path);

            // SingleOrDefault throws if two elements share a name. An element without a name
            // attribute throws when its Value is read.
            var regionElement = xdoc.Root.Elements().SingleOrDefault(e => e.Attribute("name").Value == regionKey);
            if (regionElement == null)
            {
                res = defaultDBKey;
            }
            else
            {
                // A matched element without mappedTo also falls back to the default key.
                res = regionElement.Attribute("mappedTo") != null ? regionElement.Attribute("mappedTo").Value : defaultDBKey;
            }
            _log.DebugFormat("GetDbKeyByRegionKey. dbKey = {0}", res);

            return res;
        }

        private void SetFieldsFromXML(ref IPGeolocationInfoFull ipGeo)
        {
            var path = System.IO.Path.Combine(System.Web.HttpContext.Current.Server.MapPath("~/App_Data/"), "region.dbids.xml");

            var xdoc = XDocument.Load(path);

            var regionKey = ipGeo.Key;
            var regionElement = xdoc.Root.Elements().SingleOrDefault(e => e.Attribute("name").Value == regionKey);
            if (regionElement == null)
            {
                ipGeo.regionDbEntity = Constants.DefaultRegionDbEntity;
            }
            else
            {
                string dbKey = regionElement.Attribute("mappedTo") != null ? regionElement.Attribute("mappedTo").Value : Constants.DefaultRegionDbEntity.DbConnectionStringKey;
                _log.Debug("SetFieldsFromXML. dbKey = " + dbKey);

                // The mapped db key goes through appSettings, so an unconfigured mapping ends up
                // as the default entity.
                ipGeo.regionDbEntity = GetRegionDbEntityByDbKey(dbKey);

                ipGeo.Lang = regionElement.Attribute("lang") != null ? regionElement.Attribute("lang").Value : string.Empty;
                ipGeo.CountryCallingCodeKey = regionElement.Attribute("countryCallingCodeKey") != null ? regionElement.Attribute("countryCallingCodeKey").Value : string.Empty;
            }
        }

        #endregion
    }
}
