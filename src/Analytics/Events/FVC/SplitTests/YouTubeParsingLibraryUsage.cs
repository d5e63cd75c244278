/*
 * Groups five event types, each storing a split test group; ParserFailEvent also stores a parser
 * type name.
 */
using SplitTesting;

namespace Analytics.Events.FVC.SplitTests
{
    public static class YouTubeParsingLibraryUsage
    {
        public class FirstStartEvent : IEvent
        {
            public FirstStartEvent(SplitTestGroup group)
            {
                Group = group;
            }

            public SplitTestGroup Group { get; }
        }

        /// <summary>
        /// Same shape as FirstStartEvent but a separate type, so the two are told apart only by
        /// class.
        /// </summary>
        public class FvdFirstStartEvent : IEvent
        {
            public FvdFirstStartEvent(SplitTestGroup group)
            {
                Group = group;
            }

            public SplitTestGroup Group { get; }
        }

        /// <summary>
        /// ParsingFailedEvent and ParsingSucceededEvent hold identical data; only the class records
        /// the outcome.
        /// </summary>
        public class ParsingFailedEvent : IEvent
        {
            public ParsingFailedEvent(SplitTestGroup group)
            {
                Group = group;
            }

            public SplitTestGroup Group { get; }
        }

        public class ParsingSucceededEvent : IEvent
        {
            public ParsingSucceededEvent(SplitTestGroup group)
            {
                Group = group;
            }

            public SplitTestGroup Group { get; }
        }

        public class ParserFailEvent : IEvent
        {
            /// <summary>
            /// The parameters come in the order name, then group; both are stored as given, with no
            /// null check.
            /// </summary>
            public ParserFailEvent(string parserTypeName, SplitTestGroup group)
            {
                ParserTypeName = parserTypeName;
                Group = group;
            }

            public string ParserTypeName { get; }

            public SplitTestGroup Group { get; }
        }
    }
}
