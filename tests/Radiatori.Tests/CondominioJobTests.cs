/*
 * End-to-end checks of jobs on a whole condominio. Each test empties the phone with Phone.Reset,
 * then builds the starting data through the model constructors or a script of screen commands run
 * by Phone.Run. It then checks the screen text, or the JSON and photo files left in isolated
 * storage. Survey builds a one-radiatore condominio with a real photo file and reads the saved
 * JSON back, so tests can compare it with what the app wrote. All tests share one storage, so each
 * one must call Reset before creating anything.
 */
using System.IO;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using MimeKit;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Radiatori.Tests
{
	static class Survey
	{
		// A condominio with edificio "Scala A", appartamento "Int 1" and radiatore "CUCINA" holding the photo "p.jpg".
		public static Condominio WithPhoto(string nome)
		{
			// Passing true creates a new condominio whose JSON file exists at once.
			var c = new Condominio(nome, true);
			var r = new Radiatore(c, new Appartamento(c, new Edificio(c, "Scala A"), "Int 1"), "CUCINA");
			// The photo must exist in storage as well as in the foto list, because the delete and
			// duplicate tests count and copy these files.
			using (var s = Phone.Storage.OpenFile("p.jpg", FileMode.Create))
				s.Write(new byte[] { 1, 2, 3 });
			r.foto.Add("p.jpg");
			// sync writes the JSON, so the saved file that the screens and Survey read includes
			// the listed photo.
			c.sync();
			return c;
		}

		public static JObject Saved(string nome) => JObject.Parse(RulesTests.Read(nome + ".json"));

		/// <summary>
		/// The radiatori of the first appartamento of the first edificio, as saved.
		/// </summary>
		public static JToken Radiatori(string nome) => Saved(nome)["edifici"][0]["appartamenti"][0]["radiatori"];
	}

	public class CondominioJobTests
	{
		[Fact]
		public void NewCondominioIsSavedWithItsAddressAndOpened()
		{
			Phone.Reset();
			// Last keeps only the screen printed after saveToolbarItem, so the asserts see the
			// page opened after saving.
			string screen = Phone.Last(Phone.Run("toolbar newToolbarItem", "type nomeFileEntry Via Roma 1", "type indirizzoEntry Via Roma",
				"type civicoEntry 1", "type comuneEntry Torino", "type provinciaEntry TO", "type capEntry 10100", "toolbar saveToolbarItem"));
			Assert.Contains("=== Condominio ===", screen);
			Assert.Contains("nomeFileEntry = Via Roma 1", screen);
			JObject saved = Survey.Saved("Via Roma 1");
			Assert.Equal(new[] { "Via Roma", "1", "Torino", "TO", "10100" },
				new[] { "indirizzo", "civico", "comune", "provincia", "cap" }.Select(k => (string)saved[k]));
		}

		[Fact]
		public void EditedAddressIsSavedAndRenameMovesTheFile()
		{
			Phone.Reset();
			new Condominio("A", true);
			// The fields are typed before the rename, so this checks that edits made under the old
			// name reach the file with the new name, and that the old file is gone.
			Phone.Run("item 1", "type indirizzoEntry Via Po", "type capEntry 10123", "type nomeFileEntry B");
			Assert.False(Phone.Storage.FileExists("A.json"));
			JObject saved = Survey.Saved("B");
			Assert.Equal("Via Po", (string)saved["indirizzo"]);
			Assert.Equal("10123", (string)saved["cap"]);
		}

		[Fact]
		public void DeleteFromTheListRemovesTheFileAndPhotos()
		{
			Phone.Reset();
			Survey.WithPhoto("A");
			// Empty storage after the confirmed delete means both the JSON and the photo file were
			// removed.
			string screen = Phone.Last(Phone.Run("menu 1 Elimina", "answer Elimina"));
			Assert.DoesNotContain("1. A", screen);
			Assert.Empty(Phone.Storage.GetFileNames());
		}

		[Fact]
		public void DuplicateMakesANumberedCopyWithItsOwnPhotos()
		{
			Phone.Reset();
			Condominio c = Survey.WithPhoto("A");
			// p.jpg already exists from WithPhoto; the other three are written and listed here,
			// giving four photos to copy.
			string[] originali = { "p.jpg", "q.jpg", "r.jpg", "s.jpg" };
			foreach (string f in originali.Skip(1))
			{
				using (var s = Phone.Storage.OpenFile(f, FileMode.Create))
					s.Write(new byte[] { 1, 2, 3 });
				c.edifici[0].appartamenti[0].radiatori[0].foto.Add(f);
			}
			c.sync();
			string screen = Phone.Last(Phone.Run("menu 1 Duplica"));
			Assert.Contains(". A 2", screen);
			string[] copie = Survey.Radiatori("A 2")[0]["foto"].Select(f => (string)f).ToArray();
			// Four new distinct names mean that every photo of the copy got its own file instead
			// of pointing at an original.
			Assert.Equal(4, copie.Except(originali).Distinct().Count());
			Assert.All(copie.Concat(originali), f => Assert.True(Phone.Storage.FileExists(f)));
			// The original keeps its four names, in order.
			Assert.Equal(originali, Survey.Radiatori("A")[0]["foto"].Select(f => (string)f));
		}

		[Fact]
		public void SettingsSurviveARestart()
		{
			Phone.Reset();
			new Condominio("A", true);
			// The two taps each tick a checkbox, and the two answers pick the survey type and the
			// export format.
			Phone.Run("item 1", "toolbar settingsToolbarItem", "tap duplicaFotoEntry", "tap salvaFotoEntry",
				"tap tipoRilievoEntry", "answer rilievo di verifica", "tap esportazioneEntry", "answer EC710 versione 2");
			// Reloading from storage drops the in-memory list, so whatever the screen shows next
			// was read back from the saved file.
			Condominio.loadCondomini();
			string screen = Phone.Last(Phone.Run("item 1", "toolbar settingsToolbarItem"));
			// No unchecked box means that both ticked settings were read back.
			Assert.DoesNotContain("checkboxUnchecked", screen);
			Assert.Contains("[tipoRilievoEntry] rilievo di verifica", screen);
			Assert.Contains("[esportazioneEntry] EC710 versione 2", screen);
		}

		[Fact]
		public void NewRadiatorTakesTheDefaultRadiatorsValues()
		{
			Phone.Reset();
			var c = new Condominio("A", true);
			new Appartamento(c, new Edificio(c, "Scala A"), "Int 1");
			// The default radiator is filled in first; back, then item 1 twice, reaches the
			// appartamento where SALA is created.
			Phone.Run("item 1", "toolbar defaultToolbarItem", "type nomeEntry Tipo", "type materialeEntry Acciaio", "type numElementiEntry 12", "type altezzaEntry 600",
				"back", "item 1", "item 1", "toolbar newToolbarItem", "type nomeEntry SALA", "toolbar saveToolbarItem");
			JToken sala = Survey.Radiatori("A")[0];
			Assert.Equal("SALA", (string)sala["nome"]);
			Assert.Equal("Acciaio", (string)sala["materiale"]);
			Assert.Equal(12, (int)sala["numElementi"]);
			Assert.Equal(600, (int)sala["altezza"]);
			// The default itself is saved under radiatoreDefault, separate from the radiatori
			// list.
			Assert.Equal("Tipo", (string)Survey.Saved("A")["radiatoreDefault"]["nome"]);
		}

		[Fact]
		public void SendMimevoWithImagesMailsTheM10()
		{
			Phone.Reset();
			Survey.WithPhoto("Via Roma 1");
			// the user looks at the radiator's photo, then sends
			Phone.Run("item 1", "item 1", "item 1", "item 1", "tab Foto", "back", "back", "back",
				"toolbar sendToolbarItem", "answer MIMEVO", "answer SI");
			// Exactly one mail with exactly one attachment is expected in the outbox.
			var mail = MimeMessage.Load(Directory.GetFiles(Phone.Outbox, "*.eml").Single());
			var m10 = (MimePart)mail.Attachments.Single();
			// The expected attachment name drops the spaces of the condominio name and adds .M10.
			Assert.Equal("ViaRoma1.M10", m10.FileName);
			var bytes = new MemoryStream();
			m10.Content.DecodeTo(bytes);
			var zip = new ZipFile(new MemoryStream(bytes.ToArray()));
			Assert.NotNull(zip.GetEntry("DatiCondominio.json"));
			Assert.NotNull(zip.GetEntry("p.jpg"));
		}

		[Fact]
		public void ImportAnM10FromTheSdcardBringsTheCondominioBack()
		{
			Phone.Reset();
			Condominio c = Survey.WithPhoto("A");
			// The M10 is written into storage and its name returned. It is then moved to the
			// sdcard folder, and the condominio is deleted, so the import has to recreate both the
			// JSON and the photo.
			c.streamForEmail(false, true, out string m10, out _, out _);
			using (var s = Phone.Storage.OpenFile(m10, FileMode.Open))
			using (var f = File.Create(Path.Combine(Phone.Sdcard, m10)))
				s.CopyTo(f);
			Phone.Storage.DeleteFile(m10);
			c.elimina();
			string screen = Phone.Last(Phone.Run("toolbar importToolbarItem", "item 1"));
			Assert.Contains("=== Condomini ===", screen);
			Assert.Contains("1. A", screen);
			Assert.Equal("CUCINA", (string)Survey.Radiatori("A")[0]["nome"]);
			Assert.True(Phone.Storage.FileExists("p.jpg"));
		}
	}
}
