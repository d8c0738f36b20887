using System.Collections.Generic;
using System.Text;

using Newtonsoft.Json;

/// <summary>
/// Reads the reward data of a quest milestone: UTF-8 text holding a JSON object of names to values,
/// for example {"id":"coins","coin1":"500","pulses":"2","medkits":"1"}.
/// </summary>
public static class MilestoneSerializer
{
    /// <summary>
    /// No data gives an empty string.
    /// </summary>
    public static string DeserializeFromByteArray(byte[] data)
    {
        if (data == null)
        {
            return string.Empty;
        }
        return Encoding.UTF8.GetString(data);
    }

    /// <summary>
    /// Number values come back as their text. An empty string gives an empty table.
    /// </summary>
    public static Dictionary<string, string> DesSerializeFromString(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return new Dictionary<string, string>();
        }
        return JsonConvert.DeserializeObject<Dictionary<string, string>>(text);
    }
}
