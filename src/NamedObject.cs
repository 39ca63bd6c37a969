/*
 * Base class for named model objects, whose identity and ordering come only from nome, so
 * CollectionSorting.Sort orders them by name. duplica makes a deep copy by a JSON round trip and
 * gives it a name not used by any sibling, which duplicaNome finds by bumping a trailing number.
 * Setting nome raises a property-changed notification.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

namespace Radiatori
{
    public abstract class NamedObject : NotifiableObject, IComparable<NamedObject>, IEquatable<NamedObject>
    {
        protected string _nome;
        public virtual string nome
        {
            get
            {
                return _nome;
            }
            set
            {
                _nome = value;
                OnPropertyChanged("nome");
            }
        }

        public bool Equals(NamedObject other)
        {
            // Equality is an ordinal, case-sensitive comparison of names, not a reference check.
            return nome.Equals(other.nome);
        }

        public int CompareTo(NamedObject obj)
        {
            // string.CompareTo is culture-sensitive, so sort order follows the current culture.
            return nome.CompareTo(obj.nome);
        }

        /// <summary>
        /// T must be the concrete type of this object so deserialization builds the right subclass.
        /// The same settings are used for both directions so that ignored properties are written
        /// and read back.
        /// </summary>
        public NamedObject duplica<T>(IEnumerable<NamedObject> siblings)
        {
            string newName = duplicaNome(siblings);

            JsonSerializerSettings serializerSettings = new JsonSerializerSettings
            {
                ContractResolver = new IgnoreJsonAttributesResolver()
            };
            var newItem = (NamedObject)(object)JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(this, Formatting.Indented, serializerSettings), serializerSettings);
            newItem.nome = newName;
            return newItem;
        }

        /// <summary>
        /// The current name itself is never returned, even if no sibling uses it. Examples: "Bagno"
        /// becomes "Bagno 2", or "Bagno 3" if "Bagno 2" exists. "Camera007" becomes "Camera8"
        /// because leading zeros are lost when parsed. A trailing number too large for a long makes
        /// long.Parse throw.
        /// </summary>
        public string duplicaNome(IEnumerable<NamedObject> siblings)
        {
            string newName = nome;
            bool duplicato = false;
            do
            {
                var presumedVersion = Regex.Match(newName, @"\d+$").Value;

                if (presumedVersion.Length == 0)
                {
                    newName += " 2";
                }
                else
                {
                    var nextVersion = (long.Parse(presumedVersion) + 1).ToString();
                    newName = newName.Substring(0, newName.Length - presumedVersion.Length) + nextVersion;
                }

                duplicato = false;
                foreach (var item in siblings)
                {
                    if (item.nome.Equals(newName))
                    {
                        duplicato = true;
                        break;
                    }
                }

            } while (duplicato);
            return newName;
        }

        protected NamedObject()
        {
        }
        
        /// <summary>
        /// Unlike IgnoreJsonAttributesResolver, this keeps JsonIgnore and converters and only drops
        /// read-only properties.
        /// </summary>
        protected class WritablePropertiesOnlyResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {

                IList<JsonProperty> props = base.CreateProperties(type, memberSerialization);
                return props.Where(p => p.Writable).ToList();
            }
        }

    }
}
