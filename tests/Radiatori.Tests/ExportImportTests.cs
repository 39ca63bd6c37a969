/*
 * Checks what the send and import jobs produce. A script picks a format on the send toolbar, the
 * mail written to the outbox folder is read back, and its zip attachment is opened to check the
 * CSV or JSON and the photo entries. Other tests deny a permission through DEVICE_DENY, or delete
 * the outbox to leave no mail account, and check that the app shows its alert and writes nothing.
 * The import tests put an M10 file in the sdcard folder and check that a refused import leaves
 * storage exactly as it was.
 */
using System;
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using MimeKit;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Radiatori.Tests
{
	public class ExportImportTests
	{
		/// <summary>
		/// Decodes the only attachment of the only mail into a byte array, so the returned zip does
		/// not depend on the mail's stream.
		/// </summary>
		static ZipFile Mailed()
		{
			var part = (MimePart)MimeMessage.Load(Directory.GetFiles(Phone.Outbox, "*.eml").Single()).Attachments.Single();
			var bytes = new MemoryStream();
			part.Content.DecodeTo(bytes);
			return new ZipFile(new MemoryStream(bytes.ToArray()));
		}

		static string Text(ZipFile zip, string entry)
		{
			using (var r = new StreamReader(zip.GetInputStream(zip.GetEntry(entry))))
				return r.ReadToEnd();
		}

		[Fact]
		public void CsvHasAHeaderAndOneQuotedRowPerRadiatore()
		{
			Phone.Reset();
			var a = RulesTests.Casa(out Condominio c);
			// The quotes in the address and in the note test CSV escaping: each inner quote must
			// come out doubled.
			c.indirizzo = "Via \"Po\"";
			var r = new Radiatore(c, a, "R1") { altezza = 500, accessoriInstallati = true, note = "Nota \"bella\"\nseconda riga" };
			r.foto.AddRange(new[] { "a.jpg", "b.jpg" });
			new Radiatore(c, a, "R2");
			c.sync();
			Phone.Run("item 1", "toolbar sendToolbarItem", "answer CSV");
			// Rows are split on CRLF only, so the bare newline inside the note stays in R1's row;
			// the count is the header plus one row per radiatore.
			string[] righe = Text(Mailed(), "DatiCondominio.csv").Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
			Assert.Equal(3, righe.Length);
			Assert.StartsWith("[condominio] nome;indirizzo;civico;cap;comune;provincia; [edificio] nome; [appartamento] nome;", righe[0]);
			// Empty fields such as civico and cap stay unquoted between semicolons.
			Assert.All(righe.Skip(1), riga => Assert.StartsWith("\"A\";\"Via \"\"Po\"\"\";;;;;\"E\";\"1\";", riga));
			Assert.Contains(";\"R1\";;500;", righe[1]);
			// Both photos share one field, joined by a comma.
			Assert.EndsWith(";\"a.jpg\",\"b.jpg\";\"Nota \"\"bella\"\"\nseconda riga\";\"SI\";\"NO\";\"NO\"", righe[1]);
			// a new radiatore: the positions that its testa and ripartitore types don't use are unset
			Assert.Contains(";\"Diretto su radiatore\";\"- \";;;;;\"Installazione diretta su radiatore\";;\"- \";\"- \";", righe[2]);
		}

		[Theory]
		[InlineData(Condominio.tipoEsportazione.ec710v3, "9", "p1.jpg p2.jpg p3.jpg", "[\"p1.jpg\",\"p2.jpg\"]", 2, "15", "333")]
		[InlineData(Condominio.tipoEsportazione.ec710v2, "6", "p1.jpg p3.jpg", "\"p1.jpg\"", 1, "P", null)]
		public void MimevoFollowsTheEc710Version(Condominio.tipoEsportazione versione, string kb, string allegate, string foto, int tipologia, string uni, string telefono)
		{
			Phone.Reset();
			var a = RulesTests.Casa(out Condominio c);
			a.telefono = "333";
			c.modalitaEsportazione = versione;
			var r = new Radiatore(c, a, "R") { tipoUni10200 = new TipoUni10200ViewModel().TipiUni10200.First(t => t.codice == "15") };
			r.valvolaMandata.tipologia = Valvola.Tipologie.aDoppiaSquadra;
			r.detentore.tipologia = ValvolaDetentore.Tipologie.aDoppiaSquadra;
			var r2 = new Radiatore(c, a, "R2");
			// Photo i holds 1024*(i+1) zero bytes, so p1 is 2 KB, p2 is 3 KB and p3 is 4 KB; p1
			// and p2 go to R, p3 goes to R2.
			for (int i = 1; i <= 3; i++)
			{
				using (var s = Phone.Storage.CreateFile("p" + i + ".jpg"))
					s.Write(new byte[1024 * (i + 1)]);
				(i < 3 ? r : r2).foto.Add("p" + i + ".jpg");
			}
			c.sync();
			string output = Phone.Run("item 1", "toolbar sendToolbarItem", "answer MIMEVO", "answer SI");
			// The weight counts only the photos sent: version 3 sends all three, 2+3+4 = 9 KB, and
			// version 2 sends p1 and p3, 2+4 = 6 KB. The character class accepts either decimal
			// separator.
			Assert.Matches("Il peso delle immagini è di " + kb + "[.,]0 KB", output);
			var zip = Mailed();
			// Report entries are left out, so only the JSON and the photos are compared, in entry
			// order.
			Assert.Equal("DatiCondominio.json " + allegate, string.Join(" ", zip.Cast<ZipEntry>().Select(e => e.Name).Where(n => !n.StartsWith("Report"))));
			JToken ap = JObject.Parse(Text(zip, "DatiCondominio.json"))["edifici"][0]["appartamenti"][0], rj = ap["radiatori"][0];
			// Version 3 writes R's photos as an array of two; version 2 writes only its first
			// photo, as a single string.
			Assert.Equal(foto, rj["foto"].ToString(Formatting.None));
			// The same double-square valvola and detentore are written as 2 under version 3 and as
			// 1 under version 2. Version 2 also writes P instead of code 15, and no telefono.
			Assert.Equal(tipologia, (int)rj["valvolaMandata"]["tipologia"]);
			Assert.Equal(tipologia, (int)rj["detentore"]["tipologia"]);
			Assert.Equal(uni, (string)rj["tipoUni10200"]["codice"]);
			Assert.Equal(telefono, (string)ap["telefono"]);
		}

		[Theory]
		[InlineData("android.permission.WRITE_EXTERNAL_STORAGE", "answer OK", "Rilievo Radiatori non è autorizzata ad archiviare i file")]
		[InlineData(null, "answer CSV|answer OK", "Questo dispositivo non è configurato per inviare e-mail")]
		public void SendingWithoutStoragePermissionOrMailAccountShowsTheAppsAlert(string negato, string risposte, string alert)
		{
			Phone.Reset();
			new Condominio("A", true);
			// A permission name in DEVICE_DENY denies that permission; the null case instead
			// removes the outbox, which leaves no mail account.
			Environment.SetEnvironmentVariable("DEVICE_DENY", negato);
			if (negato == null)
				Directory.Delete(Phone.Outbox);
			string output = Phone.Run(new[] { "item 1", "toolbar sendToolbarItem" }.Concat(risposte.Split('|')).ToArray());
			Assert.Contains("dialog: " + alert, output);
			// The outbox may not exist, so the check is only that no file was written into it.
			Assert.False(Directory.Exists(Phone.Outbox) && Directory.GetFiles(Phone.Outbox).Any());
		}

		[Fact]
		public void AfterTheNoMailAccountAlertTheSurveyIsSentOnceTheAccountExists()
		{
			Phone.Reset();
			new Condominio("A", true);
			Directory.Delete(Phone.Outbox);
			// The first send hits the no-account alert; the outbox is then recreated before
			// sending again.
			Phone.Run("item 1", "toolbar sendToolbarItem", "answer CSV", "answer OK");
			Directory.CreateDirectory(Phone.Outbox);
			Phone.Run("item 1", "toolbar sendToolbarItem", "answer CSV");
			// Only the second send produces a mail.
			Assert.Single(Directory.GetFiles(Phone.Outbox, "*.eml"));
		}

		[Theory]
		[InlineData("testo", "Il file selezionato non è un condominio esportato in formato MIMEVO")]
		[InlineData("zip", "Il file selezionato non è un condominio esportato in formato MIMEVO")]
		[InlineData("preso", "Esiste già un condominio con lo stesso nome")]
		public void AnImportThatIsNotMimevoOrWhoseNameIsTakenIsRefused(string file, string alert)
		{
			Phone.Reset();
			string m10 = Path.Combine(Phone.Sdcard, "A.M10");
			// Plain text is the default M10; the zip case overwrites it with a zip that holds only
			// an image.
			File.WriteAllText(m10, "non è uno zip");
			if (file == "zip")
				using (var zip = new ZipOutputStream(File.Create(m10)))
				{
					zip.PutNextEntry(new ZipEntry("p.jpg"));
					zip.Write(new byte[10]);
				}
			if (file == "preso")
			{
				// A real export of A is copied to the sdcard, while A stays saved under the same
				// name so the import clashes. Clearing its edifici makes the stored A.json differ
				// from the export, so an overwrite would be visible.
				RulesTests.Casa(out Condominio c);
				c.streamForEmail(false, false, out string nome, out _, out _);
				using (var s = Phone.Storage.OpenFile(nome, FileMode.Open))
				using (var f = File.Create(m10))
					s.CopyTo(f);
				Phone.Storage.DeleteFile(nome);
				c.edifici.Clear();
				c.sync();
			}
			// A snapshot of the sorted storage names, without Report files, plus the text of
			// A.json; an equal snapshot afterwards means the refused import changed nothing.
			Func<string> salvati = () => string.Join("|", Phone.Storage.GetFileNames().Where(f => !f.StartsWith("Report")).Order())
				+ (Phone.Storage.FileExists("A.json") ? RulesTests.Read("A.json") : "");
			string prima = salvati();
			string output = Phone.Run("toolbar importToolbarItem", "item 1", "answer OK");
			Assert.Contains("dialog: " + alert, output);
			Assert.Equal(prima, salvati());
		}
	}
}
