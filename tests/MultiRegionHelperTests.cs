/*
 * Checks the region library against the site in the folder above the test assembly, whose settings
 * and App_Data give two database entities. Each test runs its calls through one shared Host,
 * inside a request from a chosen client IP. It then compares Program.Describe strings with Base
 * and Us.
 */
using System.IO;
using System.Linq;
using EVBERA.JalbeNia.MultiRegionHelper.Example;
using Xunit;

namespace EVBERA.JalbeNia.MultiRegionHelper.Tests
{
    /// <summary>Calls the library in requests of the site in this folder (its Web.config and App_Data)</summary>
    public class MultiRegionHelperTests
    {
        /// <summary>
        /// Base has an empty database key and is also the expected default entity.
        /// </summary>
        private const string Base = "[] eu, core, jalbenia.eu";
        private const string Us = "[us] us, core.us, jalbenia.us";

        /// <summary>
        /// Created once and shared by every test in the class.
        /// </summary>
        private static readonly Host Site = Host.Create(Path.Combine(Path.GetDirectoryName(typeof(MultiRegionHelperTests).Assembly.Location), ".."));

        [Fact]
        public void RegionDbEntitiesComeFromTheSettings()
        {
            Assert.Equal(Base + " | " + Us + " | default " + Base,
                Site.Run("", () => string.Join(" | ", Constants.RegionDbEntities.Select(Program.Describe)) + " | default " + Program.Describe(Constants.DefaultRegionDbEntity)));
        }

        [Fact]
        public void GetRegionDbEntityByDbKeyGivesTheMappedEntityElseTheDefault()
        {
            // An empty key and an unknown key both fall back to the default.
            Assert.Equal(Us + " | " + Base + " | " + Base,
                Site.Run("", () => string.Join(" | ", new[] { "us", "", "unknown" }.Select(k => Program.Describe(MultiRegionHelper.Instance.GetRegionDbEntityByDbKey(k))))));
        }

        [Fact]
        public void GetRegionDbEntityByRegionKeyFollowsMappedToElseGivesTheDefault()
        {
            // XX and unknown both give the default entity.
            Assert.Equal(Us + " | " + Base + " | " + Base,
                Site.Run("", () => string.Join(" | ", new[] { "US", "XX", "unknown" }.Select(k => Program.Describe(MultiRegionHelper.Instance.GetRegionDbEntityByRegionKey(k))))));
        }

        [Theory]
        [InlineData("203.0.113.9", "US")]
        [InlineData("203.0.113.11", "")]
        public void GetRegionKeyGivesTheKeyOfTheClientIPsRange(string clientIP, string regionKey)
        {
            Assert.Equal(regionKey, Site.Run(clientIP, () => MultiRegionHelper.Instance.GetRegionKey()));
        }

        [Theory]
        [InlineData("203.0.113.2", "New York, America/New_York, -5, en, 1, " + Us)]
        [InlineData("198.51.100.7", "Paris, Europe/Paris, 1, , , " + Base)]
        [InlineData("192.0.2.1", ", , 0, , , " + Base)]
        public void GetIPGeolocationInfoFullDescribesTheClientIP(string clientIP, string description)
        {
            Assert.Equal(description, Site.Run(clientIP, () =>
            {
                var info = MultiRegionHelper.Instance.GetIPGeolocationInfoFull();
                // The field order matches the expected strings: city, timezone name, offset, lang,
                // calling code key, entity.
                return string.Join(", ", info.City, info.TimezoneName, info.TimezoneOffset, info.Lang, info.CountryCallingCodeKey, Program.Describe(info.regionDbEntity));
            }));
        }
    }
}
