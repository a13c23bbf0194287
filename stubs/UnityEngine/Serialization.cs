// Stand-in for Unity's engine: what Unity's serializer does for src/. Which fields are serialized, the
// defaults it gives fields left null, the copies Instantiate makes, and JsonUtility on top of Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsEngineType(Type t) => t.Assembly == typeof(Engine).Assembly;

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsPlainClass(Type t) => t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;

        static bool IsSerializable(Type t)
        {
            if (t.IsArray)
            {
                // Nesting is accepted here: int[][] or List<List<int>> count as serializable,
                // which Unity's serializer rejects.
                return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            }
            if (IsList(t))
            {
                return IsSerializable(t.GetGenericArguments()[0]);
            }
            // Only value types from this stub assembly pass, so a [Serializable] struct declared
            // in the game is not serialized here, unlike Unity.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && IsEngineType(t)) || IsPlainClass(t);
        }

        // The fields Unity serializes, base class first: public or [SerializeField], not static or readonly.
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && !(IsEngineType(t) && !IsEngineType(type)); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            return chain.SelectMany(t => t.GetFields(Instance)).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsNotSerialized && IsSerializable(f.FieldType));
        }

        // Unity's serializer leaves no string, array, List or serializable class null.
        internal static void FillDefaults(Component component)
        {
            if (!IsEngineType(component.GetType()))
            {
                Fill(component, 0);
            }
        }

        static void Fill(object target, int depth)
        {
            foreach (FieldInfo field in Fields(target.GetType()))
            {
                Type t = field.FieldType;
                object value = field.GetValue(target);
                if (value == null)
                {
                    value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0) : IsList(t) || IsPlainClass(t) ? Activator.CreateInstance(t) : null;
                    field.SetValue(target, value);
                }
                // Nested plain classes are filled only while depth is below 7, so eight levels in
                // all, whereas Unity's serializer goes down to a depth of 10.
                if (value != null && IsPlainClass(t) && depth < 7)
                {
                    Fill(value, depth + 1);
                }
            }
        }

        // Copies an object and its children with their components; references inside the copy point at the copy.
        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<(Component, Component)>();
            GameObject copy = CloneObject(source, map, pairs);
            foreach ((Component from, Component to) in pairs)
            {
                IEnumerable<FieldInfo> fields = IsEngineType(from.GetType()) ? EngineFields(from.GetType()) : Fields(from.GetType());
                foreach (FieldInfo field in fields)
                {
                    field.SetValue(to, Copy(field.GetValue(from), map));
                }
            }
            return copy;
        }

        static GameObject CloneObject(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            copy.tag = source.tag;
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localScale = source.transform.localScale;
            // Of a RectTransform's layout only anchorMax and anchoredPosition are copied, whereas
            // Unity's Instantiate also copies anchorMin, sizeDelta and pivot.
            if (source.transform is RectTransform rect)
            {
                ((RectTransform)copy.transform).anchorMax = rect.anchorMax;
                ((RectTransform)copy.transform).anchoredPosition = rect.anchoredPosition;
            }
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var clone = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(clone);
                if (c is Behaviour b)
                {
                    ((Behaviour)clone).enabled = b.enabled;
                }
                map[c] = clone;
                pairs.Add((c, clone));
            }
            foreach (Transform child in source.transform)
            {
                CloneObject(child.gameObject, map, pairs).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        // A built-in component's state: its own fields, less what is only true at run time.
        static IEnumerable<FieldInfo> EngineFields(Type type)
        {
            for (Type t = type; t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Instance).Where(f => !f.IsNotSerialized && !f.IsInitOnly))
                {
                    yield return f;
                }
            }
        }

        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        arrayCopy.SetValue(Copy(array.GetValue(i), map), i);
                    }
                    return arrayCopy;
                case IList list when IsList(value.GetType()):
                    var listCopy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list)
                    {
                        listCopy.Add(Copy(item, map));
                    }
                    return listCopy;
            }
            Type t = value.GetType();
            if (!IsPlainClass(t))
            {
                return value;
            }
            object copy = Activator.CreateInstance(t);
            foreach (FieldInfo field in Fields(t))
            {
                field.SetValue(copy, Copy(field.GetValue(value), map));
            }
            return copy;
        }

        internal static readonly JsonSerializerSettings Json = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        // Public and [SerializeField] fields only, no properties; references to engine objects are left out.
        class FieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                return Fields(objectType).Where(f => !typeof(Object).IsAssignableFrom(f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType)).Cast<MemberInfo>().ToList();
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) => ToJson(obj, false);

        /// <summary>
        /// Newtonsoft writes a bare array or primitive as such, whereas Unity's JsonUtility only
        /// handles an object at the top level.
        /// </summary>
        public static string ToJson(object obj, bool prettyPrint) => JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, Serialization.Json);

        /// <summary>
        /// Unity refuses a MonoBehaviour or ScriptableObject type here and needs FromJsonOverwrite,
        /// but this stub creates one anyway.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, Serialization.Json);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, Serialization.Json);
    }
}
