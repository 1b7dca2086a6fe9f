// Stand-in for the engine: assets are the host's prefabs and the JSON files under <output>/Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly string Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		static Dictionary<string, Object> _assets = new Dictionary<string, Object>();
		static Dictionary<(Type, string), Object> _blanks = new Dictionary<(Type, string), Object>();
		static Dictionary<string, string> _paths;

		public static T Load<T>(string p_path) where T : Object
		{
			return (T)Find(typeof(T), p_path, false);
		}

		public static T[] LoadAll<T>(string p_path) where T : Object
		{
			string folder = Path.Combine(Root, p_path);
			if (!Directory.Exists(folder))
				return new T[0];
			// Only JSON assets are found here, so prefabs held by the host are never returned,
			// unlike Unity, whose LoadAll also gives prefabs under the folder.
			return Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal).Select(f => Asset(Key(f))).OfType<T>().ToArray();
		}

		// A prefab, else the JSON asset (by path, or by name for references), else a blank placeholder for art.
		internal static Object Find(Type p_type, string p_key, bool p_byName)
		{
			if (p_type == typeof(GameObject) || typeof(Component).IsAssignableFrom(p_type))
			{
				StandInHost._prefabs.TryGetValue(p_key, out GameObject prefab);
				return prefab is null || p_type == typeof(GameObject) ? prefab : prefab.GetComponent(p_type);
			}
			string name = Path.GetFileName(p_key);
			string path = p_byName ? Paths().GetValueOrDefault(p_key) : p_key;
			Object asset = path == null ? null : Asset(path);
			if (p_type.IsInstanceOfType(asset))
				return asset;
			if (p_type.Assembly != typeof(Object).Assembly || typeof(ScriptableObject).IsAssignableFrom(p_type))
				return null;
			// For an engine type that is not a ScriptableObject, a missing asset gives a blank
			// instance named after the last path part and cached per type and name, where Unity
			// would return null.
			if (!_blanks.TryGetValue((p_type, name), out asset))
			{
				asset = (Object)Activator.CreateInstance(p_type, true);
				asset._name = name;
				_blanks[(p_type, name)] = asset;
			}
			return asset;
		}

		static string Key(string p_file)
		{
			return Path.ChangeExtension(Path.GetRelativePath(Root, p_file), null).Replace('\\', '/');
		}

		static Dictionary<string, string> Paths()
		{
			return _paths ??= Directory.Exists(Root) ? Directory.GetFiles(Root, "*.json", SearchOption.AllDirectories).ToDictionary(f => Path.GetFileNameWithoutExtension(f), Key) : new Dictionary<string, string>();
		}

		static Object Asset(string p_path)
		{
			if (_assets.TryGetValue(p_path, out Object asset))
				return asset;
			string file = Path.Combine(Root, p_path + ".json");
			if (!File.Exists(file))
				return null;
			JObject json = JObject.Parse(File.ReadAllText(file));
			string type = (string)json["$type"];
			asset = (Object)Activator.CreateInstance(AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a == typeof(Object).Assembly || a.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine"))
				.SelectMany(a => a.GetTypes()).First(t => t.Name == type && typeof(Object).IsAssignableFrom(t)), true);
			asset._name = Path.GetFileName(p_path);
			// Cached before it is filled, so assets may refer to each other.
			_assets[p_path] = asset;
			JsonSerializer.Create(JsonUtility.Settings).Populate(json.CreateReader(), asset);
			return asset;
		}
	}

	// Hands on to Newtonsoft.Json, with the engine's rule: public or [SerializeField] fields, no properties.
	public static class JsonUtility
	{
		internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
		{
			ContractResolver = new FieldResolver(),
			Converters = { new ObjectConverter() },
			ObjectCreationHandling = ObjectCreationHandling.Replace,
			MetadataPropertyHandling = MetadataPropertyHandling.Ignore
		};

		public static string ToJson(object p_obj)
		{
			return JsonConvert.SerializeObject(p_obj, Settings);
		}

		public static T FromJson<T>(string p_json)
		{
			return JsonConvert.DeserializeObject<T>(p_json, Settings);
		}

		class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type p_type)
			{
				List<MemberInfo> fields = new List<MemberInfo>();
				for (Type t = p_type; t != null; t = t.BaseType)
					fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized));
				return fields;
			}

			protected override JsonProperty CreateProperty(MemberInfo p_member, MemberSerialization p_memberSerialization)
			{
				JsonProperty property = base.CreateProperty(p_member, p_memberSerialization);
				property.Readable = property.Writable = true;
				return property;
			}
		}

		// An engine object is written as its name: a string is resolved by name, an object is an inline instance.
		class ObjectConverter : JsonConverter
		{
			public override bool CanConvert(Type p_type)
			{
				return typeof(Object).IsAssignableFrom(p_type);
			}

			public override object ReadJson(JsonReader p_reader, Type p_type, object p_existing, JsonSerializer p_serializer)
			{
				if (p_reader.TokenType == JsonToken.String)
					return Resources.Find(p_type, (string)p_reader.Value, true);
				if (p_reader.TokenType != JsonToken.StartObject)
					return null;
				object inline = Activator.CreateInstance(p_type, true);
				p_serializer.Populate(p_reader, inline);
				return inline;
			}

			public override void WriteJson(JsonWriter p_writer, object p_value, JsonSerializer p_serializer)
			{
				p_writer.WriteValue(((Object)p_value).name);
			}
		}
	}
}
