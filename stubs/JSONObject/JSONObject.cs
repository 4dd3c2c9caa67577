// Stands in for JSONObject (the Defective Studios JSON library for Unity, global namespace, built
// with float numbers): a JSON value tree that parses JSON text and prints it back compactly.

using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    /// <summary>
    /// The library also has a BAKED type for values kept as text that is already printed; this stub
    /// has none.
    /// </summary>
    public enum Type
    {
        NULL,
        STRING,
        NUMBER,
        OBJECT,
        ARRAY,
        BOOL
    }

    public Type type = Type.NULL;

    /// <summary>Values of an array, or of an object (in the order of <see cref="keys"/>).</summary>
    public List<JSONObject> list = new List<JSONObject>();

    /// <summary>Field names of an object.</summary>
    public List<string> keys = new List<string>();

    public string str;
    public float n;
    public long i;
    public bool b;

    /// <summary>The number was given as a whole number and prints from <see cref="i"/>.</summary>
    private bool _useInt;

    public JSONObject()
    {
    }

    public JSONObject(Type t)
    {
        type = t;
    }

    /// <summary>Parses JSON text; text that is not JSON gives a NULL object.</summary>
    public JSONObject(string json, int maxDepth = -2, bool storeExcess = false, bool strict = false)
    {
        // This stub ignores maxDepth, storeExcess and strict. In the library, parsing stops below
        // maxDepth levels, storeExcess keeps the unparsed rest as text, and strict accepts only
        // text that starts with [ or {.
        if (string.IsNullOrWhiteSpace(json))
        {
            return;
        }

        try
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                Read(document.RootElement);
            }
        }
        catch (JsonException)
        {
            type = Type.NULL;
            list.Clear();
            keys.Clear();
        }
    }

    public float f => n;

    public bool IsNull => type == Type.NULL;

    /// <summary>The field of that name, or null when there is none; setting replaces or adds it.</summary>
    public JSONObject this[string key]
    {
        get
        {
            int index = keys.IndexOf(key);
            return index >= 0 ? list[index] : null;
        }
        set
        {
            int index = type == Type.OBJECT ? keys.IndexOf(key) : -1;
            if (index >= 0)
            {
                list[index] = value ?? new JSONObject();
            }
            else
            {
                AddField(key, value);
            }
        }
    }

    public bool HasField(string name)
    {
        return keys.Contains(name);
    }

    #region Building

    public void AddField(string name, JSONObject obj)
    {
        if (type != Type.OBJECT)
        {
            type = Type.OBJECT;
            list.Clear();
            keys.Clear();
        }

        keys.Add(name);
        list.Add(obj ?? new JSONObject());
    }

    public void AddField(string name, string val) => AddField(name, StringValue(val));

    public void AddField(string name, float val) => AddField(name, NumberValue(val));

    public void AddField(string name, int val) => AddField(name, NumberValue(val));

    public void AddField(string name, long val) => AddField(name, NumberValue(val));

    public void AddField(string name, bool val) => AddField(name, BoolValue(val));

    public void Add(JSONObject obj)
    {
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            list.Clear();
            keys.Clear();
        }

        list.Add(obj ?? new JSONObject());
    }

    public void Add(string val) => Add(StringValue(val));

    public void Add(float val) => Add(NumberValue(val));

    public void Add(int val) => Add(NumberValue(val));

    private static JSONObject StringValue(string val)
    {
        return val == null ? new JSONObject() : new JSONObject(Type.STRING) { str = val };
    }

    private static JSONObject NumberValue(float val)
    {
        return new JSONObject(Type.NUMBER) { n = val, i = (long) val };
    }

    private static JSONObject NumberValue(long val)
    {
        return new JSONObject(Type.NUMBER) { n = val, i = val, _useInt = true };
    }

    private static JSONObject BoolValue(bool val)
    {
        return new JSONObject(Type.BOOL) { b = val };
    }

    #endregion

    #region Parsing and printing

    private void Read(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    var child = new JSONObject();
                    child.Read(property.Value);
                    keys.Add(property.Name);
                    list.Add(child);
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (JsonElement item in element.EnumerateArray())
                {
                    var child = new JSONObject();
                    child.Read(item);
                    list.Add(child);
                }
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = element.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                if (element.TryGetInt64(out long whole))
                {
                    i = whole;
                    n = whole;
                    _useInt = true;
                }
                else
                {
                    n = (float) element.GetDouble();
                    i = (long) n;
                }
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = element.ValueKind == JsonValueKind.True;
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    /// <summary>Compact JSON text of this value.</summary>
    public override string ToString()
    {
        var builder = new StringBuilder();
        Write(builder);
        return builder.ToString();
    }

    /// <summary>JSON text of this value, indented when <paramref name="pretty"/> is set.</summary>
    public string ToString(bool pretty)
    {
        if (!pretty)
            return ToString();
        using (var document = JsonDocument.Parse(ToString()))
            return JsonSerializer.Serialize(document.RootElement, new JsonSerializerOptions { WriteIndented = true });
    }

    private void Write(StringBuilder builder)
    {
        switch (type)
        {
            case Type.OBJECT:
                builder.Append('{');
                for (int index = 0; index < list.Count; index++)
                {
                    if (index > 0)
                    {
                        builder.Append(',');
                    }

                    WriteString(builder, keys[index]);
                    builder.Append(':');
                    list[index].Write(builder);
                }
                builder.Append('}');
                break;
            case Type.ARRAY:
                builder.Append('[');
                for (int index = 0; index < list.Count; index++)
                {
                    if (index > 0)
                    {
                        builder.Append(',');
                    }

                    list[index].Write(builder);
                }
                builder.Append(']');
                break;
            case Type.STRING:
                WriteString(builder, str);
                break;
            case Type.NUMBER:
                builder.Append(_useInt ? i.ToString(CultureInfo.InvariantCulture) : n.ToString(CultureInfo.InvariantCulture));
                break;
            case Type.BOOL:
                builder.Append(b ? "true" : "false");
                break;
            default:
                builder.Append("null");
                break;
        }
    }

    private static void WriteString(StringBuilder builder, string value)
    {
        builder.Append('"');
        foreach (char c in value)
        {
            switch (c)
            {
                case '"': builder.Append("\\\""); break;
                case '\\': builder.Append("\\\\"); break;
                case '\n': builder.Append("\\n"); break;
                case '\r': builder.Append("\\r"); break;
                case '\t': builder.Append("\\t"); break;
                case '\b': builder.Append("\\b"); break;
                case '\f': builder.Append("\\f"); break;
                default:
                    if (c < ' ')
                    {
                        builder.Append("\\u").Append(((int) c).ToString("x4"));
                    }
                    else
                    {
                        builder.Append(c);
                    }
                    break;
            }
        }
        builder.Append('"');
    }

    #endregion
}
