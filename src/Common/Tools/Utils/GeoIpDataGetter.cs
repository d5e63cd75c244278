using System.Globalization;

namespace Common.Tools.Utils
{
    /// <summary>
    /// Where the user is. The country is the two-letter code of the region set on this computer.
    /// </summary>
    public class GeoIpDataGetter
    {
        public static GeoIpDataGetter Instance { get; } = new GeoIpDataGetter();

        private GeoIpDataGetter()
        {
        }

        public string CurrentCountry => RegionInfo.CurrentRegion.TwoLetterISORegionName;
    }
}
