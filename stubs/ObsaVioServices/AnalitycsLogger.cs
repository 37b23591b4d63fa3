// Stand-in for the maker's ObsaVio.Analytics library (not available): writes one Trace line an event
// instead of sending it to the analytics service.
using System.Diagnostics;

namespace ObsaVio.Analytics
{
    public static class AnalyticsData
    {
        public enum Data
        {
            Start,
            Stop
        }
    }

    public class AnalitycsLogger
    {
        private static readonly AnalitycsLogger _instance = new AnalitycsLogger();

        public static AnalitycsLogger Instance
        {
            get { return _instance; }
        }

        public void LogRAIDEvent(AnalyticsData.Data data, string productId, string firmwareVersion, string details, string result = "", double seconds = 0)
        {
            Trace.WriteLine(string.Format("Analytics RAID {0}: product {1}, firmware {2}, details {3}, result {4}, {5} s",
                data, productId, firmwareVersion, details, result, seconds));
        }
    }
}
