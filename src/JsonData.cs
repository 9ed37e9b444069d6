/*
 * JsonData holds either a string-keyed dictionary of values or an ordered list, and turns them
 * into JSON text or into typed objects. The typed getters read only the dictionary and throw
 * InvalidDataException when the stored value has the wrong type, with a few numeric widenings
 * allowed. ToObject and FillObject walk the target type's public fields by reflection through
 * DeserializeObject, which reads each field by name. Nested JsonData becomes a nested object, a
 * List or an array, and list items pass through DeserializeListElement. Instances are built with
 * Activator.CreateInstance, so class targets need a public parameterless constructor.
 */
using System.Collections.Generic;
using MaiJson = System.Collections.Generic.Dictionary<string, object>;
using System.IO;
using System.Text;
using MaiArray = System.Collections.Generic.List<object>;
using System.Reflection;
using System;


namespace fastJSON {
    public class JsonData
    {
        /// <summary>
        /// The dictionary part; Clone replaces this reference on the copy, so it is not readonly.
        /// </summary>
        private MaiJson m_Data = new MaiJson();
        /// <summary>
        /// The same list is reachable both through this public field and through ListData; Count
        /// and the int indexer read only this list, never the dictionary.
        /// </summary>
        public  MaiArray m_ListData = new MaiArray();
        /// <summary>
        /// json 结构
        /// </summary>
        public MaiJson Data { get { return m_Data; } }

        /// <summary>
        /// 数组 格式
        /// </summary>
        public MaiArray ListData { get { return m_ListData; } }

        /// <summary>
        /// 通过 key 索引
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object this[string key]
        {
            get {
                // A missing key and a key stored with null both yield null, so callers cannot tell
                // them apart here; use ContainsKey for that.
                if (m_Data.ContainsKey(key)) {
                    return m_Data[key];
                }
                return null;
            }

            set {
                // Assigning to an existing key overwrites it instead of throwing as Dictionary.Add
                // would.
                m_Data[key] = value;
            }

        }
        /// <summary>
        /// 获取元素数目
        /// </summary>
        public int Count { get { return m_ListData.Count; } }

        /// <summary>
        /// 通过 index 索引
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public object this[int index] {
            get {
                // An index at or past Count yields null, but a negative index still reaches the
                // List indexer and throws ArgumentOutOfRangeException.
                if (m_ListData.Count > index) {
                    return m_ListData[index];
                }
                return null;
            }
        }
        /// <summary>
        /// 清空
        /// </summary>
        public void Init()
        {
            // Both containers are emptied, so a reused instance serializes as an empty dictionary
            // afterwards.
            m_ListData.Clear();
            m_Data.Clear();
        }
        /// <summary>
        /// 释放
        /// </summary>
        public void Release()
        {
        }
        /// <summary>
        /// 添加对象
        /// </summary>
        /// <param name="value"></param>
        public void Add(object value)
        {
            // Null values are dropped silently, so Count reflects only non-null additions.
            if (value != null) {
                m_ListData.Add(value);
            }
        }
        /// <summary>
        /// 删除key值的成员
        /// </summary>
        /// <param name="key"></param>
        public void RemoveKey(string key)
        {
            if (m_Data.ContainsKey(key)) {
                m_Data.Remove(key);
            }
        }
        /// <summary>
        /// 添加kv
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public void Add(string key, object value)
        {
            // Removing first turns Add into an overwrite; without it Dictionary.Add would throw on
            // a duplicate key.
            RemoveKey(key);
            m_Data.Add(key, value);
        }
        /// <summary>
        /// 转为 JSON 格式
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // If both containers hold data, only the list is serialized and the dictionary is left
            // out; when both are empty the empty dictionary is serialized.
            if (m_ListData.Count > 0) {
                return fastJSON.JSON.ToJSON(m_ListData);
            } else
                return fastJSON.JSON.ToJSON(m_Data);
        }
        /// <summary>
        /// 是否包含key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(string key)
        {
            return m_Data.ContainsKey(key);
        }
        /// <summary>
        /// 获取KeyValue
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public object GetValue(string key)
        {
            if (m_Data.ContainsKey(key)) {
                return m_Data[key];
            }
            return null;
        }
        /// <summary>
        /// 通过key获取字符串
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetString(string key)
        {
            object obj = GetValue(key);
            // Missing keys and stored nulls return null rather than throwing; only a non-null
            // value of another type throws.
            if (obj == null) {
                return null;
            }

            if (obj is string) {
                return obj as string;
            } else
                throw new InvalidDataException(string.Format("{0}-{1} : is Not string type", key, obj));

        }
        /// <summary>
        /// 通过key 获取 object
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public JsonData GetObject(string key)
        {
            object obj = GetValue(key);
            if (obj == null)
                return null;

            // Both JSON objects and JSON arrays are stored as JsonData, so this check cannot tell
            // them apart.
            if (obj is JsonData) {
                return obj as JsonData;
            } else
                throw new InvalidDataException(string.Format("{0}-{1} : is Not object type", key, obj));

        }
        /// <summary>
        /// 通过key 获取 int
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int GetInt(string key)
        {
            object obj = GetValue(key);
            // No conversion is attempted: a missing key, a long or a float all throw.
            if (obj is int) {
                return (int)obj;
            }
            throw new InvalidDataException(string.Format("{0}-{1} : is Not Integer type", key, obj));
        }
        /// <summary>
        /// 通过key 获取 long
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public long GetLong(string key)
        {
            object obj = GetValue(key);
            if (obj is long) {
                return (long)obj;
            }
            // A stored int is widened to long, so small numbers parsed as int are still accepted.
            if (obj is int) {
                return (int)obj;
            }
            throw new InvalidDataException(string.Format("{0}-{1} : is Not long type", key, obj));

        }
        /// <summary>
        /// 通过key 获取 float
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public float GetFloat(string key)
        {
            object obj = GetValue(key);
            if (obj is float) {
                return (float)obj;
            } else if (obj is int) {
                return (int)obj;
            } else if (obj is string) {
                float res = 0;
                // Parsing uses the current culture; for example "2.5" gives 2.5f, while "abc"
                // fails and falls through to the throw.
                if (float.TryParse(obj as string, out res)) {
                    return res;
                }
            }
            throw new InvalidDataException(string.Format("{0}-{1} : is Not float type", key, obj));

        }
        /// <summary>
        /// 通过key 获取 bool
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool GetBool(string key)
        {
            object obj = GetValue(key);
            // Only a real bool is accepted; strings such as "true" and numbers throw.
            if (obj is bool) {
                return (bool)obj;
            }
            throw new InvalidDataException(string.Format("{0}-{1} : is Not boolean type", key, obj));
        }
        /// <summary>
        /// 通过key 获取 数组
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public JsonData GetArray(string key)
        {
            object obj = GetValue(key);
            // Unlike GetObject, a missing key throws here because null is not JsonData.
            if (obj is JsonData) {
                return obj as JsonData;
            }
            throw new InvalidDataException(string.Format("{0}-{1} : is Not array type", key, obj));
        }

        /// <summary>
        /// 转换为目标对象
        /// </summary>
        public static T ToObject<T>(JsonData aData)
        {
            if (aData == null)
                throw new System.ArgumentNullException("JsonData aData");

            return aData.ToObject<T>();
        }
        /// <summary>
        /// 转换为目标对象
        /// </summary>
        public T ToObject<T>()
        {
            System.Type type = typeof(T);
            // Rejects value types that are neither enums nor primitives, such as user-defined
            // structs; classes, enums and primitives pass.
            if (type.IsClass == false && type.IsValueType && type.IsEnum == false && type.IsPrimitive == false)
                throw new InvalidDataException("Not a Valid T type");

            // Throws for abstract classes, interfaces, and classes without a public parameterless
            // constructor.
            object obj = Activator.CreateInstance(type);

            FillObject(obj);

            return (T)obj;
        }
        /// <summary>
        /// 通常格式序列化
        /// </summary>
        /// <param name="target"></param>
        public void FillObject(object target)
        {
            // The runtime type is used, so a derived instance is filled with the derived type's
            // fields as well; a null target throws on GetType.
            Type sourceType = target.GetType();
            if (sourceType.IsClass == false && sourceType.IsValueType && sourceType.IsEnum == false && sourceType.IsPrimitive == false)
                throw new InvalidDataException("Not a Valid T type");

            DeserializeObject(target, this, sourceType);
        }
        /// <summary>
        /// 序列化 T
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns>the filled T</returns>
        public T FillObject<T>()
        {
            Type type = typeof(T);
            // The type check happens inside FillObject(object) after the instance has already been
            // created.
            object obj = Activator.CreateInstance(type);
            FillObject(obj);
            return (T)obj;
        }
        /// <summary>
        /// 容器类全覆盖
        /// </summary>
        /// <param name="from"></param>
        public void MergeFrom(JsonData from)
        {
            if (from != null) {
                // Keys from the source overwrite existing ones, and the values themselves are
                // shared, not copied.
                foreach (KeyValuePair<string, object> kv in from.Data) {
                    m_Data[kv.Key] = kv.Value;
                }
                foreach (var obj in from.ListData) {
                    // List items are appended, so merging the same source twice duplicates its
                    // items.
                    m_ListData.Add(obj);
                }
            }
        }
        /// <summary>
        /// 浅拷贝
        /// </summary>
        public JsonData Clone()
        {
            JsonData data = new JsonData();
            // Only one container is copied: the dictionary if it has entries, otherwise the list,
            // so data in the list of an instance whose dictionary is non-empty is not carried
            // over. The copied values are shared with the original.
            if (m_Data.Count > 0) {
                data.m_Data = new MaiJson(m_Data);
            } else if (m_ListData.Count > 0) {
                data.m_ListData = new MaiArray(m_ListData);
            }
            return data;
        }
        /// <summary>
        /// 浅拷贝
        /// </summary>
        /// <param name="origin"></param>
        /// <returns></returns>
        public static JsonData Clone(JsonData origin)
        {
            // A null origin throws NullReferenceException on the call.
            return origin.Clone();
        }

        private static object DeserializeListElement(object item, Type ContainType)
        {
            // The item's own runtime type drives the conversion, not ContainType; a null item
            // throws here.
            Type dataType = item.GetType();
            if (dataType.IsEnum) {
                // A boxed enum with an int underlying type unboxes to its number, and Enum.Parse
                // on the numeric string gives back the same enum value.
                int enumValue = (int)item;
                return Enum.Parse(dataType, enumValue.ToString());
            }

            // These four types pass through unchanged; any other non-JsonData item, for example a
            // long or double, returns null, and that null is added to the list.
            switch (dataType.ToString()) {
                case "System.String":
                case "System.Single":
                case "System.Int32":
                case "System.Boolean":
                    return item;

            }
            if (item is JsonData) {
                // A nested JsonData becomes a fresh ContainType instance filled recursively
                // through DeserializeObject.
                object newObj = Activator.CreateInstance(ContainType);
                DeserializeObject(newObj, item as JsonData, ContainType);
                return newObj;
            }
            return null;
        }

        private static void DeserializeObject(object obj, JsonData source, Type type)
        {
            // GetFields with no flags returns only public fields, so properties and private fields
            // are never filled.
            FieldInfo[] fields = type.GetFields();
            for (int i = 0, imax = fields.Length; i < imax; i++) {
                FieldInfo field = fields[i];
                // The match is on the full type name; each scalar case skips keys absent from the
                // source, leaving the field's current value, and the getters throw on a mismatched
                // stored type.
                switch (field.FieldType.ToString()) {
                    case "System.String":
                        {
                            if (!source.ContainsKey(field.Name))
                                continue;
                            string value = source.GetString(field.Name);
                            field.SetValue(obj, value);
                        }
                        continue;

                    case "System.Single":
                        {
                            if (!source.ContainsKey(field.Name))
                                continue;
                            // A stored int is widened, and a numeric string such as "3" becomes
                            // 3f.
                            float value = source.GetFloat(field.Name);
                            field.SetValue(obj, value);
                        }
                        continue;

                    case "System.Int32":
                        {
                            if (!source.ContainsKey(field.Name))
                                continue;
                            // A stored long throws here even if it would fit in an int.
                            int value = source.GetInt(field.Name);
                            field.SetValue(obj, value);
                        }
                        continue;

                    case "System.Boolean":
                        {
                            if (!source.ContainsKey(field.Name))
                                continue;
                            bool value = source.GetBool(field.Name);
                            field.SetValue(obj, value);
                        }
                        continue;
                }

                // All remaining field types are filled only when the key is present.
                if (source.ContainsKey(field.Name)) {
                    if (field.FieldType.IsEnum) {
                        // Enum fields expect a string holding the name or its number as text; a
                        // stored int throws from GetString.
                        string enumName = source.GetString(field.Name);

                        field.SetValue(obj, Enum.Parse(field.FieldType, enumName));
                    } else if (field.FieldType.IsGenericType) {
                        // Any generic field type uses its first type argument and always receives
                        // a List of that type, so SetValue throws ArgumentException when the field
                        // cannot hold a List.
                        Type ItemType = field.FieldType.GetGenericArguments()[0];
                        Type listDefinition = typeof(List<>);

                        Type listType = listDefinition.MakeGenericType(ItemType);
                        // The Add method is invoked by reflection because the element type is
                        // known only at run time.
                        MethodInfo addMethod = listType.GetMethod("Add");
                        var newlist = Activator.CreateInstance(listType);
                        // A stored null leaves the field unchanged; only the nested JsonData's
                        // list part is read, never its dictionary.
                        JsonData jsonData = source.GetObject(field.Name);
                        if (jsonData == null)
                            continue;
                        for (int j = 0, jmax = jsonData.Count; j < jmax; j++) {
                            var item = jsonData[j];
                            object newObj = DeserializeListElement(item, ItemType);
                            addMethod.Invoke(newlist, new object[] { newObj });
                        }
                        field.SetValue(obj, newlist);
                    } else if (field.FieldType.IsArray) {
                        // The elements are gathered in a List and then turned into an array with
                        // ToArray, so the array length equals the item count; three list items
                        // give a three-element array.
                        Type ItemType = field.FieldType.GetElementType();
                        Type listDefinition = typeof(List<>);

                        Type listType = listDefinition.MakeGenericType(ItemType);
                        MethodInfo addMethod = listType.GetMethod("Add");
                        MethodInfo toArr = listType.GetMethod("ToArray");

                        var newlist = Activator.CreateInstance(listType);

                        JsonData jsonData = source.GetObject(field.Name);
                        if (jsonData == null)
                            continue;
                        for (int j = 0, jmax = jsonData.Count; j < jmax; j++) {
                            var item = jsonData[j];
                            object newObj = DeserializeListElement(item, ItemType);
                            addMethod.Invoke(newlist, new object[] { newObj });
                        }
                        object data = toArr.Invoke(newlist, new object[] { });
                        field.SetValue(obj, data);
                    } else {
                        // Anything else is treated as a nested object: a stored null keeps the
                        // field's current value, and a non-JsonData value, such as a double for a
                        // double field, makes GetObject throw.
                        JsonData jsonData = source.GetObject(field.Name);
                        if (jsonData != null) {
                            // The nested instance is filled by recursing into DeserializeObject,
                            // so its fields follow the same rules.
                            var o = Activator.CreateInstance(field.FieldType);
                            DeserializeObject(o, jsonData, field.FieldType);
                            field.SetValue(obj, o);
                        }
                    }
                }
            }
        }

    }

}
