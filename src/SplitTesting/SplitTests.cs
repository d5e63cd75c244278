/*
 * Static access point to one ISplitTestingService. InitWith keeps the first service it is given
 * until Clear resets it, and the lookups forward to that service, so InitWith must run first.
 */
namespace SplitTesting
{
    public static class SplitTests
    {
        static ISplitTestingService _service;

        //Reinit is needed due to tests
        public static void InitWith(ISplitTestingService splitTestingService)
        {
            if (_service != null) return;

            _service = splitTestingService;
        }

        public static void Clear() => _service = null;
        public static bool WasAdded<T>() where T : class, ISplitTest, new() => _service.WasAdded<T>();

        public static SplitTestGroup GetSplitTestGroupFor<T>() where T : class, ISplitTest, new() => _service.GetSplitTest<T>().CurrentGroup;
    }
}
