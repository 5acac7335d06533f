/*
 * Tests three parts of the shared core: parsing a name-value collection into an attributed
 * configuration class, the status rules of Result values, and XML serialization of a Cyrillic
 * document encoded as windows-1251. Each test builds its own input inline and shares no state with
 * the others.
 */
using System.Collections.Specialized;
using System.Xml.Serialization;
using Sphere.Shared.Core;
using Sphere.Shared.Core.Configuration;
using Xunit;

namespace Connector.Tests
{
	public class SharedCoreTests
	{
		[PropertyRoot("db")]
		public class DbConfig : IConfigurationProperties
		{
			[PropertyName("host", Required = true)]
			public string Host { get; set; }

			[PropertyName("ports")]
			public int[] Ports { get; set; }

			[PropertyName("pairs")]
			public KeyValue<string, int>[] Pairs { get; set; }
		}

		[Fact]
		public void Configuration_parses_prefixed_scalars_split_arrays_and_indexed_items()
		{
			// Every key carries the "db" root prefix, and the ports value is split on semicolons.
			var settings = new NameValueCollection
			{
				{ "db.host", "localhost" }, { "db.ports", "80;443" },
				{ "db.pairs.0.key", "a" }, { "db.pairs.0.value", "1" }, { "db.pairs.1.key", "b" }, { "db.pairs.3.key", "gap" }
			};

			var config = settings.Parse<DbConfig>();

			Assert.Equal("localhost", config.Host);
			Assert.Equal(new[] { 80, 443 }, config.Ports);
			// Index 3 comes after a gap at index 2, and the assertion expects only items 0 and 1
			// to be read.
			Assert.Equal(2, config.Pairs.Length);
			Assert.Equal(1, config.Pairs[0].Value);
			// Item 1 has a key but no value, so its Value stays at the int default of 0.
			Assert.Equal(0, config.Pairs[1].Value);
			// The host property is marked Required, so a collection without "db.host" must throw.
			Assert.Throws<ConfigurationException>(() => new NameValueCollection { { "db.ports", "1" } }.Parse<DbConfig>());
		}

		[Fact]
		public void Result_is_valid_with_warnings_and_invalid_with_errors()
		{
			var warned = Result.Warning(5, "w");
			var failed = Result.Error<int>("name", "bad").WithErrorCode("E1");

			// A warning still counts as valid, while only an error makes IsValid false.
			Assert.True(warned.IsValid);
			Assert.Equal(ValidationStatus.Warning, warned.Result);
			Assert.False(failed.IsValid);
			Assert.Equal("E1", failed.ErrorCode);
			Assert.Equal(ValidationStatus.None, Result.Success().Result);
		}

		[XmlRoot("Документ")]
		public class Card : SerializableObject<Card>
		{
			[XmlAttribute("Имя")]
			public string Name { get; set; }
		}

		[Fact]
		public void Serializable_object_round_trips_cyrillic_in_windows_1251()
		{
			var bytes = new Card { Name = "Счёт-фактура" }.Serialize();

			// The windows-1251 encoding name must appear in the decoded output.
			Assert.Contains("windows-1251", SerializationHelper.Win1251.GetString(bytes));
			Assert.Equal("Счёт-фактура", Card.Deserialize(bytes).Name);
			// The static helper pair must round-trip the same Cyrillic value.
			Assert.Equal("Счёт-фактура", SerializationHelper.DeserializeObject<Card>(SerializationHelper.SerializeObject(new Card { Name = "Счёт-фактура" })).Name);
		}
	}
}
