/*
 * Json.NET calls CreateProperty for each member while building a type's contract, and it drops any
 * member whose JSON name was registered through IgnoreProperty. Register names before the type is
 * first serialized with this resolver, because DefaultContractResolver caches the contracts it
 * builds.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace SysaRen.Core
{
    /// <summary>
    /// Leaves the named properties of a type out of the JSON, so that logs carry neither bytes
    /// nor personal data.
    /// </summary>
    public class PropertyRenameAndIgnoreSerializerContractResolver : DefaultContractResolver
    {
        private readonly Dictionary<Type, HashSet<string>> _ignores = new Dictionary<Type, HashSet<string>>();

        public void IgnoreProperty(Type type, params string[] jsonPropertyNames)
        {
            if (!_ignores.ContainsKey(type))
                _ignores[type] = new HashSet<string>();

            foreach (var name in jsonPropertyNames)
                _ignores[type].Add(name);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            foreach (var ignore in _ignores)
            {
                // A property matches on its JSON name when the registered type is its declaring
                // type or derives from it. For example, ignoring "Data" for a subclass also drops
                // a "Data" declared on that subclass's base.
                if (property.DeclaringType.IsAssignableFrom(ignore.Key) && ignore.Value.Contains(property.PropertyName))
                {
                    property.ShouldSerialize = i => false;
                    property.Ignored = true;
                }
            }
            return property;
        }
    }
}
