/*
 * Tests the common connector code in four areas. It checks that the settings file is created,
 * saved and read back, including an edit made straight in the saved XML. It checks that Crypter
 * round-trips text and returns null for text it did not produce. It checks that an Account read
 * from migration-era XML gets the right values, that DeepClone keeps it separate from its copy,
 * and that it is written back with the same names. It checks that SignedContent.TrySetMchd picks
 * the right MCHD for each combination of settings.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using Connector.Common.Settings.FilterSettings;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Xunit;
using Document = Syletro.Eds.Api.Document;

namespace Connector.Tests
{
	public class CommonTests
	{
		/// <summary>
		/// Works on the real settings file at ConnectorSettings.FullFileName. Deleting it first
		/// makes InitSettings create a fresh one, so the assertion on AutoUpdate checks the default
		/// value (true).
		/// </summary>
		[Fact]
		public void Settings_xml_is_created_saved_and_read_back_under_the_names_the_launcher_edits()
		{
			var file = ConnectorSettings.FullFileName;
			File.Delete(file);
			try
			{
				var decorator = new SettingsDecorator();
				decorator.InitSettings();
				Assert.True(File.Exists(file));
				var settings = (ConnectorSettings)decorator.Settings;
				Assert.True(settings.AutoUpdate);

				settings.Proxy.Url = "http://127.0.0.1:3128";
				// The password is kept in an encoded form. The checks at the end expect
				// GetPassword to give back "secret" while the Password property holds something
				// else.
				settings.Proxy.SetPassword("secret");
				settings.ServiceSettings.MemoryThresholdInMegabytes = 900;
				var updated = false;
				// UpdateSettings has to raise UpdateEvent, and the flag set here records that it
				// did.
				decorator.UpdateEvent += () => updated = true;
				decorator.UpdateSettings(settings);
				Assert.True(updated);

				// The Launcher's recovery turns auto-update off in the file by this path.
				var xml = new XmlDocument();
				xml.Load(file);
				// The XPath matches an AutoUpdate element anywhere below the
				// ElrotorConnectorSettings root. If the saved element names change,
				// SelectSingleNode returns null and setting InnerText throws, so the test fails at
				// this line.
				xml.SelectSingleNode("ElrotorConnectorSettings//AutoUpdate").InnerText = "false";
				xml.Save(file);

				// A new ConnectorSettings built on a new decorator reads the file again. The
				// values below therefore come from disk, including the AutoUpdate value edited by
				// hand, not from the objects held in memory.
				var loaded = new ConnectorSettings(new SettingsDecorator());
				Assert.False(loaded.AutoUpdate);
				Assert.Equal("http://127.0.0.1:3128", loaded.Proxy.Url);
				Assert.Equal("secret", loaded.Proxy.GetPassword());
				Assert.NotEqual("secret", loaded.Proxy.Password);
				Assert.Equal(900, loaded.ServiceSettings.MemoryThresholdInMegabytes);
			}
			finally
			{
				// Deleting the file in finally means that neither a pass nor a failure leaves a
				// settings file behind.
				File.Delete(file);
			}
		}

		[Fact]
		public void Crypter_round_trips_and_gives_null_for_text_it_did_not_make()
		{
			var cipher = Crypter.Encrypt("пароль 1");
			// Encrypting the same text twice gives two different ciphers, so ciphers can only be
			// compared by decrypting them.
			Assert.NotEqual(cipher, Crypter.Encrypt("пароль 1"));
			Assert.Equal("пароль 1", Crypter.Decrypt(cipher));
			// Text that Crypter did not produce gives null rather than an exception.
			Assert.Null(Crypter.Decrypt("plain password"));
			// Replaces only the character at index 8 ('A' becomes 'B', any other character becomes
			// 'A'). The result has the same length but differs in one place, and Decrypt must
			// reject it with null.
			Assert.Null(Crypter.Decrypt(cipher.Substring(0, 8) + (cipher[8] == 'A' ? 'B' : 'A') + cipher.Substring(9)));
			// A well-formed Base64 string of 80 bytes that Crypter never produced must also give
			// null.
			Assert.Null(Crypter.Decrypt(System.Convert.ToBase64String(new byte[80])));
		}

		[Fact]
		public void Account_reads_the_filters_written_by_the_last_settings_migration_and_clones_them_apart()
		{
			// Uses the old element values NotAllowed and TwoStage and a DaysBefore marked xsi:nil.
			// The assertions expect these to load as Exclude, Both and null.
			const string xml = @"<Account><Login>user</Login>
<Sign><Enabled>true</Enabled><Filters><ContragentFilter><Enabled>true</Enabled><ContragentRules><ContragentRule>
<Id>7</Id><EdiCode>2AB</EdiCode><DocumentTypeCodes><string>UPD_SF</string></DocumentTypeCodes>
<DocumentTypesMode>NotAllowed</DocumentTypesMode><NeedCheckEdiCode>true</NeedCheckEdiCode><DaysBefore xsi:nil='true' xmlns:xsi='http://www.w3.org/2001/XMLSchema-instance' />
</ContragentRule></ContragentRules></ContragentFilter>
<DocumentTypeFilter><Enabled>true</Enabled><DocumentTypeRules><DocumentTypeRule><DaysBefore>2</DaysBefore><Code>UCD_DIC</Code></DocumentTypeRule></DocumentTypeRules></DocumentTypeFilter></Filters></Sign>
<Download><Enabled>true</Enabled><Document><Enabled>true</Enabled><Form>TwoStage</Form><Priority><Enabled>true</Enabled><DocumentTypeCodes><DocumentTypeCode>UPD_SF</DocumentTypeCode></DocumentTypeCodes></Priority></Document></Download>
</Account>";
			var serializer = new XmlSerializer(typeof(Account));
			var account = (Account)serializer.Deserialize(new StringReader(xml));

			var filter = account.Sign.Filters.ContragentFilter;
			// The XML has no ExcludeOther element, so its value of true has to come from the class
			// itself.
			Assert.True(filter.ExcludeOther);
			var rule = Assert.Single(filter.ContragentRules);
			Assert.Equal(DocumentTypesProcessingMode.Exclude, rule.DocumentTypesMode);
			Assert.Null(rule.DaysBefore);
			// UseGeneralFilters, DirectionIn and DirectionOut are also missing from the XML and
			// are expected to be true.
			Assert.True(rule.UseGeneralFilters && rule.DirectionIn && rule.DirectionOut);
			Assert.Equal(2, Assert.Single(account.Sign.Filters.DocumentTypeFilter.DocumentTypeRules).DaysBefore);
			Assert.Equal(DocumentForm.Both, account.Download.Document.Form);
			Assert.Equal("UPD_SF", Assert.Single(account.Download.Document.Priority.DocumentTypeCodes));

			// The clone's lists are changed, and the original must still hold one item in each.
			// DeepClone therefore has to copy the lists and not share them.
			var clone = account.DeepClone();
			clone.Sign.Filters.ContragentFilter.ContragentRules[0].DocumentTypeCodes.Add("UCD_DIC");
			clone.Download.Document.Priority.DocumentTypeCodes.Clear();
			Assert.Single(rule.DocumentTypeCodes);
			Assert.Single(account.Download.Document.Priority.DocumentTypeCodes);

			// Writing the account back must use the old names TwoStage and NotAllowed, so the
			// saved text keeps the form it was read in.
			var written = new StringWriter();
			serializer.Serialize(written, account);
			Assert.Contains("<Form>TwoStage</Form>", written.ToString());
			Assert.Contains("<DocumentTypesMode>NotAllowed</DocumentTypesMode>", written.ToString());
		}

		/// <summary>
		/// Builds MCHD settings with a default UUID of "default" and three counterparty rules.
		/// 2BUYER points to the "buyer" item, which exists. 2NONE has an empty MCHD name. 2LOST
		/// names "absent", which is not among MchdItems.
		/// </summary>
		private static MchdSettings MchdFor(bool contragentRules, bool defaultMchd) => new MchdSettings
		{
			Enabled = true,
			DefaultMchd = new DefaultMchd { Enabled = defaultMchd, MchdViewType = MchdViewType.Uuid, Uuid = "default", AccessMode = "https://mchd.example" },
			ContragentSettings = new ContragentMchdSettings
			{
				Enabled = contragentRules,
				ContragentMchdRules =
				{
					new ContragentMchdRule { NeedCheckEdiCode = true, EdiCode = "2BUYER", MchdName = "buyer" },
					new ContragentMchdRule { NeedCheckEdiCode = true, EdiCode = "2NONE", MchdName = "" },
					new ContragentMchdRule { NeedCheckEdiCode = true, EdiCode = "2LOST", MchdName = "absent" },
				},
				MchdItems = { new Mchd { Name = "buyer", MchdViewType = MchdViewType.Uuid, Uuid = "for-buyer", AccessMode = "https://mchd.example" } }
			}
		};

		/// <summary>
		/// With rules on, 2BUYER gets the item's UUID. An unmatched code falls back to the default,
		/// or to null when the default is off. 2NONE gives null even with the default on. 2LOST
		/// returns false and leaves "old". With rules off, the default is used, or "old" is kept
		/// when the default is off.
		/// </summary>
		[Theory]
		[InlineData(true, true, "2BUYER", true, "for-buyer")]
		[InlineData(true, true, "2OTHER", true, "default")]
		[InlineData(true, false, "2OTHER", true, null)]
		[InlineData(true, true, "2NONE", true, null)]
		[InlineData(true, true, "2LOST", false, "old")]
		[InlineData(false, true, "2BUYER", true, "default")]
		[InlineData(false, false, "2BUYER", true, "old")]
		public void Mchd_is_chosen_for_the_counterparty_of_the_document(bool rules, bool byDefault, string buyerCode, bool result, string uuid)
		{
			// The counterparty (participant 1) is not the sender, so it is known by the buyer code.
			var document = new Document { Id = 5, ParticipantId = 1, SenderId = 2, SellerCode = "2SELLER", BuyerCode = buyerCode };
			// Starting with "old" shows whether TrySetMchd left the UUID alone or replaced it,
			// with null or with another value.
			var signature = new SignedContent { MchdUuid = "old" };

			Assert.Equal(result, signature.TrySetMchd(MchdFor(rules, byDefault), document, null));
			Assert.Equal(uuid, signature.MchdUuid);
		}
	}
}
