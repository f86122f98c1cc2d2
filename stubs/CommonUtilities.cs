// Stand-in for the designer program's plug-in SDK (namespace CommonUtilities): only the members
// that the plug-in calls, and the host's JSON form of a page (ToJsonString), which the host example
// uses. The real SDK comes with the designer program, which is not available here.
using System.ComponentModel;
using System.Reflection;
using GrapeCity.Forguncy.Plugin;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace CommonUtilities
{
    public class PropertyChangedObjectBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The host's JSON: type names where the declared type differs, ShouldSerialize methods and
    /// DefaultValue honoured, [SaveJsonIgnore] properties left out, and a settable property loaded
    /// through its setter.
    /// </summary>
    public static class JsonUtilities
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            DefaultValueHandling = DefaultValueHandling.Ignore,
            ContractResolver = new SaveContractResolver()
        };

        public static string ToJsonString(object value)
        {
            return JsonConvert.SerializeObject(value, Formatting.Indented, Settings);
        }

        public static T FromJsonString<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        private class SaveContractResolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                if (property.Writable)
                {
                    property.ObjectCreationHandling = ObjectCreationHandling.Replace;
                }
                if (member.IsDefined(typeof(SaveJsonIgnoreAttribute), true))
                {
                    property.Ignored = true;
                }
                return property;
            }
        }
    }
}
