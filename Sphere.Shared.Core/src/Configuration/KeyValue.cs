namespace Sphere.Shared.Core.Configuration
{
	/// <summary>
	/// Presents class that contains key and value.
	/// </summary>
	/// <typeparam name="TKey">The type of the key.</typeparam>
	/// <typeparam name="TValue">The type of the value.</typeparam>
	public class KeyValue<TKey, TValue> : IConfigurationProperties
	{
		/// <summary>
		/// Needed by Activator.CreateInstance when KeyValue appears as an array element.
		/// </summary>
		public KeyValue()
		{
		}

		public KeyValue(TKey key, TValue value)
		{
			this.Key = key;
			this.Value = value;
		}

		/// <summary>
		/// A missing key throws ConfigurationException; a missing value leaves the default.
		/// </summary>
		[PropertyName("key", Required = true)]
		public TKey Key { get; set; }

		[PropertyName("value", Required = false)]
		public TValue Value { get; set; }
	}
}
