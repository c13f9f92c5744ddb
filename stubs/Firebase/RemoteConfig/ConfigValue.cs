// Stand-in for Firebase's ConfigValue: a remote config value as invariant-culture text.
using System.Globalization;

namespace Firebase.RemoteConfig
{
    public class ConfigValue
    {
        public string StringValue { get; internal set; } = "";

        public long LongValue => long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : 0;

        public double DoubleValue => double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;

        public bool BooleanValue => bool.TryParse(StringValue, out var v) && v;
    }
}
