/*
 * Settings holder with page sizes, a fetch threshold and a skip/top flag, and no behaviour of its
 * own.
 */
using Soap.Utils;


namespace Soap.MVVM
{
    public class AsyncDataProviderOptions
    {
        public int FirstPageSize { get; set; }
        public int RegularPageSize { get; set; }
        public int FetchThreashold { get; set; }
        public bool UseSkipTop { get; set; }
    }
}
