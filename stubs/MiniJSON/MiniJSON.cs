// Stand-in for the MiniJSON plug-in class (static jsonEncode / jsonDecode), as called by
// src/MiniJsonExtensions.cs. Parsing and writing are done by System.Text.Json.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class MiniJSON {
	/// <summary>
	/// Decodes JSON text into Hashtable (object), ArrayList (array), string, double, bool or
	/// null. Returns null when the text is null or not valid JSON.
	/// </summary>
	public static object jsonDecode( string json ) {
		if( json == null ) {
			return null;
		}
		try {
			using( JsonDocument doc = JsonDocument.Parse( json, new JsonDocumentOptions { MaxDepth = 1000 } ) ) {
				return ToObject( doc.RootElement );
			}
		} catch( JsonException ) {
			return null;
		}
	}

	/// <summary>
	/// Encodes IDictionary (keys as strings), IList, string, char, bool, numbers and null as
	/// JSON text. Returns null when the value holds anything else, a NaN or infinite number,
	/// or nests too deep.
	/// </summary>
	public static string jsonEncode( object json ) {
		try {
			using( MemoryStream stream = new MemoryStream() ) {
				using( Utf8JsonWriter writer = new Utf8JsonWriter( stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping } ) ) {
					if( !Write( writer, json ) ) {
						return null;
					}
				}
				return Encoding.UTF8.GetString( stream.ToArray() );
			}
		} catch( ArgumentException ) {
			return null;
		} catch( InvalidOperationException ) {
			return null;
		}
	}

	static object ToObject( JsonElement e ) {
		switch( e.ValueKind ) {
		case JsonValueKind.Object:
			Hashtable table = new Hashtable();
			foreach( JsonProperty p in e.EnumerateObject() ) {
				// A repeated key keeps its last value.
				table[p.Name] = ToObject( p.Value );
			}
			return table;
		case JsonValueKind.Array:
			ArrayList list = new ArrayList();
			foreach( JsonElement item in e.EnumerateArray() ) {
				list.Add( ToObject( item ) );
			}
			return list;
		case JsonValueKind.String:
			return e.GetString();
		case JsonValueKind.Number:
			// Parsed from the raw text so that out-of-range numbers become infinity instead of failing.
			return double.Parse( e.GetRawText(), NumberStyles.Float, CultureInfo.InvariantCulture );
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		default:
			return null;
		}
	}

	static bool Write( Utf8JsonWriter w, object value ) {
		if( value == null ) {
			w.WriteNullValue();
		} else if( value is string s ) {
			w.WriteStringValue( s );
		} else if( value is char c ) {
			w.WriteStringValue( c.ToString() );
		} else if( value is bool b ) {
			w.WriteBooleanValue( b );
		} else if( value is IDictionary dict ) {
			w.WriteStartObject();
			foreach( DictionaryEntry entry in dict ) {
				w.WritePropertyName( Convert.ToString( entry.Key, CultureInfo.InvariantCulture ) );
				if( !Write( w, entry.Value ) ) {
					return false;
				}
			}
			w.WriteEndObject();
		} else if( value is IList list ) {
			w.WriteStartArray();
			foreach( object item in list ) {
				if( !Write( w, item ) ) {
					return false;
				}
			}
			w.WriteEndArray();
		} else if( value is double d ) {
			if( double.IsNaN( d ) || double.IsInfinity( d ) ) {
				return false;
			}
			w.WriteNumberValue( d );
		} else if( value is float f ) {
			if( float.IsNaN( f ) || float.IsInfinity( f ) ) {
				return false;
			}
			w.WriteNumberValue( f );
		} else if( value is decimal m ) {
			w.WriteNumberValue( m );
		} else if( value is ulong ul ) {
			w.WriteNumberValue( ul );
		} else if( value is int || value is long || value is short || value is sbyte
			|| value is uint || value is ushort || value is byte ) {
			w.WriteNumberValue( Convert.ToInt64( value, CultureInfo.InvariantCulture ) );
		} else {
			return false;
		}
		return true;
	}
}
