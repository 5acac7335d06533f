/*
 * Sets up, in a unique temp folder, a shared test environment for the Courier platform and runs
 * end-to-end tests against it. CourierEnvironment builds the Ninject kernel once per platform
 * kernel, writes a local store of two companies with a signing certificate, and hands out
 * accounts, client wrappers, settings files and folders. CourierTests drives the platform through
 * it: settings and database migrations, upload of a structured UPD, parsing a document card from a
 * file name, download with tickets, and signing by subscription with status tracking. Most tests
 * call Supplier() or Account() first and then CourierEnvironment.Run, which runs each of the
 * account's modules once.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using Connector.Common;
using Connector.Common.Core;
using Connector.Common.Settings;
using CourierPlatform;
using CourierPlatform.Core.Interfaces;
using CourierPlatform.Settings;
using CourierPlatform.Settings.Migration;
using Ninject;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Xunit;
using Document = Syletro.Eds.Api.Document;

namespace Connector.Tests
{
	/// <summary>
	/// What lies behind the licence check of the Courier platform: a kernel loaded as the service loads it,
	/// a local EDI store (stubs/Syletro.Eds) with a supplier and a buyer, their accounts and documents. Shared by the
	/// Courier and client-module tests.
	/// </summary>
	public static class CourierEnvironment
	{
		/// <summary>
		/// The codes and INNs below must match the companies written into users.xml by Create. The
		/// codes also form part of the file names, and the supplier INN names the buyer's download
		/// subfolder.
		/// </summary>
		public const string Supplier = "supplier", Buyer = "buyer", SupplierCode = "2BK-S", BuyerCode = "2BK-B";
		public const string SupplierInn = "7701000001", BuyerInn = "7702000002";
		/// <summary>
		/// Static readonly with a fresh GUID, so every test process gets its own root, and all
		/// folders, the store and the SQLite file below live under it.
		/// </summary>
		public static readonly string Root = Path.Combine(Path.GetTempPath(), "courier-" + Guid.NewGuid().ToString("N"));
		private static readonly object Sync = new object();
		private static IKernel _kernel;

		/// <summary>
		/// The kernel, loaded as the service loads it. The platforms and modules keep the kernel that loaded them in
		/// static properties, and other tests load kernels of their own: when the Courier platform's kernel is another
		/// one, a new kernel is loaded, which points them all back at it.
		/// </summary>
		public static IKernel Kernel
		{
			get
			{
				// The cached kernel is kept only while CourierPlatform.Kernel still points at it.
				// Once another test has loaded its own kernel, Create runs again and rebinds the
				// platform's statics to the new one.
				lock (Sync)
					return _kernel != null && CourierPlatform.CourierPlatform.Kernel == _kernel ? _kernel : _kernel = Create();
			}
		}

		/// <summary>
		/// Formats the current date as, for example, 01.02.2024.
		/// </summary>
		public static string Today => DateTime.Today.ToString("dd.MM.yyyy");

		/// <summary>The buyer's signing certificate: on the server for user "buyer" and with its key in CurrentUser\My.</summary>
		public static X509Certificate2 BuyerCertificate { get; } = new X509Certificate2(Convert.FromBase64String("MIIHMQIBAzCCBvcGCSqGSIb3DQEHAaCCBugEggbkMIIG4DCCA98GCSqGSIb3DQEHBqCCA9AwggPMAgEAMIIDxQYJKoZIhvcNAQcBMBwGCiqGSIb3DQEMAQYwDgQI7qKt6TTdZzkCAggAgIIDmJkCausDf0TF373DoiGp7Y5m4+iuJZu/ukI6TTL19KI7ax4sd4SjThe/n9HTTczjzmBxAtrLHyEeP1MQz9FHxp6c722Mp35QqT1U06yJ6C4io1rxElQnkfnE3HRtuiKvZampzKM5yQsbL+D3tSfmGpdom1lfkcNDepZCQvpgMac3bx5pEWHZsljSsG3fcVYCT/dutwsRO+w0HdsSV44FhTMv9u7OA19C9FCkajrdGQ7RrRsBGhl1Dk7EZtKn1gaPUGHhj9JnGTQboSzVg3aKrbwpvcnrajTdI9H7dBpDEnEYsuTfHfB/0f+Te+Zlbaig0fYkL8DU6FTj0SexElAW/W+EZo3pfe0LcocvFiIVsDElZqq6G7AkItEDexhaExiR2kheHIjIXk+gAHVNFM3I8dTnLHrIxoeYN9BDV1dT/Yg0BT5IltMuQzLjuAlV8qXF8kiSRmx+1FbPJL7VKJXneM6CIxIE1eeZ0hvoYjxFnq5lsCQ08HJIPl4U4wQJjBqtWEGxtEGwHd32hnmeEXUpGurOrJHIXKM3Sxr8pN6+CbKLwUsKsby3/XZV/EEFIdcJjvPfr2j/ZW44IWTK3xz0w8qkHfdKsav00D6Gp4I8GZQQrZ9ueWhvR5D5LxEwlhS1cshEXyY99ya5TnI2IuHw0D9Nh5HKAhygP3m//0/OSGiHQmohJjgoJNiZeRgAC9UX4xefZDLjwPNnxa4j+fpm8M8IMRhupqLUWzR/eMjLkexxEngxN2Kkz6p9DhnI3sP5gBDjYsM8WQ8d1BMSgY2slQMmuKP2YwEipvwkAHzNgyy4xF/ntlQgisMbDvTI6EPCdUrnTqcr7CAOvN5n6CBD6t0feRetOJQOgsWV+2yCjEIsm9EiVu+3iVgeSyeD4IZ06KcT5zAoRQH7mjkq2FhvCuAe6dvxbtPEop6+86lS/NqGd/jyBLUlz7HWzHmbQ71MWDUmk7SF4Yel9ENWJ1Tt1F+hqLI4hTzbxyTRNJ2YYgkmWgVX7gmBkdjjeo5bu8lJiN88Lv0kgZizrAzy27rqVXtbpguhhfaMiNLlEjS9bvZGsOGM0RpBAflkvE2jxwCfTXRFQXt95BAGE7deeXe9VNTiSCgapsUp1q7lxTGuxU1xh8awIXzO4QGzpUuR7l3kOJiW1qa5HWniI/8vDwnj/jxH/SSYMFlR1Z+4LLZvQqo4QI/sEqx0el46dNh2rrAoEfpKyzQ5DCgBMIIC+QYJKoZIhvcNAQcBoIIC6gSCAuYwggLiMIIC3gYLKoZIhvcNAQwKAQKgggKmMIICojAcBgoqhkiG9w0BDAEDMA4ECCijOZ9mNuvFAgIIAASCAoDHF5iy9Wj13c5NquUcy4NF/pYVWK58CIP6+v8pZx3YfjJFmXDNLJ1Cbx/3286IfjumlNteF+FeVlj1Y/IqAuFH3+Kpd5HNKPYLApU19WbbluR0eYI9AqylPqmauXDl6XzG5tWMVI/KnU5sQ+VSiIFmkvjKUlicr+VIEsUQ20v9ZgJ8fB7ZU5j7n4Jz5ZFikL82VRz/2LsaeJtc9+zrW+eHKVeEY7zh7TOqiEy/MJef1YDvoynamaJnkgUsG9FnqISj71qsnOPaOXQD414uovpIGLunuQqqJLvgANXZtsBj0jlX1ntg5B2sq2fSio4yafCut5ushmuzRTZ8QKwY/IqAbj0ALKyWyJDPX2bOdmrHpaLJQQoNFF39oV/kFvzzuV+p9/H5SO164+A/UgLGQB7dzJryqLhRD+c0gQnLEJ2XTltQdQxOEEUdtrTAnp7PA00evveF6OFSxyj+WdmLhX/Gl6VkYi43+D4kKl27a52dfsYn6yaRfPevK2Peea3DkZaaz4lpRJGfVlSAHh/dAAzG9s0qpgaOykiqHU646oSs/IQEcx/qRyCeyN2mX4IVydMJnRbJ823mIlDKWHGYRSkth8ghi9+10jm4sgMKrGn91ctDhT6D5i7AehqxpdkAgt6GhJtSwAn1lHTzLTHfa1gYJBHNFmpwXHT9Zk7uvrPi2QgmsCt6wFG/fMmXNzVaqsh4v6MTSVfUvNuYhgSuKolX4Iq0wONvuPSQYUQXdS2a6BB8FUc56/1RVq1Lfv0iMCK1khPEZyXrbUE0N7BQIl8enqgmD9SRkkXf3g/R5+O0Ivjp+17oE4mqlISR7KSukEpcpz5xZ0lCDU0C8poHVcOhMSUwIwYJKoZIhvcNAQkVMRYEFJD2thY++zRYZsdRV5QCuT6cwViVMDEwITAJBgUrDgMCGgUABBQEevvMuLi+Xy1Q53W6CbAb3P+QwQQI4R3s7qF0LWcCAggA"), "1", X509KeyStorageFlags.Exportable);

		/// <summary>A new account of a store user (password = login), with its folders under the test root.</summary>
		public static Account Account(string login)
		{
			var account = new Account(Kernel.Get<IStaticSettings>(), login, login);
			// Matches the Subscription token given to each company in users.xml, so the account
			// reads that company's subscription events.
			account.Sign.Folder.SubscriptionToken = "token-" + login;
			return account;
		}

		/// <summary>
		/// An account under a connector login of its own (module settings, event tables), with the account folder beside
		/// each module's DLL as in an installation, and no subscription.
		/// </summary>
		public static Account Account(string login, string connectorLogin)
		{
			var account = Account(login);
			account.ConnectorLogin = connectorLogin;
			// Cleared so that a connector-login account reads no subscription until Subscribe sets
			// the token again.
			account.Sign.Folder.SubscriptionToken = null;
			// Only assemblies already loaded whose names start with Connector.Modules. get a
			// folder. Settings<T> writes into that folder through File.Create, which does not
			// create missing directories, so this overload must run before Settings<T>.
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => a.GetName().Name.StartsWith("Connector.Modules.")))
				Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(assembly.Location), "Courier", connectorLogin));
			return account;
		}

		/// <summary>The account takes the events of its company's subscription from now on: the earlier ones are acknowledged.</summary>
		public static void Subscribe(Account account)
		{
			var token = account.Sign.Folder.SubscriptionToken = "token-" + account.Login;
			// Fetches up to int.MaxValue pending events and removes them all by id, so later reads
			// see only new events.
			using (var wrapper = Wrapper(account.Login))
				wrapper.ComClient.RemoveSubscriptionEvents(token, wrapper.ComClient.GetSubscriptionEventsWithTotalsByCount(token, int.MaxValue).Events.Select(x => x.Id).ToArray());
		}

		/// <summary>
		/// Builds a fresh Account for the login on each call; the caller owns the wrapper and
		/// disposes it.
		/// </summary>
		public static IClientWrapper Wrapper(string login) => Kernel.Get<IClientWrapperFactory>().GetClientWrapper(Account(login));

		/// <summary>Writes a module's settings file: Courier\&lt;connector login&gt;\&lt;file&gt; beside the module's DLL.</summary>
		public static void Settings<T>(Account account, T settings, string file = null)
		{
			// Without a file name, the file is the settings type's name plus .xml, for example
			// FooSettings.xml.
			using (var stream = File.Create(Path.Combine(Path.GetDirectoryName(typeof(T).Assembly.Location), "Courier", account.ConnectorLogin, file ?? typeof(T).Name + ".xml")))
				new XmlSerializer(typeof(T)).Serialize(stream, settings);
		}

		/// <summary>
		/// The GUID suffix gives each call a new directory, so tests never share an upload or
		/// download folder.
		/// </summary>
		public static string Folder(string name) => Directory.CreateDirectory(Path.Combine(Root, name + "-" + Guid.NewGuid().ToString("N"))).FullName;

		/// <summary>A document (number 7) from the supplier, delivered to the buyer's box; a UPD (5.01) with <paramref name="inner"/> in its СвСчФакт when no content is given.</summary>
		public static Document Send(string typeCode = "UPD_SF_DOP", string inner = "", byte[] content = null, string fileName = null, bool requestSign = false)
		{
			// The GUID makes each generated file name unique, so documents from different tests
			// cannot be confused.
			var name = $"ON_NSCHFDOPPR_{BuyerCode}_{SupplierCode}_{Guid.NewGuid():N}";
			content = content ?? Encoding.UTF8.GetBytes($@"<?xml version=""1.0"" encoding=""utf-8""?><Файл ИдФайл=""{name}"" ВерсФорм=""5.01""><Документ КНД=""1115131"" Функция=""СЧФДОП""><СвСчФакт НомерСчФ=""7"" ДатаСчФ=""01.02.2024"">{inner}</СвСчФакт></Документ></Файл>");
			using (var supplier = Wrapper(Supplier))
				return supplier.ComClient.DocumentAdd(BuyerCode, new DocumentCard
				{
					TypeCode = typeCode, Number = "7", Date = DateTime.Today, RequestSign = requestSign,
					Content = new FileContent { Filename = fileName ?? name + ".xml", Content = content }
				});
		}

		/// <summary>The document and the content of its tickets as the supplier sees them.</summary>
		public static (Document, string) Seen(long id)
		{
			// The tickets are loaded as XML and joined into one string, so callers can check it
			// with a simple Contains.
			using (var supplier = Wrapper(Supplier))
				return (supplier.ComClient.Document(id), string.Concat(supplier.ComClient.TicketsGet(id, true, false).Select(t => XDocument.Load(new MemoryStream(t.Content.Content)))));
		}

		/// <summary>Runs the account's modules once, as AccountWorker does after the licence check.</summary>
		public static void Run(Account account)
		{
			// Directories must exist before the modules run. Each module is disposed right after
			// its single Process call, and the wrapper after all of them.
			account.CreateDirectories();
			using (var wrapper = Kernel.Get<IClientWrapperFactory>().GetClientWrapper(account))
				foreach (var module in Kernel.Get<IUserModulesFactory>().GetUserModules(account, wrapper))
					using (module)
						module.Process(CancellationToken.None);
		}

		/// <summary>
		/// For each of the account's modules from the assemblies of <paramref name="settingsTypes"/>: types a new path into
		/// the first text box of its settings control, saves as the account dialog's "Save" does, and checks that a
		/// settings file of the account beside the module's DLL holds that path. The same module of another account
		/// loads its settings in between.
		/// </summary>
		public static void EditAndSave(Account account, params Type[] settingsTypes)
		{
			// Depth-first search: it looks at direct children first, then recurses into each child
			// control in order, and returns null when the tree has no TextBox.
			System.Windows.Forms.TextBox First(System.Windows.Forms.Control c) => c.Controls.OfType<System.Windows.Forms.TextBox>().FirstOrDefault()
				?? c.Controls.Cast<System.Windows.Forms.Control>().Select(First).FirstOrDefault(x => x != null);
			// Same store login but a connector login of its own, so the other account's settings
			// folder is separate from this account's.
			var other = Account(account.Login, account.ConnectorLogin + "-other");
			using (var wrapper = Kernel.Get<IClientWrapperFactory>().GetClientWrapper(account))
			using (var otherWrapper = Kernel.Get<IClientWrapperFactory>().GetClientWrapper(other))
			{
				// A module is edited when its type comes from the same assembly as one of the
				// given settings types.
				bool Edited(object m) => settingsTypes.Any(t => t.Assembly == m.GetType().Assembly);
				var modules = Kernel.Get<IUserModulesFactory>().GetUserModules(account, wrapper).Where(Edited).ToList();
				var others = Kernel.Get<IUserModulesFactory>().GetUserModules(other, otherWrapper).Where(Edited).ToList();
				// Exactly one module per given settings type must be loaded.
				Assert.Equal(settingsTypes.Length, modules.Count);
				foreach (var module in modules)
					using (module)
					using (var otherModule = others.Single(m => m.GetType() == module.GetType()))
					{
						Assert.True(module.HasOwnSettings);
						var value = Path.Combine(Root, "edited-" + Guid.NewGuid().ToString("N"));
						var control = module.UserControl;
						// Building the other module's control loads its settings. The check at the
						// end then shows the save went to this account's folder and was not
						// overwritten by the other's load.
						Assert.NotNull(otherModule.UserControl);
						First(control).Text = value;
						// Stands in for the account dialog's Save.
						module.EventProcessed();
						var folder = Path.Combine(Path.GetDirectoryName(module.GetType().Assembly.Location), "Courier", account.ConnectorLogin);
						// Any file in the account's folder may hold the value, so the test does
						// not depend on the settings file's name.
						Assert.Contains(Directory.GetFiles(folder), f => File.ReadAllText(f).Contains(value));
					}
			}
		}

		private static IKernel Create()
		{
			var store = Path.Combine(Root, "store");
			// The store is written only once per root. Later kernels reuse it, and the environment
			// variable and certificate from the first pass stay in the process.
			if (!Directory.Exists(store))
			{
				Directory.CreateDirectory(store);
				File.WriteAllBytes(Path.Combine(store, "buyer.cer"), BuyerCertificate.RawData);
				File.WriteAllText(Path.Combine(store, "users.xml"), $@"<Store>
<Company id='1' code='{SupplierCode}' inn='{SupplierInn}' kpp='770101001' name='ООО Поставщик'><User login='{Supplier}' password='{Supplier}' lastName='Петров' firstName='Пётр' title='Директор' /><Subscription token='token-{Supplier}' /></Company>
<Company id='2' code='{BuyerCode}' inn='{BuyerInn}' kpp='770201001' name='ООО Покупатель'><User login='{Buyer}' password='{Buyer}' lastName='Иванов' firstName='Иван' title='Директор' certificate='buyer.cer' /><Subscription token='token-{Buyer}' /></Company>
</Store>");
				// The local EDI store reads its location from this variable.
				Environment.SetEnvironmentVariable("SYLETRO_EDS_STORE", store);
				AddToCurrentUserStore(BuyerCertificate);
			}

			var kernel = new StandardKernel();
			// Loads the Ninject modules from every DLL in the base folder, as the service does.
			// The rebinds below then replace the settings bindings with test ones.
			kernel.Load("*.dll");
			kernel.Rebind<ISettingsDecorator>().To<SettingsDecorator>();
			kernel.Rebind<IStaticSettings>().ToMethod(x => new TestStaticSettings());
			// Every kernel gets the demo API address constant from CourierSettings.
			kernel.Get<ICourierSettings>().ApiUrl = CourierSettings.Demo1ApiStandUrl;
			return kernel;
		}

		private static void AddToCurrentUserStore(X509Certificate2 certificate)
		{
			using (var store = new X509Store(StoreName.My, StoreLocation.CurrentUser))
			{
				store.Open(OpenFlags.ReadWrite);
				// On .NET, the certificate is re-imported from a PFX with PersistKeySet so its
				// private key stays in the store. On Mono, only the public certificate is added
				// and its key is handled below.
				store.Add(Type.GetType("Mono.Runtime") == null ? new X509Certificate2(certificate.Export(X509ContentType.Pfx, "1"), "1", X509KeyStorageFlags.PersistKeySet) : new X509Certificate2(certificate.RawData));
			}
			if (Type.GetType("Mono.Runtime") == null)
				return;
			// Mono keeps the keys of the CurrentUser store as key pairs named by the hash of the signed part of the certificate.
			var der = certificate.RawData;
			// Parses the DER header. i is the offset past the outer SEQUENCE's tag and length. A
			// long-form length byte such as 0x82 adds 2 length bytes, giving i = 4; a short form
			// gives i = 2.
			var i = der[1] > 0x80 ? 2 + (der[1] & 0x7f) : 2;
			// n is the number of extra length bytes of the inner element at i. For example,
			// der[i+1] = 0x82 gives n = 2.
			var n = der[i + 1] > 0x80 ? der[i + 1] & 0x7f : 0;
			// For n = 2 the length is der[i+2]*256 + der[i+3]. In short form it is the byte
			// itself, for example 0x30 = 48.
			var length = n == 0 ? der[i + 1] : Enumerable.Range(0, n).Aggregate(0, (a, k) => a * 256 + der[i + 2 + k]);
			// The hash covers the whole inner element: its tag, its length bytes (1 + n) and its
			// content. The hex digest without hyphens names the key container.
			using (var sha = SHA256.Create())
			using (var key = new RSACryptoServiceProvider(new CspParameters { KeyContainerName = BitConverter.ToString(sha.ComputeHash(der, i, 2 + n + length)).Replace("-", "") }) { PersistKeyInCsp = true })
				key.ImportParameters(((RSA)certificate.PrivateKey).ExportParameters(true));
		}

		private sealed class TestStaticSettings : IStaticSettings
		{
			/// <summary>
			/// Every path points under Root, and each folder is created on first request.
			/// </summary>
			public string Version => "1";
			public string GetPathsRoot() => Root;
			public string GetLicenseFolder() => Directory.CreateDirectory(Path.Combine(Root, "Keys")).FullName;
			public string GetPathCourier() => Directory.CreateDirectory(Path.Combine(Root, "Courier")).FullName;
		}
	}

	public class CourierTests
	{
		/// <summary>A structured UPD (5.01) from the supplier to the buyer, as the upload folder receives it.</summary>
		private static string PutUpd(Account supplier, string number)
		{
			// The GUID keeps names unique across tests that share the supplier's upload folder.
			var name = $"ON_NSCHFDOPPR_{CourierEnvironment.BuyerCode}_{CourierEnvironment.SupplierCode}_20240201_{Guid.NewGuid():N}";
			var path = Path.Combine(supplier.Upload.DocumentsStruct.Path, name + ".xml");
			// Written in windows-1251, as its XML declaration says; the download test reads it
			// back with the same encoding.
			File.WriteAllText(path, $@"<?xml version=""1.0"" encoding=""windows-1251""?>
<Файл ИдФайл=""{name}"" ВерсФорм=""5.01"" ВерсПрог=""test""><СвУчДокОбор ИдОтпр=""{CourierEnvironment.SupplierCode}"" ИдПол=""{CourierEnvironment.BuyerCode}"" />
<Документ КНД=""1115131"" Функция=""СЧФДОП"" НаимДокОпр=""Счет-фактура и документ об отгрузке товаров""><СвСчФакт НомерСчФ=""{number}"" ДатаСчФ=""01.02.2024"" КодОКВ=""643"" />
<ТаблСчФакт><ВсегоОпл СтТовБезНДСВсего=""100"" СтТовУчНалВсего=""120"" /></ТаблСчФакт></Документ></Файл>", Encoding.GetEncoding(1251));
			return name;
		}

		private static Account Supplier()
		{
			var supplier = CourierEnvironment.Account(CourierEnvironment.Supplier);
			// Enables upload, the structured-documents folder and status monitoring. Status
			// monitoring is needed for the _statuses.xml check in the signing test.
			supplier.Upload.Enabled = supplier.Upload.DocumentsStruct.Enabled = supplier.Upload.StatusMonitoring = true;
			supplier.Sign.Enabled = true;
			Directory.CreateDirectory(supplier.Upload.DocumentsStruct.Path);
			return supplier;
		}

		private static Document Find(Account account, string fileName)
		{
			// Single() requires exactly one document with that file name, so a missing or
			// duplicated send fails here.
			using (var wrapper = CourierEnvironment.Kernel.Get<IClientWrapperFactory>().GetClientWrapper(account))
				return wrapper.GetDocumentList(new ApiDocumentFilter { FileName = fileName + ".xml" }, CancellationToken.None).Single();
		}

		[Fact]
		public void The_scheduled_exchange_migrates_an_older_settings_file_to_the_current_scheme()
		{
			var file = Path.Combine(Path.GetDirectoryName(typeof(CourierSettings).Assembly.Location), CourierSettings.FileName);
			// Writes an old settings scheme (SchemeVersion 17) beside the assembly, so the running
			// loops must migrate it.
			File.WriteAllText(file, @"<CourierSettings><Accounts><Account><ConnectorLogin>old</ConnectorLogin><Login>old</Login>
<Sign><Enabled>true</Enabled><Filters><DocumentTypeFilter><Enabled>true</Enabled><DocumentTypeCodes><DocumentTypeCode>UPD_SF</DocumentTypeCode></DocumentTypeCodes></DocumentTypeFilter></Filters><SignFutureDoc>false</SignFutureDoc></Sign>
<Download><Enabled>true</Enabled><Filters><DocumentTypeFilter /><ContragentFilter /></Filters></Download></Account></Accounts>
<ExchangePeriod>15</ExchangePeriod><ApiUrl>https://courier-demo.provider.example/api/</ApiUrl><SchemeVersion>17</SchemeVersion></CourierSettings>");
			var platform = CourierEnvironment.Kernel.Get<ICourierPlatform>();
			try
			{
				platform.StartToRunLoops(CancellationToken.None);
				var loaded = new CourierSettings();
				// Polls up to 300 times at 200 ms, about a minute, until the file exists and
				// reports scheme V22.
				for (var i = 0; i < 300 && (loaded.SchemeVersion != (int)SchemeVersion.V22 || !File.Exists(file)); i++)
				{
					Thread.Sleep(200);
					try
					{
						// Failed loads that throw InvalidOperationException are ignored and
						// retried on the next pass.
						loaded.Load();
					}
					catch (InvalidOperationException)
					{
					}
				}
				Assert.Equal(15, loaded.ExchangePeriod);
				var account = loaded.Accounts.Single();
				// The migrated sign settings must have DaysBefore 0, and the old type code list
				// must become one DocumentTypeRule.
				Assert.Equal(0, account.Sign.DaysBefore);
				Assert.Equal("UPD_SF", account.Sign.Filters.DocumentTypeFilter.DocumentTypeRules.Single().Code);
			}
			finally
			{
				// Stops and waits for the loops before deleting the file, so the loops do not
				// write the file again.
				platform.StopToRunLoops();
				platform.WaitForLoopsToComplete();
				File.Delete(file);
			}
		}

		[Fact]
		public void The_documents_table_of_an_earlier_version_is_moved_into_the_downloaded_files()
		{
			var database = CourierEnvironment.Kernel.Get<ISqLiteDataBase>();
			string withArchives = "legacy-" + Guid.NewGuid().ToString("N"), withoutArchives = "legacy-" + Guid.NewGuid().ToString("N");
			// Creates the legacy per-login tables directly in the root's SQLite file, one with a
			// FullArchiveName column and one without.
			using (var connection = new System.Data.SQLite.SQLiteConnection($"Data Source={Path.Combine(CourierEnvironment.Root, "DataBase.sqlite3")};Version=3;"))
			{
				connection.Open();
				new System.Data.SQLite.SQLiteCommand($@"CREATE TABLE 'Courier_{withArchives}_Documents' (id INTEGER, FullFileName TEXT, FullArchiveName TEXT);
INSERT INTO 'Courier_{withArchives}_Documents' VALUES (1, 'a.xml', 'a.zip');
CREATE TABLE 'Courier_{withoutArchives}_Documents' (id INTEGER, FullFileName TEXT);
INSERT INTO 'Courier_{withoutArchives}_Documents' VALUES (2, 'b.xml');", connection).ExecuteNonQuery();
			}

			// The asserts expect FullFileName to become an XmlContainer entry and FullArchiveName
			// a RelatedFile entry.
			using (var connection = database.GetConnection(ExchangePlatform.Courier, withArchives))
			{
				Assert.Equal("a.xml", connection.GetDownloadedFilesInfo(1, DownloadedFileType.XmlContainer).Single().LocalFullFileName);
				Assert.Equal("a.zip", connection.GetDownloadedFilesInfo(1, DownloadedFileType.RelatedFile).Single().LocalFullFileName);
			}
			using (var connection = database.GetConnection(ExchangePlatform.Courier, withoutArchives))
				Assert.Equal("b.xml", connection.GetDownloadedFilesInfo(2, DownloadedFileType.XmlContainer).Single().LocalFullFileName);
		}

		[Fact]
		public void A_structured_document_in_the_upload_folder_is_sent_and_moved_to_Sent()
		{
			var supplier = Supplier();
			var name = PutUpd(supplier, "UPD-101");

			CourierEnvironment.Run(supplier);

			// After a run, the sent file must sit in the Sent subfolder under its original name.
			Assert.True(File.Exists(Path.Combine(supplier.Upload.DocumentsStruct.Path, "Sent", name + ".xml")));
			// The buyer must see the document with the type code and number taken from the XML.
			var document = Find(CourierEnvironment.Account(CourierEnvironment.Buyer), name);
			Assert.Equal("UPD_SF_DOP", document.DocumentTypeCode);
			Assert.Equal("UPD-101", document.Number);
		}

		[Fact]
		public void An_attribute_in_a_file_name_keeps_its_whole_value()
		{
			var folder = CourierEnvironment.Folder("by-name");
			// Mask and file name use the same double-underscore separators, so parts pair up by
			// position. The .pdf extension is dropped before splitting.
			var file = Path.Combine(folder, $"{CourierEnvironment.BuyerCode}__N-1__01022024__NONFORMALIZED__12AB.pdf");
			File.WriteAllText(file, "x");
			using (var wrapper = CourierEnvironment.Wrapper(CourierEnvironment.Supplier))
			{
				var document = new CourierPlatform.Core.Courier.Upload.NotStructLocalDocumentByName(file,
					new Connector.Common.Settings.UploadSettings.NotStructByNameFolder { Path = folder, Mask = "{ReceiverId}__{Number}__{Date}__{TypeCode}__{Attribute}" },
					wrapper, new Connector.Common.Settings.UploadSettings.CourierUpload(folder));
				// The attribute part 12AB splits at its first capital letter into key 12 and value
				// AB.
				Assert.True(document.CheckAndPrepare(out _));
				var attribute = document.DocumentCard.Attributes.Single();
				Assert.Equal((12L, "AB"), (attribute.Key, attribute.Value));
			}
		}

		[Fact]
		public void A_sent_document_reaches_the_download_folder_of_the_receiver_with_its_ticket()
		{
			var supplier = Supplier();
			var name = PutUpd(supplier, "UPD-102");
			CourierEnvironment.Run(supplier);

			var buyer = CourierEnvironment.Account(CourierEnvironment.Buyer);
			// The receiver downloads documents as single files along with their tickets.
			buyer.Download.Enabled = buyer.Download.Document.Enabled = buyer.Download.Ticket.Enabled = true;
			buyer.Download.Document.Form = DocumentForm.SingleFile;
			CourierEnvironment.Run(buyer);

			// Downloaded XML is grouped under the sender's INN and an Xml subfolder. It is read
			// back in windows-1251 because PutUpd wrote it that way.
			var downloaded = Path.Combine(buyer.Download.Document.Path, CourierEnvironment.SupplierInn, "Xml", name + ".xml");
			Assert.Contains("UPD-102", File.ReadAllText(downloaded, Encoding.GetEncoding(1251)));
			var id = Find(buyer, name).Id;
			// Each ticket file is named after the document id.
			Assert.True(File.Exists(Path.Combine(buyer.Download.Ticket.Path, $"Извещение_{id}.xml")));
		}

		[Fact]
		public void The_receiver_signs_a_document_by_subscription_and_the_sender_tracks_its_status()
		{
			var supplier = Supplier();
			var name = PutUpd(supplier, "UPD-103");
			var deleted = PutUpd(supplier, "UPD-104");
			CourierEnvironment.Run(supplier);
			// Deleting the second document's sent file sets up the check at the end.
			File.Delete(Path.Combine(supplier.Upload.DocumentsStruct.Path, "Sent", deleted + ".xml"));

			var buyer = CourierEnvironment.Account(CourierEnvironment.Buyer);
			// The buyer signs documents that arrive through its subscription, whose token
			// Account() set.
			buyer.Sign.Enabled = buyer.Sign.Folder.DocumentsSubscription = true;
			CourierEnvironment.Run(buyer);
			Assert.Equal(DocumentStatus.Accepted, Find(buyer, name).Status);

			// A second supplier run lets status monitoring write the statuses file beside the sent
			// document.
			CourierEnvironment.Run(supplier);
			var statuses = File.ReadAllText(Path.Combine(supplier.Upload.DocumentsStruct.Path, "Sent", name + "_statuses.xml"));
			Assert.Contains("Accepted", statuses);
			// The tracking of a document whose file was deleted stops without writing its statuses.
			Assert.False(File.Exists(Path.Combine(supplier.Upload.DocumentsStruct.Path, "Sent", deleted + "_statuses.xml")));
		}
	}
}
