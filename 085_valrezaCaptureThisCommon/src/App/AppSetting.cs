/*
 * Holds a key and a string value as one serializable pair; the two-argument constructor sets both,
 * and ToString prints them as "Key: k, Value: v".
 */
namespace valreza.CaptureThis.Common.App
{
    using System;

    [Serializable]
    public class AppSetting
    {
        public AppSetting()
        {
        }

        public AppSetting(string key, string value) : this()
        {
            this.Key = key;
            this.Value = value;
        }

        public string Key { get; set; }

        public string Value { get; set; }

        public override string ToString()
        {
            return $"Key: {this.Key}, Value: {this.Value}";
        }
    }

}
