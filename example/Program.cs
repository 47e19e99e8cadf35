/*
 * Runs code inside an ASP.NET application of a site folder, in requests whose remote address is a
 * chosen client IP. Main creates one Host and prints every region database entity. Then, for each
 * command-line IP, it prints what the helper resolves for that IP. Each Run installs
 * HttpContext.Current for one call only.
 */
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Hosting;

namespace EVBERA.JalbeNia.MultiRegionHelper.Example
{
    /// <summary>Does the web server's part: runs calls in requests of the ASP.NET application of a site folder</summary>
    public class Host : MarshalByRefObject
    {
        public static Host Create(string siteDir)
        {
            // Returns a proxy to a Host made in the new application domain, which is why Host
            // derives from MarshalByRefObject; the site root is mapped to virtual path "/".
            return (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", Path.GetFullPath(siteDir));
        }

        /// <summary>Runs the call in a request from the client IP</summary>
        public string Run(string clientIP, Func<string> call)
        {
            // HttpRequest.UserHostAddress reads GetRemoteAddress, so code under the call sees
            // clientIP as the client address.
            HttpContext.Current = new HttpContext(new ClientRequest(clientIP));
            try
            {
                return call();
            }
            finally
            {
                // Cleared even when the call throws, so no later code sees this request.
                HttpContext.Current = null;
            }
        }

        private class ClientRequest : SimpleWorkerRequest
        {
            private readonly string _clientIP;

            public ClientRequest(string clientIP) : base("", "", new StringWriter())
            {
                _clientIP = clientIP;
            }

            public override string GetRemoteAddress()
            {
                return _clientIP;
            }
        }
    }

    public static class Program
    {
        /// <summary>Prints the region databases, then the region of each client IP given</summary>
        public static void Main(string[] args)
        {
            // The site folder is the parent of the binary directory.
            var host = Host.Create(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            Console.WriteLine(host.Run("", () => string.Join(Environment.NewLine, Constants.RegionDbEntities.Select(Describe))));
            foreach (var ip in args)
            {
                Console.WriteLine(ip + ": " + host.Run(ip, Visitor));
            }
        }

        public static string Visitor()
        {
            var helper = MultiRegionHelper.Instance;
            var regionKey = helper.GetRegionKey();
            var info = helper.GetIPGeolocationInfoFull();
            var region = new RegionDbEntityFull(info.regionDbEntity, info.Key, info.Lang, info.CountryCallingCodeKey);
            return string.Format("region '{0}', city '{1}', timezone '{2}' ({3}), lang '{4}', calling code '{5}', db {6}; by region key: {7}",
                regionKey, info.City, info.TimezoneName, info.TimezoneOffset, region.Lang, region.CountryCallingCodeKey, Describe(region), Describe(helper.GetRegionDbEntityByRegionKey(regionKey)));
        }

        public static string Describe(RegionDbEntity entity)
        {
            // For example, key us, hosting region us, connection string key core.us and domain
            // jalbenia.us give "[us] us, core.us, jalbenia.us".
            return string.Format("[{0}] {1}, {2}, {3}", entity.RegionDbKey, entity.HostingRegion, entity.DbConnectionStringKey, entity.Domain);
        }
    }
}
