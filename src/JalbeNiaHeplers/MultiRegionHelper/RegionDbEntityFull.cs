/*
 * Extends the base region entity with a region key, a default language and a country calling code
 * key. One constructor takes all seven values and passes the first four to the base. The other
 * passes an existing base entity to the base constructor and adds the same three extra values.
 */
namespace EVBERA.JalbeNia.MultiRegionHelper
{
    /// <summary>DB region entity type</summary>
    public class RegionDbEntityFull : RegionDbEntity
    {
        /// <summary>Region identifier</summary>
        public string RegionKey { get; set; }
        /// <summary>Default language</summary>
        public string Lang { get; set; }
        /// <summary>Country Calling Code identifier</summary>
        public string CountryCallingCodeKey { get; set; }

        /// <summary>Ctor</summary>
        public RegionDbEntityFull(
            string key,
            string hostingRegion,
            string dbConnectionStringName,
            string domain,
            string regionKey,
            string lang,
            string countryCallingCodeKey) : base(key, hostingRegion, dbConnectionStringName, domain)
        {
            // The three extra values are stored exactly as given, with no checks, so null or empty
            // strings stay as they are.
            RegionKey = regionKey;
            Lang = lang;
            CountryCallingCodeKey = countryCallingCodeKey;
        }

        /// <summary>Ctor</summary>
        public RegionDbEntityFull(RegionDbEntity regionDbEntity, string regionKey, string lang, string countryCallingCodeKey)
            : base(regionDbEntity)
        {
            // This repeats the first constructor's assignments, so any new property must be set in
            // both constructors.
            RegionKey = regionKey;
            Lang = lang;
            CountryCallingCodeKey = countryCallingCodeKey;
        }
    }
}
