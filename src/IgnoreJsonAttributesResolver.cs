/*
 * A Json.NET contract resolver that clears each property's Ignored flag and converter, so
 * JsonIgnore-marked properties are serialized too. NamedObject.duplica uses it for its JSON deep
 * copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Radiatori
{
    internal class IgnoreJsonAttributesResolver : DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
        {
            IList<JsonProperty> props = base.CreateProperties(type, memberSerialization);
            foreach(var tmp in props)
            {
                tmp.Ignored = false;
                tmp.Converter = null;
            }
            // Read-only properties are dropped because deserialization could not set them back on
            // the copy.
            return props.Where(p => p.Writable).ToList();
        }
    }
}
