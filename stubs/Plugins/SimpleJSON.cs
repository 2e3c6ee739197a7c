// Stands in for the SimpleJSON plugin (JSON.Parse / JSONNode) that the game's scripts import.
// The parsing is handed to System.Text.Json; only the members the scripts use are here.
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON)
		{
			using (JsonDocument doc = JsonDocument.Parse(aJSON))
			{
				return new JSONNode(doc.RootElement.Clone());
			}
		}
	}

	// A node of a parsed JSON text; a missing key gives an empty node (Value "", Count 0).
	public class JSONNode
	{
		private readonly JsonElement element;

		internal JSONNode(JsonElement element)
		{
			this.element = element;
		}

		public JSONNode this[string aKey]
		{
			get
			{
				JsonElement child;
				if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(aKey, out child))
					return new JSONNode(child);
				return new JSONNode(default(JsonElement));
			}
		}

		public string Value
		{
			get
			{
				switch (element.ValueKind)
				{
					case JsonValueKind.String:
						return element.GetString();
					case JsonValueKind.Number:
					case JsonValueKind.True:
					case JsonValueKind.False:
						return element.GetRawText();
					default:
						return "";
				}
			}
		}

		public int Count
		{
			get
			{
				switch (element.ValueKind)
				{
					case JsonValueKind.Object:
						int n = 0;
						foreach (JsonProperty p in element.EnumerateObject())
							n++;
						return n;
					case JsonValueKind.Array:
						return element.GetArrayLength();
					default:
						return 0;
				}
			}
		}

		public override string ToString()
		{
			return element.ValueKind == JsonValueKind.Undefined ? "" : element.GetRawText();
		}
	}
}
