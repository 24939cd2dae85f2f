using System;
using System.Diagnostics;
using System.Windows.Threading;
using Newtonsoft.Json;
using Soap.Extensions;

namespace Soap.Utils
{
    /// <summary>
    /// Common helpers of the program: letting the UI catch up during long work on its thread,
    /// copying models, and enum captions.
    /// </summary>
    public static partial class SoapCommonUtils
    {
        /// <summary>
        /// Runs the UI messages waiting on this thread's dispatcher, and keeps doing so for the
        /// given time, so progress and busy indicators can draw while the caller works.
        /// </summary>
        public static void DoEvents(int milliseconds = 0)
        {
            var stopwatch = Stopwatch.StartNew();
            do
            {
                var frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
            }
            while (stopwatch.ElapsedMilliseconds < milliseconds);
        }

        /// <summary>
        /// A copy made by a JSON round trip, so it holds what the model serializes (its
        /// [JsonIgnore] members stay at their defaults); none for none.
        /// </summary>
        public static T DeepClone<T>(T source)
        {
            if (source == null)
            {
                return default;
            }

            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source));
        }

        public static string GetEnumDescription(Enum value)
        {
            return value.GetDescription();
        }
    }
}
