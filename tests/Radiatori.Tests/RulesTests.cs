/*
 * Checks the model rules, mostly without screens. It covers name validation and its messages, how
 * duplicates are numbered, what a save writes and a reload restores, list order after sync or
 * rename, and which photo files survive duplicates and deletions. Casa and Read are shared helpers
 * that the other test classes also use. The last tests drive the brand and model lists through the
 * view model, the recent-brand grouping, camera denial and photo resizing.
 */
using System;
using System.IO;
using System.Linq;
using SkiaSharp;
using Xunit;
using M = Radiatori.MarcaSerieModelloViewModel.ModalitaOperative;

namespace Radiatori.Tests
{
	public class RulesTests
	{
		/// <summary>
		/// Returns appartamento 1 of edificio E in a new saved condominio, and hands the condominio
		/// back through c.
		/// </summary>
		internal static Appartamento Casa(out Condominio c, string nome = "A")
		{
			c = new Condominio(nome, true);
			return new Appartamento(c, new Edificio(c, "E"), "1");
		}

		internal static string Read(string file)
		{
			using (var r = new StreamReader(Phone.Storage.OpenFile(file, FileMode.Open)))
				return r.ReadToEnd();
		}

		/// <summary>
		/// Asserts that the action throws RadiatoriException with exactly this message.
		/// </summary>
		static void Refused(string message, Action action) => Assert.Equal(message, Assert.Throws<RadiatoriException>(action).Message);

		[Fact]
		public void EmptyOrTakenNamesAreRefusedWithTheAppsMessage()
		{
			Phone.Reset();
			var a = Casa(out Condominio c);
			var e = c.edifici[0];
			var b = new Condominio("B", true);
			var e2 = new Edificio(c, "E2");
			var a2 = new Appartamento(c, e, "2");
			new Radiatore(c, a, "R");
			var r2 = new Radiatore(c, a, "R2");
			// A refused constructor or rename must leave files, names and counts untouched, as the
			// last two asserts check.
			Refused("Inserire un nome per il condominio", () => new Condominio("", true));
			Refused("Esiste già un condominio con lo stesso nome", () => new Condominio("A", true));
			Refused("Inserire un nome per il condominio", () => b.rename(""));
			// Rename messages quote the taken name; the constructor messages do not.
			Refused("Esiste già un condominio di nome \"A\"", () => b.rename("A"));
			Refused("Il nome del condominio non può contenere il carattere \"/\"", () => new Condominio("A/1", true));
			Refused("Il nome del condominio non può contenere il carattere \"/\"", () => b.rename("B/1"));
			Refused("Inserire un nome per l'edificio", () => new Edificio(c, ""));
			Refused("Esiste già un edificio con lo stesso nome", () => new Edificio(c, "E"));
			Refused("Esiste già un edificio di nome \"E\" in questo condominio", () => e2.rename(c, "E"));
			Refused("Inserire un nome per l'appartamento", () => new Appartamento(c, e, ""));
			Refused("Esiste già un appartamento con lo stesso nome", () => new Appartamento(c, e, "1"));
			Refused("Esiste già un appartamento di nome \"1\" in questo edificio", () => a2.rename(c, e, "1"));
			Refused("Inserire un nome per il radiatore", () => new Radiatore(c, a, ""));
			Refused("Esiste già un radiatore con lo stesso nome", () => new Radiatore(c, a, "R"));
			Refused("Esiste già un radiatore di nome \"R\" in questo appartamento", () => r2.rename(c, a, "R"));
			// Only A and B were written, so the refused Condominio constructors saved no file.
			Assert.Equal(new[] { "A.json", "B.json" }, Phone.Storage.GetFileNames("*.json").Order());
			// Names stay B, E2, 2 and R2, and each level still holds two children.
			Assert.Equal("B E2 2 R2 2 2 2", $"{b.nome} {e2.nome} {a2.nome} {r2.nome} {c.edifici.Count} {e.appartamenti.Count} {a.radiatori.Count}");
		}

		[Theory]
		[InlineData("X", "X 2")]
		[InlineData("X 2", "X 3")]
		[InlineData("X|X 2", "X 3")]
		[InlineData("Scala 9|Scala 10", "Scala 11")]
		[InlineData("Via Roma 80121", "Via Roma 80122")]
		public void ADuplicateTakesTheNextFreeNumber(string nomi, string atteso)
		{
			Phone.Reset();
			var c = new Condominio("A", true);
			foreach (string n in nomi.Split('|'))
				new Edificio(c, n);
			// Duplicating the first edificio: X gives X 2, X 2 gives X 3, X with X 2 already taken
			// gives X 3, and Scala 9 skips the taken Scala 10 to give Scala 11.
			c.edifici[0].duplica(c);
			Assert.Equal(atteso, c.edifici.Last().nome);
		}

		[Fact]
		public void AReloadedCondominioKeepsItsJsonIgnoredSettingsButNotItsOwnState()
		{
			Phone.Reset();
			var a = Casa(out Condominio c);
			a.telefono = "333";
			c.rilievo = Condominio.tipoRilievo.diVerifica;
			c.duplicaFotoRadiatore = true;
			c.salvaFotoInGalleria = true;
			c.modalitaEsportazione = Condominio.tipoEsportazione.ec710v2;
			// radiatoreDefault is built with no appartamento.
			c.radiatoreDefault = new Radiatore(c, null, "Default") { numElementi = 7, ripartitoreNo = true };
			c.sync();
			string json = Read("A.json");
			// Internal state fields must not appear anywhere in the saved JSON.
			foreach (string own in new[] { "renameOnFileSystem", "syncOnChangeNome", "loading", "fileName" })
				Assert.DoesNotContain(own, json);
			// The reload rebuilds the list from storage, so every value checked below came from
			// the file.
			Condominio.loadCondomini();
			var l = Condominio.condomini().Single();
			Assert.Equal("diVerifica True True ec710v2 7 True 333", $"{l.rilievo} {l.duplicaFotoRadiatore} {l.salvaFotoInGalleria} {l.modalitaEsportazione} "
				+ $"{l.radiatoreDefault.numElementi} {l.radiatoreDefault.ripartitoreNo} {l.edifici.Single().appartamenti.Single().telefono}");
		}

		[Fact]
		public void ASyncOrARenameMovesTheCondominioToTheTopAndTheFileFollowsTheName()
		{
			Phone.Reset();
			Func<string> lista = () => string.Join("|", Condominio.condomini().Select(x => x.nome));
			foreach (string n in new[] { "A", "B", "C" })
				new Condominio(n, true);
			// Newest first: C was created last.
			Assert.Equal("C|B|A", lista());
			// Index 2 is A, and syncing it moves it to the top.
			Condominio.condomini()[2].sync();
			Assert.Equal("A|C|B", lista());
			// Index 2 is now B; renaming it to D moves it to the top and replaces B.json with
			// D.json.
			Condominio.condomini()[2].rename("D");
			Assert.Equal("D|A|C", lista());
			Assert.Equal(new[] { "A.json", "C.json", "D.json" }, Phone.Storage.GetFileNames("*.json").Order());
			// The order survives a reload from storage.
			Condominio.loadCondomini();
			Assert.Equal("D|A|C", lista());
		}

		[Fact]
		public void DuplicatingACondominioWritesTheCopyAndLeavesTheOriginalAlone()
		{
			Phone.Reset();
			var a = Casa(out Condominio x, "X");
			new Radiatore(x, a, "R").foto.Add("p.jpg");
			Phone.Storage.CreateFile("p.jpg").Dispose();
			x.sync();
			string before = Read("X.json");
			// The original file must be byte-for-byte the same after duplica.
			x.duplica();
			Assert.Equal(before, Read("X.json"));
			// false opens the saved copy instead of creating a new condominio.
			var copia = new Condominio("X 2", false);
			string foto = copia.edifici[0].appartamenti[0].radiatori[0].foto.Single();
			Assert.NotEqual("p.jpg", foto);
			Assert.True(Phone.Storage.FileExists(foto) && Phone.Storage.FileExists("p.jpg"));
		}

		[Theory]
		[InlineData("condominio")]
		[InlineData("edificio")]
		[InlineData("appartamento")]
		[InlineData("radiatore")]
		public void DeletingAPartWithRadiatoriRemovesTheirPhotos(string parte)
		{
			Phone.Reset();
			var a = Casa(out Condominio c);
			var e = c.edifici[0];
			new Radiatore(c, a, "Senza foto");
			var r = new Radiatore(c, a, "Con foto");
			r.foto.Add("p.jpg");
			Phone.Storage.CreateFile("p.jpg").Dispose();
			c.sync();
			// a copy of the edificio or appartamento shows the same photo: deleting the copy keeps it
			if (parte == "edificio") { e.duplica(c); c.edifici[1].elimina(c); }
			if (parte == "appartamento") { a.duplica(c, e); e.appartamenti[1].elimina(c, e); }
			// Before the real deletion, the shared photo is still in storage.
			Assert.True(Phone.Storage.FileExists("p.jpg"));
			if (parte == "condominio") c.elimina();
			if (parte == "edificio") e.elimina(c);
			if (parte == "appartamento") a.elimina(c, e);
			if (parte == "radiatore") r.elimina(c, a);
			// Whichever part is deleted, the photo of its Con foto radiatore goes with it.
			Assert.False(Phone.Storage.FileExists("p.jpg"));
			// Only deleting the condominio removes A.json.
			Assert.Equal(parte == "condominio", !Phone.Storage.FileExists("A.json"));
			if (parte != "condominio")
				Assert.DoesNotContain(parte == "radiatore" ? "Con foto" : "Senza foto", Read("A.json"));
		}

		/// <summary>
		/// A MarcaSerieModelloResult that ignores the pick and only supplies the condominio that
		/// the view model needs.
		/// </summary>
		class Scelta : MarcaSerieModelloResult
		{
			public Condominio condominio { get; set; }
			public void setMarcaSerieModelloResult(M m, CodiceDescrizione result) { }
		}

		[Theory]
		[InlineData(M.MarcaRadiatore, -1, "", "Fondital|IRSAP")]
		[InlineData(M.SerieRadiatore, 2, "", "Calidor Super B4|Exclusivo B3")]
		[InlineData(M.ModelloRadiatore, 702, "", "Exclusivo B3 600 (alt. 681 mm, inter. 600 mm, largh. 80 mm, prof. 80 mm)")]
		[InlineData(M.MarcaValvolaMandata, -1, "", "Caleffi|Giacomini")]
		[InlineData(M.ModelloValvolaMandata, 1, "", "Valvole termostatizzabili serie 338")]
		[InlineData(M.ModelloValvolaDetentore, 1, "1/2\"|1|0", "Valvole termostatizzabili serie 338|Detentori serie 342")]
		[InlineData(M.ModelloValvolaDetentore, 3, "1/2\"|0|1", "Detentori IRSAP")]
		[InlineData(M.DescrizioneValvolaMandata, 1501, "3/8\"|2|1", "Valvola a doppia squadra destra - 338602 - 3/8\"")]
		[InlineData(M.DescrizioneValvolaMandata, 1501, "3/8\"|1|0", "Valvola a squadra - 338402 - 3/8\"")]
		public void TheEcLibraryListsFollowTheChoiceAndTheFilters(M modo, int codice, string filtro, string attesi)
		{
			Phone.Reset();
			// With no filtro, the three filter arguments are _UNSET_ and int.MinValue twice;
			// otherwise the |-separated parts are passed as one string and two ints.
			string[] f = filtro == "" ? new[] { "_UNSET_", int.MinValue + "", int.MinValue + "" } : filtro.Split('|');
			var lista = new MarcaSerieModelloViewModel(modo, new Scelta { condominio = new Condominio("EC", false) }, new CodiceDescrizione(codice, null, null), f[0], int.Parse(f[1]), int.Parse(f[2]));
			// Entries are compared by nomeDesc, in list order; the same codice 1501 gives a
			// different valve under each filter.
			Assert.Equal(attesi, string.Join("|", lista.marcaSerieModello.Select(m => m.nomeDesc)));
		}

		[Fact]
		public void APickedBrandIsOfferedFirstUnderRecenti()
		{
			Phone.Reset();
			var c = new Condominio("A", true);
			c.metadata.tipoPotenzaRadiatoreRecente = Radiatore.TipoPotenzaRadiatore.MetodoUNIEN4422;
			c.sync();
			// The brand picked as item 2 is then listed first under RECENTI, and the other brand
			// follows under its letter header.
			string screen = Phone.Run("item 1", "toolbar defaultToolbarItem", "tap Marche", "item 2", "tap Marche");
			Assert.Matches(@"-- RECENTI --\n1\. IRSAP\n-- F --\n2\. Fondital\n", Phone.Last(screen));
		}

		[Fact]
		public void CameraDeniedOnTheFotoTabShowsTheAppsAlertAndStoresNothing()
		{
			Phone.Reset();
			new Condominio("A", true);
			Environment.SetEnvironmentVariable("DEVICE_DENY", "android.permission.CAMERA");
			string output = Phone.Run("item 1", "toolbar defaultToolbarItem", "tab Foto", "tap Aggiungi foto", "answer Scatta una foto", "answer OK");
			Assert.Contains("dialog: Rilievo Radiatori non è autorizzata a scattare e/o ad archiviare fotografie", output);
			// No jpg in storage means that nothing was saved for the denied shot.
			Assert.Empty(Phone.Storage.GetFileNames("*.jpg"));
		}

		[Fact]
		public void APortraitPhotoIsStored800PxHigh()
		{
			Phone.Reset();
			new Condominio("A", true);
			string lens = Path.Combine(Phone.Dir, "ritratto.jpg");
			// A 600x1200 portrait has its height capped at 800, so the scale factor is 800/1200
			// and the width becomes 400.
			using (var b = new SKBitmap(600, 1200))
				File.WriteAllBytes(lens, b.Encode(SKEncodedImageFormat.Jpeg, 80).ToArray());
			Phone.Run("item 1", "toolbar defaultToolbarItem", "tab Foto", "tap Aggiungi foto", "answer Scatta una foto", "answer " + lens);
			string foto = Phone.Storage.GetFileNames("*.jpg").Single();
			using (var s = Phone.Storage.OpenFile(foto, FileMode.Open, FileAccess.Read))
			using (var b = SKBitmap.Decode(s))
				Assert.Equal("400x800", b.Width + "x" + b.Height);
		}
	}
}
