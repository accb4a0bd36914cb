using System.Collections.Generic;

namespace MiddleLayer_TotalDuration
{
    public class TotalDuration
    {
        public int totalDuration { get; set; }
    }
    public class Data
    {
        public List<List<TotalDuration>> data { get; set; }
    }

    /// <summary>
    /// Response envelope whose data holds a list of lists of totals, so a value is reached by two
    /// indexes.
    /// </summary>
    public class Root
    {
        public string type { get; set; }
        public Data data { get; set; }
    }
}
