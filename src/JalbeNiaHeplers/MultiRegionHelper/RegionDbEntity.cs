/*
 * Holds one region's db key, hosting region, domain and web.config connection-string key. The copy
 * constructor duplicates these four values. ObjectType reports the runtime type, so a subclass
 * instance reports the subclass.
 */
using System;

namespace EVBERA.JalbeNia.MultiRegionHelper
{
    public class RegionDbEntity
    {
        public string RegionDbKey { get; set; }

        public string HostingRegion { get; set; }

        public string Domain { get; set; }

        //Key in web.config
        public string DbConnectionStringKey { get; set; }

        public Type ObjectType => this.GetType();


        /// <summary>
        /// The arguments come in the order key, region, connection-string key, domain, which
        /// differs from the property order.
        /// </summary>
        public RegionDbEntity(string regionDbKey, string hostingRegion, string dbConnectionStringName, string domain)
        {
            RegionDbKey = regionDbKey;
            HostingRegion = hostingRegion;
            Domain = domain;
            DbConnectionStringKey = dbConnectionStringName;
        }

        public RegionDbEntity(RegionDbEntity regionDbEntity)
        {
            this.RegionDbKey = regionDbEntity.RegionDbKey;
            this.HostingRegion = regionDbEntity.HostingRegion;
            this.Domain = regionDbEntity.Domain;
            this.DbConnectionStringKey = regionDbEntity.DbConnectionStringKey;
        }
    }
}
