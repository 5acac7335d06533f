/*
 * Drives client modules through the Courier platform against the test server. Each test prepares
 * input files or documents, runs one account, and reads the results back from the server, the EDS
 * store state file or a local SMTP sink. Folder, Account, Settings, Run, Send and Seen come from
 * CourierEnvironment through the static import. Files written outside the per-test folders go
 * through Write or Serialize so Dispose can delete them, and SmtpSink collects what the Mirerel
 * module mails.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Connector.Common;
using Connector.Common.Settings;
using Connector.Modules.Evnolin;
using Connector.Modules.Ixnetor.UI;
using Connector.Modules.MirerelSubscription.Core;
using Connector.Modules.MirerelSubscription.UI;
using Connector.Modules.Nordavo.UI;
using Connector.Modules.PrineTo.UI;
using CourierPlatform.Core.Interfaces;
using CourierPlatform.Settings;
using Ionic.Zip;
using Ninject;
using Syletro.Eds.Api;
using Syletro.Eds.Core;
using Xunit;
using static Connector.Tests.CourierEnvironment;
using Document = Syletro.Eds.Api.Document;

namespace Connector.Tests
{
	/// <summary>
	/// Client modules 007-011 run by the Courier platform for the store's supplier and buyer, each test under a
	/// connector login of its own (module settings beside the DLLs and event tables), its input files in a
	/// temporary folder, its results on the server.
	/// </summary>
	public class Modules007To011Tests : IDisposable
	{
		/// <summary>
		/// Only paths passed to Write or Serialize are listed here, and Dispose deletes them even
		/// when a test failed.
		/// </summary>
		private readonly List<string> _written = new List<string>();

		public void Dispose() => _written.ForEach(File.Delete);

		private void Write(string path, string text)
		{
			File.WriteAllText(path, text);
			_written.Add(path);
		}

		private void Serialize<T>(string path, T value)
		{
			using (var stream = File.Create(path))
				new XmlSerializer(typeof(T)).Serialize(stream, value);
			_written.Add(path);
		}

		[Fact]
		public void Nordavo_sends_an_agreement_pdf_to_each_valid_counterparty_as_a_delayed_dispatch()
		{
			var folder = Folder("nordavo");
			// A random contract number per run lets the later search pick out only this run's
			// dispatch among those the store keeps.
			var contract = "N-" + Guid.NewGuid().ToString("N").Substring(0, 8);
			// The rows are a header, the buyer with the contract, an unknown INN with the same
			// contract, and the buyer without a contract. Only the second should produce a
			// dispatch.
			var rows = new[]
			{
				new[] { "ИНН", "КПП", "Наименование", "Договор" },
				new[] { BuyerInn, "770201001", "ООО Покупатель", contract },
				new[] { "7709999999", "770901001", "Нет такой", contract },
				new[] { BuyerInn, "770201001", "Без договора", "" }
			};
			// Builds a minimal xlsx by hand: content types, package and workbook relations, and
			// one sheet of inline string cells.
			using (var zip = new ZipFile())
			{
				zip.AddEntry("[Content_Types].xml", "<Types xmlns='http://schemas.openxmlformats.org/package/2006/content-types'><Default Extension='xml' ContentType='application/xml'/><Default Extension='rels' ContentType='application/vnd.openxmlformats-package.relationships+xml'/><Override PartName='/xl/workbook.xml' ContentType='application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml'/><Override PartName='/xl/worksheets/sheet1.xml' ContentType='application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml'/></Types>");
				zip.AddEntry("_rels/.rels", "<Relationships xmlns='http://schemas.openxmlformats.org/package/2006/relationships'><Relationship Id='r1' Type='http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument' Target='xl/workbook.xml'/></Relationships>");
				zip.AddEntry("xl/workbook.xml", "<workbook xmlns='http://schemas.openxmlformats.org/spreadsheetml/2006/main' xmlns:r='http://schemas.openxmlformats.org/officeDocument/2006/relationships'><sheets><sheet name='Лист1' sheetId='1' r:id='rId1'/></sheets></workbook>");
				zip.AddEntry("xl/_rels/workbook.xml.rels", "<Relationships xmlns='http://schemas.openxmlformats.org/package/2006/relationships'><Relationship Id='rId1' Type='http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet' Target='worksheets/sheet1.xml'/></Relationships>");
				// Each cell reference comes from the column and row indexes; the contract cell of
				// the second row, column index 3, becomes D2.
				zip.AddEntry("xl/worksheets/sheet1.xml", "<worksheet xmlns='http://schemas.openxmlformats.org/spreadsheetml/2006/main'><sheetData>"
					+ string.Concat(rows.Select((r, i) => $"<row r='{i + 1}'>" + string.Concat(r.Select((v, j) => $"<c r='{(char)('A' + j)}{i + 1}' t='inlineStr'><is><t>{v}</t></is></c>")) + "</row>"))
					+ "</sheetData></worksheet>", Encoding.UTF8);
				zip.Save(Path.Combine(folder, "clients.xlsx"));
			}
			// The pattern holds placeholder words for the row's name, INN, KPP and contract.
			File.WriteAllText(Path.Combine(folder, "pattern.htm"), "<html><head><style>p {}</style></head><body><h1>Соглашение</h1><p>Покупатель: ПокупательНаименование, ИНН ПокупательИНН, КПП ПокупательКПП</p><p>Договор ПокупательДоговор</p></body></html>");
			var supplier = Account(Supplier, "supplier-nordavo");
			Settings(supplier, new NordavoSettings { EnableUploadAgreement = true, SourceFilePath = folder });

			Run(supplier);

			// Both the workbook and the pattern are gone from the folder after the run.
			Assert.Empty(Directory.GetFiles(folder));
			// The state file lies under the SYLETRO_EDS_STORE folder, in a subfolder named after
			// the demo stand's host, and is read with BinaryFormatter.
			var state = new BinaryFormatter().Deserialize(new MemoryStream(File.ReadAllBytes(Path.Combine(Environment.GetEnvironmentVariable("SYLETRO_EDS_STORE"), new Uri(CourierSettings.Demo1ApiStandUrl).Host, "state.bin"))));
			// Fields are read by reflection because the state is only reached as plain objects
			// here.
			Func<object, string, object> field = (o, name) => o.GetType().GetField(name).GetValue(o);
			// The contract is searched for in the PDF as the hex of its ASCII bytes, so the N-
			// prefix becomes 4E2D followed by the rest.
			var hex = string.Concat(Encoding.ASCII.GetBytes(contract).Select(b => b.ToString("X2")));
			// Single also proves that the unknown-INN row, which carries the same contract,
			// produced no dispatch.
			var dispatch = ((System.Collections.IEnumerable)field(state, "Dispatches")).Cast<object>().Select(r => (DelayedDispatch)field(r, "Dispatch"))
				.Single(d => Encoding.ASCII.GetString(d.Content).Contains(hex));
			Assert.StartsWith("%PDF-1.4", Encoding.ASCII.GetString(dispatch.Content));
			Assert.Equal("Agreement_Cooperation", dispatch.TypeCode);
			Assert.Equal(BuyerInn + "/770201001", string.Join(",", dispatch.Receivers.Select(r => r.Inn + "/" + r.Kpp)));
			// The dispatch is delayed, starting after now, and asks for a signature.
			Assert.True(dispatch.From > DateTime.Now && dispatch.IsNeedSign);
		}

		[Fact]
		public void Ixnetor_accepts_with_a_buyer_title_or_rejects_by_feedback_status()
		{
			var folder = Folder("ixnetor");
			// Two documents are sent so one can be accepted and the other rejected in a single
			// pass.
			long accepted = Send().Id, rejected = Send().Id;
			File.WriteAllText(Path.Combine(folder, "a.xml"), $"<FeedBackStatus><Result>Accept</Result><DocumentParentId>{accepted}</DocumentParentId><TextComment>Принято</TextComment><AcceptDate>{Today}</AcceptDate></FeedBackStatus>");
			File.WriteAllText(Path.Combine(folder, "r.xml"), $"<FeedBackStatus><Result>Reject</Result><DocumentParentId>{rejected}</DocumentParentId><TextComment>Неверная цена</TextComment><AcceptDate>{Today}</AcceptDate></FeedBackStatus>");
			var buyer = Account(Buyer, "buyer-ixnetor");
			Settings(buyer, new IxnetorSettings { EnableProcess = true, AperakFolder = folder });

			Run(buyer);

			// Processed feedback files are removed from the folder.
			Assert.Empty(Directory.GetFiles(folder));
			var (document, tickets) = Seen(accepted);
			// Acceptance is signed with a buyer title, whose element name shows up in the tickets.
			// Rejection ends in ClarificationRequested carrying the comment.
			Assert.Equal(DocumentStatus.Accepted, document.Status);
			Assert.Contains("РабОргПок", tickets);
			Assert.Contains("Иванов", tickets);
			(document, tickets) = Seen(rejected);
			Assert.Equal(DocumentStatus.ClarificationRequested, document.Status);
			Assert.Contains("Неверная цена", tickets);
		}

		[Fact]
		public void PrineTo_writes_status_history_accepts_by_aperak_and_downloads_documents_of_custom_events()
		{
			string aperaks = Folder("prineto-in"), statuses = Folder("prineto-statuses"), services = Folder("prineto-services");
			var id = Send().Id;
			File.WriteAllText(Path.Combine(aperaks, "a.xml"), $"<StatusMessage><DocumentID>{id}</DocumentID><DocumentProcessing><Comment /><DocumentStatus>Accept</DocumentStatus><СодОпер>Товары приняты</СодОпер><StatusDate>{Today}</StatusDate></DocumentProcessing></StatusMessage>");
			var buyer = Account(Buyer, "buyer-prineto");
			using (var database = Kernel.Get<ISqliteDatabase>())
			{
				database.SetTableNamePrefix(buyer.ConnectorLogin);
				// Event tables are chosen by the connector login prefix. The custom event id is
				// 900000000 plus the document id, so document 42 gives 900000042.
				database.InsertDocumentEvents(new[] { new DocumentEvent { Id = 900000000 + id, DocumentId = id, EventType = DocumentEventType.Custom } });
			}
			Settings(buyer, new PrineToSettings { EnableProcess = true, AperakFolder = aperaks, StatusFolder = statuses, ServicesFolder = services, ProductsFolder = Folder("prineto-products") });
			// A pass cancelled before it starts, as when the service stops, leaves the next pass free to run.
			using (var wrapper = Kernel.Get<IClientWrapperFactory>().GetClientWrapper(buyer))
			using (var module = Kernel.Get<IUserModulesFactory>().GetUserModules(buyer, wrapper).Single(m => m is Connector.Modules.PrineTo.Core.PrineToProcess))
				Assert.Throws<OperationCanceledException>(() => module.Process(new CancellationToken(true)));

			// After the cancelled call, this full run still has to handle the aperak and the
			// custom event.
			Run(buyer);

			Assert.Empty(Directory.GetFiles(aperaks));
			var (document, tickets) = Seen(id);
			Assert.Equal(DocumentStatus.Accepted, document.Status);
			Assert.Contains("Товары приняты", tickets);
			// Status history is written per document as the id plus .xml, and the custom event's
			// documents are saved under the same name in the services folder.
			Assert.Contains("<Statuses", File.ReadAllText(Path.Combine(statuses, id + ".xml")));
			Assert.Contains("ON_NSCHFDOPPR", File.ReadAllText(Path.Combine(services, id + ".xml")));
		}

		[Fact]
		public void MirerelSubscription_mails_a_notice_when_a_cooperation_agreement_is_signed()
		{
			using (var smtp = new SmtpSink())
			{
				// These mail files go into MailCredentials.AssemblyFolder, outside the temporary
				// folders, so they are tracked for deletion.
				Write(Path.Combine(MailCredentials.AssemblyFolder, "mailAdress.txt"), "office@telverel.example");
				Serialize(Path.Combine(MailCredentials.AssemblyFolder, "mailSettings.xml"), new MailCredentials { Host = "127.0.0.1", Port = smtp.Port.ToString(), UserName = "robot", PassWord = "robot" });
				var account = Account(Supplier, "supplier-mirerel");
				Settings(account, new MirerelSettings { EnableProcess = true, SubscriptionToken = "token-" + Supplier });
				Document agreement;
				// The supplier adds a cooperation agreement that requests a signature, and the
				// buyer signs it before the module runs.
				using (var supplier = Wrapper(Supplier))
					agreement = supplier.ComClient.DocumentAdd(BuyerCode, new DocumentCard
					{
						TypeCode = "Agreement_Cooperation", RequestSign = true, Date = DateTime.Today,
						Content = new FileContent { Filename = "Agreement_Cooperation.pdf", Content = Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n") }
					});
				using (var buyer = Wrapper(Buyer))
					Assert.True(buyer.SignDocument(buyer.ComClient.Document(agreement.Id)));

				Run(account);

				// Waits up to 30 seconds for the server thread to hand over a message.
				Assert.True(smtp.Messages.TryTake(out var message, TimeSpan.FromSeconds(30)));
				// The first blank line separates headers from body. When the headers mention
				// base64, the body is decoded after its line breaks are removed.
				var parts = message.Split(new[] { "\r\n\r\n" }, 2, StringSplitOptions.None);
				var body = parts[0].Contains("base64") ? Encoding.UTF8.GetString(Convert.FromBase64String(parts[1].Replace("\r\n", ""))) : parts[1];
				Assert.Contains("office@telverel.example", parts[0]);
				Assert.Contains("ООО Покупатель", body);
				Assert.Contains("ИНН " + BuyerInn, body);
				Assert.Contains(BuyerCode, body);
			}
		}

		[Fact]
		public void Evnolin_accepts_by_aperak_and_a_malformed_aperak_goes_to_ERROR_without_stopping_the_others()
		{
			var folder = Folder("evnolin");
			var id = Send().Id;
			// This truncated XML file's name sorts before 1.xml. It must end up in ERROR while the
			// valid file is still processed.
			File.WriteAllText(Path.Combine(folder, "0-bad.xml"), "<StatusMessage><DocumentID>");
			File.WriteAllText(Path.Combine(folder, "1.xml"), $"<StatusMessage><DocumentID>{id}</DocumentID><DocumentProcessing><Comment>Принято без замечаний</Comment><DocumentStatus>Accept</DocumentStatus><StatusDate>{Today}</StatusDate></DocumentProcessing></StatusMessage>");
			var buyer = Account(Buyer, "buyer-evnolin");
			Settings(buyer, new EvnolinSettings { EnableProcess = true, AperakFolder = folder });

			Run(buyer);

			// Both files leave the folder: the valid one is processed and the bad one is moved to
			// the ERROR subfolder.
			Assert.Empty(Directory.GetFiles(folder));
			Assert.True(File.Exists(Path.Combine(folder, "ERROR", "0-bad.xml")));
			var (document, tickets) = Seen(id);
			Assert.Equal(DocumentStatus.Accepted, document.Status);
			Assert.Contains("Принято без замечаний", tickets);
			Assert.Contains("РабОргПок", tickets);
		}

		[Fact]
		public void The_settings_controls_of_the_modules_show_and_save_their_settings()
		{
			// One buyer account covers the settings controls of all five modules.
			EditAndSave(Account(Buyer, "buyer-controls"), typeof(NordavoSettings), typeof(IxnetorSettings), typeof(PrineToSettings), typeof(MirerelSettings), typeof(EvnolinSettings));
		}

		/// <summary>A plain SMTP server on 127.0.0.1 that keeps each message it is given.</summary>
		private sealed class SmtpSink : IDisposable
		{
			/// <summary>
			/// Port 0 takes any free loopback port, and Port reads back the one assigned.
			/// </summary>
			private readonly TcpListener _listener = new TcpListener(IPAddress.Loopback, 0);
			/// <summary>
			/// BlockingCollection lets the test thread wait, with a timeout, for messages added by
			/// the server thread.
			/// </summary>
			public readonly BlockingCollection<string> Messages = new BlockingCollection<string>();

			public SmtpSink()
			{
				_listener.Start();
				// It runs as a background thread, so a thread blocked in Accept does not keep the
				// test process alive.
				new Thread(Serve) { IsBackground = true }.Start();
			}

			public int Port => ((IPEndPoint)_listener.LocalEndpoint).Port;

			private void Serve()
			{
				while (true)
				{
					TcpClient client;
					try
					{
						// Stop in Dispose makes this call throw SocketException, which ends the
						// thread.
						client = _listener.AcceptTcpClient();
					}
					catch (SocketException)
					{
						return;
					}
					// Clients are served one at a time, and the next Accept waits until this
					// connection closes.
					using (client)
					using (var stream = client.GetStream())
					{
						var reader = new StreamReader(stream, Encoding.ASCII);
						var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
						writer.WriteLine("220 localhost");
						StringBuilder data = null;
						// Outside DATA every command gets 250 OK, and QUIT gets 221. After DATA,
						// lines are collected until a lone dot, which stores the message without
						// that dot and answers 250.
						for (var line = reader.ReadLine(); line != null; line = reader.ReadLine())
						{
							if (data != null && line != ".")
								data.Append(line).Append("\r\n");
							else if (data != null)
							{
								Messages.Add(data.ToString());
								data = null;
								writer.WriteLine("250 OK");
							}
							else if (line.StartsWith("DATA", StringComparison.OrdinalIgnoreCase))
							{
								data = new StringBuilder();
								writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
							}
							else
								writer.WriteLine(line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase) ? "221 Bye" : "250 OK");
						}
					}
				}
			}

			public void Dispose() => _listener.Stop();
		}
	}
}
