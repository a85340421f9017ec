/*
 * Stores AdapterBuilder instances keyed by Type. The key is the type's full name, so lookups match
 * on that name. A second Add for the same type throws, while the indexer setter replaces the
 * entry.
 */
using System;
using System.Xml.Serialization;

namespace DrameTec.ImageZoom
{
    using System.Collections;    

    public class AdapterCollection: System.Collections.DictionaryBase
    {
		private static string GetKey(Type key) {
			return key.FullName;
		}
		
		public void Add(Type key, AdapterBuilder value)
		{
			Dictionary.Add(GetKey(key), value);
		}

		public bool Contains(Type key)
		{
			return Dictionary.Contains(GetKey(key));
		}

		public void Remove(Type key)
		{
			Dictionary.Remove(GetKey(key));
		}

		public AdapterBuilder this[Type key] 
		{
			get
			{
				return (AdapterBuilder) Dictionary[GetKey(key)];
			}
			set
			{
				Dictionary[GetKey(key)] = value;
			}
		}		
    }

}
