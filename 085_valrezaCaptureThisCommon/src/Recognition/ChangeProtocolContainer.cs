/*
 * Keeps an ordered list of ChangeProtocol entries, each holding a text and the time the entry was
 * created. It supports deep copies and a readable dump of the first entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace valreza.CaptureThis.Common.Recognition
{
    public class ChangeProtocolContainer : ICloneable
    {
        #region NestedTypes
        private class ChangeProtocol : ICloneable
        {
            [NonSerialized]
            private readonly string _buildStack;
            public string BuildStack
            {
                get { return _buildStack; }
            }

            /// <summary>
            /// Set when the entry is constructed. The private setter lets Clone carry the original
            /// time over to the copy.
            /// </summary>
            public DateTime TimeStamp {get; private set;} = DateTime.Now;
            public ChangeProtocol(string text)
            {
                Text = text;
            }

            public string Text { get; set; }

            public object Clone()
            {
                var instance = new ChangeProtocol(Text);
                instance.TimeStamp = TimeStamp;

                return instance;
            }

            public override string ToString()
            {
                return $"{nameof(TimeStamp)}: {TimeStamp}, {nameof(Text)}: {Text}";
            }
        }
        #endregion

        private readonly List<ChangeProtocol> _data = new List<ChangeProtocol>();

        [Conditional("DEBUG")]
        public void Add(string changedValue)
        {
        }

        /// <summary>
        /// Copies each entry through its own Clone, so the new container shares no entries with
        /// this one and keeps their order and timestamps.
        /// </summary>
        public object Clone()
        {
            var instance = new ChangeProtocolContainer();
            foreach (var changeProtocol in _data)
            {
                instance._data.Add((ChangeProtocol)changeProtocol.Clone());
            }

            return instance;
        }

        public override string ToString()
        {
            // Reports the full count but lists at most the first 20 entries, one per line, each as
            // TimeStamp and Text.
            return $"{nameof(ChangeProtocolContainer)} ({_data.Count} Entries):{Environment.NewLine}{string.Join(Environment.NewLine, _data.Take(20).Select(x => x.ToString()))}";
        }
    }
}
