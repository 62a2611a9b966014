// Stand-in for Firebase Remote Config: ConfigValue, one value as GetValue returns it.
using System.Globalization;

namespace Firebase.RemoteConfig
{
    public struct ConfigValue
    {
        internal ConfigValue(string value)
        {
            StringValue = value ?? "";
        }

        public string StringValue { get; }

        public long LongValue
        {
            get
            {
                long value;
                long.TryParse(StringValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
                return value;
            }
        }
    }
}
