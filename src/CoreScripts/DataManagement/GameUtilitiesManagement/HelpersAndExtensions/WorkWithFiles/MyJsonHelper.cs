/*
 * Reads typed values out of JSONObject fields and writes dictionaries, lists, vectors and colours
 * back into them as fields. Each getter first checks that the key exists and falls back to a
 * default or an empty collection. The list, dictionary and range getters also treat a JSON null as
 * absent, but the scalar getters do not. Vectors and colours are stored as plain float arrays in
 * x,y,z and r,g,b,a order, so the Add and Get methods for each type must keep the same index
 * order. The dictionary readers pair keys[c] with list[c], so they rely on those two collections
 * running in step.
 */
namespace CoreScripts.DataManagement.GameUtilitiesManagement.HelpersAndExtensions.WorkWithFiles
{
    using System.Collections.Generic;
    using UnityEngine;

    public static class MyJsonHelper
    {
        /// <summary>
        /// A missing key gives a fresh empty JSONObject instead of null, so a caller can chain
        /// another lookup on the result. A key that is present but holds JSON null is returned as
        /// it is.
        /// </summary>
        public static JSONObject GetJsonObjField(JSONObject jsonObj, string field)
        {
            return jsonObj.HasField(field) ? jsonObj[field] : new JSONObject();
        }

        /// <summary>
        /// Unlike JSONObject.HasField, this also returns false when the key exists but its value is
        /// JSON null.
        /// </summary>
        public static bool HasField(JSONObject jsonObj, string field)
        {
            return jsonObj.HasField(field) && !jsonObj[field].IsNull;
        }

        /// <summary>
        /// The float value is cast, which truncates toward zero, so 2.9 gives 2 and -2.9 gives -2.
        /// The default is used only when the key is absent, not when its value is null.
        /// </summary>
        public static int GetIntField(this JSONObject jsonObj, string field, int defaultValue = 0)
        {
            return jsonObj.HasField(field) ? (int) jsonObj[field].n : defaultValue;
        }

        /// <summary>
        /// Reads the object's integer member i rather than casting the float n, as GetIntField
        /// does.
        /// </summary>
        public static long GetLongField(JSONObject jsonObj, string field, long defaultValue = 0)
        {
            return jsonObj.HasField(field) ? jsonObj[field].i : defaultValue;
        }

        /// <summary>
        /// As with the other scalar getters, defaultValue applies only to a missing key.
        /// </summary>
        public static float GetFloatField(this JSONObject jsonObj, string field, float defaultValue = 0)
        {
            return jsonObj.HasField(field) ? jsonObj[field].n : defaultValue;
        }

        public static bool GetBoolField(this JSONObject jsonObj, string field, bool defaultValue = false)
        {
            return jsonObj.HasField(field) ? jsonObj[field].b : defaultValue;
        }

        public static string GetStringField(this JSONObject jsonObj, string field, string defaultValue = "")
        {
            return jsonObj.HasField(field) ? jsonObj[field].str : defaultValue;
        }

        /// <summary>
        /// Returns a new list on every call. A missing or null field yields an empty list rather
        /// than null, so callers can iterate the result without checking it.
        /// </summary>
        public static List<float> GetListFloatField(JSONObject jsonObj, string field)
        {
            var result = new List<float>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                foreach (var item in jsonObj[field].list)
                {
                    result.Add(item.n);
                }

                return result;
            }

            return result;
        }

        /// <summary>
        /// Reads the first three entries, in the order AddVector3 writes them; any extra entries
        /// are ignored. An empty or missing array gives Vector3.zero. A non-empty array is expected
        /// to hold at least three numbers.
        /// </summary>
        public static Vector3 GetVector3Field(this JSONObject jsonObj, string field)
        {
            var v3List = GetListFloatField(jsonObj, field);
            return v3List.Count > 0 ? new Vector3(v3List[0], v3List[1], v3List[2]) : Vector3.zero;
        }

        /// <summary>
        /// Expects four entries in r,g,b,a order, as AddColor writes them. A missing or empty array
        /// gives white, not black or clear.
        /// </summary>
        public static Color GetColorField(JSONObject jsonObj, string field)
        {
            var colorList = GetListFloatField(jsonObj, field);
            return colorList.Count > 0 ? new Color(colorList[0], colorList[1], colorList[2], colorList[3]) : Color.white;
        }

        public static Color GetColorHexField(JSONObject jsonObj, string field)
        {
            Color resColor;
            // The parser leaves transparent black on failure, so an unreadable colour is white.
            return ColorUtility.TryParseHtmlString(GetStringField(jsonObj, field), out resColor) ? resColor : Color.white;
        }

        /// <summary>
        /// Each number is truncated by the int cast, so [1.7, -0.5] becomes [1, 0].
        /// </summary>
        public static List<int> GetListIntField(JSONObject jsonObj, string field)
        {
            var result = new List<int>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                foreach (var item in jsonObj[field].list)
                {
                    result.Add((int) item.n);
                }

                return result;
            }

            return result;
        }

        public static List<bool> GetListBoolField(JSONObject jsonObj, string field)
        {
            var result = new List<bool>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                foreach (var item in jsonObj[field].list)
                {
                    result.Add(item.b);
                }

                return result;
            }

            return result;
        }

        /// <summary>
        /// Reads each element's str member, so the array is expected to hold strings.
        /// </summary>
        public static List<string> GetListStringField(JSONObject jsonObj, string field)
        {
            var result = new List<string>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                foreach (var item in jsonObj[field].list)
                {
                    result.Add(item.str);
                }

                return result;
            }

            return result;
        }

        /// <summary>
        /// Unlike the other list getters, this returns the field's list property itself instead of
        /// building a new List.
        /// </summary>
        public static List<JSONObject> GetListJsonObjects(JSONObject jsonObj, string field)
        {
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                return jsonObj[field].list;
            }

            return new List<JSONObject>();
        }

        /// <summary>
        /// Walks the object's values by index and pairs each with keys[c]. The indexer assignment
        /// overwrites earlier entries, so a repeated key keeps its last value: {"a":1,"a":2} gives
        /// a = 2. A missing or null field yields an empty dictionary.
        /// </summary>
        public static Dictionary<string, float> GetDictStringFloat(JSONObject jsonObj, string field)
        {
            var result = new Dictionary<string, float>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                JSONObject fieldList = jsonObj[field];
                for (int c = 0; c < fieldList.list.Count; c++)
                {
                    result[fieldList.keys[c]] = fieldList.list[c].f;
                }

                return result;
            }

            return result;
        }

        /// <summary>
        /// Values are truncated by the int cast, so {"x":3.8} gives x = 3.
        /// </summary>
        public static Dictionary<string, int> GetDictStringInt(JSONObject jsonObj, string field)
        {
            var result = new Dictionary<string, int>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                JSONObject fieldList = jsonObj[field];
                for (int c = 0; c < fieldList.list.Count; c++)
                {
                    result[fieldList.keys[c]] = (int) fieldList.list[c].n;
                }

                return result;
            }

            return result;
        }

        public static Dictionary<string, bool> GetDictStringBool(JSONObject jsonObj, string field)
        {
            var result = new Dictionary<string, bool>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                JSONObject fieldList = jsonObj[field];
                for (int c = 0; c < fieldList.list.Count; c++)
                {
                    result[fieldList.keys[c]] = fieldList.list[c].b;
                }

                return result;
            }

            return result;
        }

        /// <summary>
        /// The values are the child JSONObjects themselves, so nested objects can be read further
        /// with the other helpers.
        /// </summary>
        public static Dictionary<string, JSONObject> GetDictStringObject(JSONObject jsonObj, string field)
        {
            var result = new Dictionary<string, JSONObject>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                JSONObject fieldList = jsonObj[field];
                for (int c = 0; c < fieldList.list.Count; c++)
                {
                    result[fieldList.keys[c]] = fieldList.list[c];
                }

                return result;
            }

            return result;
        }
        
        public static Dictionary<string, string> GetDictStringString(JSONObject jsonObj, string field)
        {
            var result = new Dictionary<string, string>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                JSONObject fieldList = jsonObj[field];
                for (int c = 0; c < fieldList.list.Count; c++)
                {
                    result[fieldList.keys[c]] = fieldList.list[c].str;
                }

                return result;
            }

            return result;
        }

        /// <summary>
        /// Produces the same dictionary as GetDictStringFloat for the same input.
        /// </summary>
        public static Dictionary<string, float> ConvertToDictStringFloat(JSONObject jsonObj, string field)
        {
            var result = new Dictionary<string, float>();
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                JSONObject fieldList = jsonObj[field];
                for (int c = 0; c < fieldList.list.Count; c++)
                {
                    result[fieldList.keys[c]] = fieldList.list[c].f;
                }
            }

            return result;
        }

        /// <summary>
        /// Works on the object passed in, with no presence or null check, so the caller must pass
        /// an object that has keys.
        /// </summary>
        public static Dictionary<string, int> ConvertToDictStringInt(JSONObject jsonObj)
        {
            var result = new Dictionary<string, int>();
            for (int c = 0; c < jsonObj.list.Count; c++)
            {
                result[jsonObj.keys[c]] = (int) jsonObj.list[c].n;
            }

            return result;
        }

        public static Dictionary<string, bool> ConvertToDictStringBool(JSONObject jsonObj)
        {
            var result = new Dictionary<string, bool>();
            for (int c = 0; c < jsonObj.list.Count; c++)
            {
                result[jsonObj.keys[c]] = jsonObj.list[c].b;
            }

            return result;
        }

        /// <summary>
        /// Checks only that the key exists. A JSON null value is handled by the overload below,
        /// which returns an empty dictionary for it.
        /// </summary>
        public static Dictionary<string, JSONObject> ConvertToDictStringObject(JSONObject jsonObj, string field)
        {
            if (jsonObj.HasField(field))
            {
                return ConvertToDictStringObject(jsonObj[field]);
            }

            return new Dictionary<string, JSONObject>();
        }

        /// <summary>
        /// Converts the object itself. If it is JSON null, the loop is skipped and the result is
        /// empty.
        /// </summary>
        public static Dictionary<string, JSONObject> ConvertToDictStringObject(JSONObject jsonObj)
        {
            var result = new Dictionary<string, JSONObject>();
            if (!jsonObj.IsNull)
            {
                for (int c = 0; c < jsonObj.list.Count; c++)
                {
                    result[jsonObj.keys[c]] = jsonObj.list[c];
                }
            }

            return result;
        }

        public static Dictionary<string, string> ConvertToDictStringString(JSONObject jsonObj)
        {
            var result = new Dictionary<string, string>();
            for (int c = 0; c < jsonObj.list.Count; c++)
            {
                result[jsonObj.keys[c]] = jsonObj.list[c].str;
            }

            return result;
        }

        /// <summary>
        /// Treats every key of the object as a range field. {"lvl":{"min":3}} gives lvl with Min 3
        /// and Max 1, because each missing bound takes GetRange's default.
        /// </summary>
        public static Dictionary<string, IntRange> GetDictStringRange(JSONObject jsonObj)
        {
            var result = new Dictionary<string, IntRange>();

            foreach (var key in jsonObj.keys)
            {
                result[key] = GetRange(jsonObj, key);
            }

            return result;
        }

        /// <summary>
        /// Each bound falls back on its own. With the defaults 0 and 1, {"max":5} gives Min 0 and
        /// Max 5, and a missing or null field gives Min 0 and Max 1. The bounds are truncated to
        /// int, and nothing checks that Min is at most Max.
        /// </summary>
        public static IntRange GetRange(JSONObject jsonObj, string field, int minDefault = 0, int maxDefault = 1)
        {
            if (jsonObj.HasField(field) && !jsonObj[field].IsNull)
            {
                var fieldList = jsonObj[field];
                return new IntRange
                {
                    Min = !fieldList.HasField("min") ? minDefault : (int) fieldList["min"].n,
                    Max = !fieldList.HasField("max") ? maxDefault : (int) fieldList["max"].n
                };
            }

            return new IntRange
            {
                Min = minDefault,
                Max = maxDefault
            };
        }

        /// <summary>
        /// Performs the same check as HasField above.
        /// </summary>
        public static bool HasFiled(JSONObject jsonObj, string field)
        {
            return jsonObj.HasField(field) && !jsonObj[field].IsNull;
        }

        /// <summary>
        /// Builds a nested object with one field per dictionary entry, then adds it to jsonObj
        /// under fieldName. GetDictStringString reads it back.
        /// </summary>
        public static void AddDictionaryStringString(JSONObject jsonObj, Dictionary<string,string> dict , string fieldName)
        {
            JSONObject dictObj = new JSONObject();
            foreach (KeyValuePair<string, string> entry in dict)
            {
                dictObj.AddField(entry.Key,entry.Value);
            }
            jsonObj.AddField(fieldName,dictObj);
        }
        
        /// <summary>
        /// Uses Add instead of AddField, so the dictionary object is attached to jsonObj without a
        /// field name.
        /// </summary>
        public static void AddDictionaryStringString(JSONObject jsonObj, Dictionary<string,string> dict )
        {
            JSONObject dictObj = new JSONObject();
            foreach (KeyValuePair<string, string> entry in dict)
            {
                dictObj.AddField(entry.Key,entry.Value);
            }
            jsonObj.Add(dictObj);
        }
        
        public static void AddDictionaryStringInt(JSONObject jsonObj, Dictionary<string,int> dict , string fieldName)
        {
            JSONObject dictObj = new JSONObject();
            foreach (KeyValuePair<string, int> entry in dict)
            {
                dictObj.AddField(entry.Key,entry.Value);
            }
            jsonObj.AddField(fieldName,dictObj);
        }
        
        public static void AddDictionaryStringFloat(JSONObject jsonObj, Dictionary<string,float> dict , string fieldName)
        {
            JSONObject dictObj = new JSONObject();
            foreach (KeyValuePair<string, float> entry in dict)
            {
                dictObj.AddField(entry.Key,entry.Value);
            }
            jsonObj.AddField(fieldName,dictObj);
        }
        
        public static void AddDictionaryStringBool(JSONObject jsonObj, Dictionary<string,bool> dict , string fieldName)
        {
            JSONObject dictObj = new JSONObject();
            foreach (KeyValuePair<string, bool> entry in dict)
            {
                dictObj.AddField(entry.Key,entry.Value);
            }
            jsonObj.AddField(fieldName,dictObj);
        }

        /// <summary>
        /// The container is created as an array, so each Add appends an element in list order.
        /// GetListFloatField reads it back.
        /// </summary>
        public static void AddListFloat(JSONObject jsonObj, List<float> inputList, string fieldName)
        {
            JSONObject floatList = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var item in inputList)
            {
                floatList.Add(item);
            }

            jsonObj.AddField(fieldName, floatList);
        }

        public static void AddListInt(JSONObject jsonObj, List<int> inputList, string fieldName)
        {
            JSONObject intList = new JSONObject(JSONObject.Type.ARRAY);
            foreach (var item in inputList)
            {
                intList.Add(item);
            }

            jsonObj.AddField(fieldName, intList);
        }

        public static void AddListString(JSONObject jsonObj, List<string> inputList, string fieldName)
        {
            JSONObject stringList = new JSONObject(JSONObject.Type.ARRAY);

            foreach (var item in inputList)
            {
                stringList.Add(item);
            }

            jsonObj.AddField(fieldName, stringList);
        }

        /// <summary>
        /// Writes x, y, z at indices 0, 1 and 2, which is the order GetVector3Field reads.
        /// </summary>
        public static void AddVector3(this JSONObject jsonObj, Vector3 inputVector3, string fieldName)
        {
            JSONObject v3List = new JSONObject(JSONObject.Type.ARRAY);

            v3List.Add(inputVector3.x);
            v3List.Add(inputVector3.y);
            v3List.Add(inputVector3.z);

            jsonObj.AddField(fieldName, v3List);
        }

        /// <summary>
        /// Writes four entries in r, g, b, a order, matching the indices GetColorField reads.
        /// </summary>
        public static void AddColor(JSONObject jsonObj, Color color, string fieldName)
        {
            JSONObject colorList = new JSONObject(JSONObject.Type.ARRAY);

            colorList.Add(color.r);
            colorList.Add(color.g);
            colorList.Add(color.b);
            colorList.Add(color.a);

            jsonObj.AddField(fieldName, colorList);
        }
    }
}
