/*
 * Scripts the survey screens below a condominio: creating and renaming an edificio, creating an
 * appartamento with its fields, creating and duplicating a radiatore, and editing a radiatore's
 * tabs, including a camera photo. Each test builds the starting tree directly, drives the screens
 * with Phone.Run, and reads the saved JSON back through Survey. Photos that are listed in the
 * model but have no file in storage check that such entries are dropped when copying and still get
 * their own row on screen.
 */
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using Xunit;

namespace Radiatori.Tests
{
	public class RilievoJobTests
	{
		[Fact]
		public void NewEdificioIsSavedAndRenamed()
		{
			Phone.Reset();
			new Condominio("A", true);
			// The edificio is renamed from its own page right after saving. A single entry named
			// Scala B shows that the rename replaced the name rather than adding a second
			// edificio.
			string screen = Phone.Last(Phone.Run("item 1", "toolbar newToolbarItem", "type nomeFileEntry Scala A", "toolbar saveToolbarItem",
				"type nomeFileEntry Scala B"));
			Assert.Contains("=== Edificio ===", screen);
			var edifici = (JArray)Survey.Saved("A")["edifici"];
			Assert.Equal("Scala B", (string)Assert.Single(edifici)["nome"]);
		}

		[Fact]
		public void NewAppartamentoIsSavedWithItsFieldsAndDate()
		{
			Phone.Reset();
			var c = new Condominio("A", true);
			new Edificio(c, "Scala A");
			string screen = Phone.Last(Phone.Run("item 1", "item 1", "toolbar newToolbarItem", "type nomeFileEntry Int 1", "type scalaEntry B",
				"type pianoEntry 2", "type occupanteEntry Rossi", "type telefonoEntry 011123", "type dataEntry 2024-03-05", "toolbar saveToolbarItem"));
			Assert.Contains("=== Appartamento ===", screen);
			Assert.Contains("dataEntry = 2024-03-05", screen);
			JToken a = Survey.Saved("A")["edifici"][0]["appartamenti"][0];
			Assert.Equal(new[] { "Int 1", "B", "2", "Rossi", "011123" },
				new[] { (string)a["nome"], (string)a["scala"], (string)a["piano"], (string)a["occupante"], (string)a["telefono"] });
			// Only the date part of the saved value is compared.
			Assert.Equal(new System.DateTime(2024, 3, 5), ((System.DateTime)a["dataRilievo"]).Date);
			// Duplicates the first appartamento from the edificio list; the copy, at index 1, must
			// keep the telefono.
			Phone.Run("item 1", "item 1", "menu 1 Duplica");
			Assert.Equal("011123", (string)Survey.Saved("A")["edifici"][0]["appartamenti"][1]["telefono"]);
		}

		[Fact]
		public void NewRadiatoreNamedFromTheListThenDuplicatedWithItsPhotos()
		{
			Phone.Reset();
			Condominio c = Survey.WithPhoto("A");
			c.duplicaFotoRadiatore = true;
			c.edifici[0].appartamenti[0].radiatori[0].ripartitorePresente = true;
			c.edifici[0].appartamenti[0].radiatori[0].tubazioneRitornoBloccati = false;
			c.edifici[0].appartamenti[0].radiatori[0].foto.Add("perso.jpg"); // listed, but its file is not on this phone
			c.sync();
			// tap Nomi opens a name list whose third item, as the asserts show, gives BAGNO; the
			// last step duplicates CUCINA from the radiatori list.
			Phone.Run("item 1", "item 1", "item 1", "toolbar newToolbarItem", "tap Nomi", "item 3", "type larghezzaEntry 600",
				"toolbar saveToolbarItem", "back", "menu 1 Duplica");
			JToken radiatori = Survey.Radiatori("A");
			Assert.Equal(new[] { "CUCINA", "BAGNO", "CUCINA 2" }, radiatori.Select(r => (string)r["nome"]));
			Assert.Equal(600, (int)radiatori[1]["larghezza"]);
			// The copy carries the two flags that were set on CUCINA.
			Assert.Equal("True False", radiatori[2]["ripartitorePresente"] + " " + radiatori[2]["tubazioneRitornoBloccati"]);
			// The copy keeps one photo only: perso.jpg, which has no file to copy, is dropped, and
			// p.jpg is copied under a new name.
			string copia = (string)Assert.Single(radiatori[2]["foto"]);
			Assert.NotEqual("p.jpg", copia);
			Assert.True(Phone.Storage.FileExists(copia));
		}

		[Fact]
		public void EditRadiatoreSavesFieldBrandAndCameraPhoto()
		{
			Phone.Reset();
			var c = new Condominio("A", true);
			var bagno = new Radiatore(c, new Appartamento(c, new Edificio(c, "Scala A"), "Int 3/B"), "BAGNO") { tipoPotenzaRadiatore = Radiatore.TipoPotenzaRadiatore.MetodoUNIEN4422 };
			bagno.foto.Add("perso.jpg"); // listed, but its file is not on this phone
			c.salvaFotoInGalleria = true;
			c.sync();
			string lens = Path.Combine(Phone.Dir, "lens.jpg");
			// A 1000x600 landscape image is handed to the camera step by its path in the answer.
			using (var bitmap = new SKBitmap(1000, 600))
			{
				bitmap.Erase(SKColors.Red);
				File.WriteAllBytes(lens, bitmap.Encode(SKEncodedImageFormat.Jpeg, 80).ToArray());
			}
			string output = Phone.Run("item 1", "item 1", "item 1", "item 1", "type materialeEntry Ghisa", "tap Marche", "item 1",
				"tab Detentore", "type diametroAttaccoDetentoreEntry 1/2", "tap posizioneDetentoreEntry", "answer a destra",
				"tab Valvola", "type diametroAttaccoValvolaMandataEntry 3/4", "tab Foto", "tap Aggiungi foto", "answer Scatta una foto", "answer " + lens,
				"tap Elimina immagine", "answer Elimina", "tap nextButtonEntry");
			Assert.Contains("*Note*", Phone.Last(output));
			// the missing photo had its own row: deleting it leaves the new photo on screen
			string eliminata = output.Substring(output.IndexOf("> answer Elimina"));
			Assert.Contains("[] Elimina immagine", eliminata.Substring(0, eliminata.IndexOf("\n> ")));
			// With salvaFotoInGalleria on, a copy lands under Pictures/A, and the / in Int 3/B
			// becomes _ in the file name.
			Assert.Single(Directory.GetFiles(Path.Combine(Phone.Sdcard, "Pictures", "A"), "Int 3_B_BAGNO_*.jpg"));
			JToken r = Survey.Radiatori("A")[0];
			Assert.Equal("Ghisa", (string)r["materiale"]);
			Assert.Equal("Fondital", (string)r["marca"]["descrizione"]);
			// the detentore is locked to the valvola: its position and diameter follow the valvola's
			Assert.Equal((int)r["valvolaMandata"]["posizione"], (int)r["detentore"]["posizione"]);
			// The 1/2 typed on the Detentore tab never appears on screen.
			Assert.DoesNotContain("diametroAttaccoDetentoreEntry = 1/2", output);
			Assert.Equal("3/4", (string)r["detentore"]["diametroAttacco"]);
			// The stored photo is found by searching the whole test directory for its saved name.
			string foto = Directory.GetFiles(Phone.Dir, (string)Assert.Single(r["foto"]), SearchOption.AllDirectories)[0];
			// The landscape photo is stored 800 pixels wide; DecodeBounds reads only the size.
			Assert.Equal(800, SKBitmap.DecodeBounds(foto).Width);
		}
	}
}
