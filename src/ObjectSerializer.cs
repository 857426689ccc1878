using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

/// <summary>
/// Turns objects into bytes and back through JSON, keeping type names so a read gives back the
/// written types. Like the binary serializer of the engine's platform, it keeps every field, public
/// or not, except [NonSerialized] ones, delegates and engine objects, and no property.
/// </summary>
public static class ObjectSerializer
{
    private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
    {
        TypeNameHandling = TypeNameHandling.All,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        ContractResolver = new FieldsResolver()
    };

    public static byte[] ObjectToByteArray(this object obj)
    {
        return Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(obj, _settings));
    }

    public static object ByteArrayToObject(this byte[] data)
    {
        return JsonConvert.DeserializeObject(Encoding.UTF8.GetString(data), _settings);
    }

    private class FieldsResolver : DefaultContractResolver
    {
        protected override List<MemberInfo> GetSerializableMembers(Type objectType)
        {
            List<MemberInfo> members = new List<MemberInfo>();
            HashSet<string> names = new HashSet<string>();
            for (Type t = objectType; t != null && t != typeof(object) && t != typeof(UnityEngine.Object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(field.FieldType)
                        && !typeof(UnityEngine.Object).IsAssignableFrom(field.FieldType) && names.Add(field.Name))
                    {
                        members.Add(field);
                    }
                }
            }
            return members;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);
            property.Readable = true;
            property.Writable = true;
            return property;
        }

        /// <summary>
        /// Records whose only constructors take arguments (FightSymbolSequence) are read back by
        /// filling their fields, without calling a constructor.
        /// </summary>
        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            JsonObjectContract contract = base.CreateObjectContract(objectType);
            if (contract.DefaultCreator == null && !objectType.IsAbstract)
            {
                contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
            }
            return contract;
        }
    }
}
