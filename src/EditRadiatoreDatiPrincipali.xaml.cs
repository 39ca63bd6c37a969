/*
 * Drives a Xamarin.Forms page that edits a radiator's main data: dimensions, power-calculation
 * method, brand/series/model or UNI 10200 type, name and three yes/no flags. The constructor binds
 * the page to itself, drops whichever input grid does not apply to the current method, and wires
 * the entry handlers. Picks made on modal list pages come back through setMarcaSerieModelloResult
 * and setTipoRadiatoreResult, which this page implements as the result interfaces. Every change is
 * written into radiatore or condominio.metadata and then persisted with condominio.sync(). Brand,
 * series and model form a cascade, so changing one level rebuilds the levels below it.
 */
using System;
using RilievoRadiatori.Core.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Radiatori
{
    [XamlCompilation(XamlCompilationOptions.Skip)]
    public partial class EditRadiatoreDatiPrincipali : PrevNextContentPage, MarcaSerieModelloResult, ListaTipiRadiatoreResult
    {
        /// <summary>
        /// The radiator being edited; every handler changes this object in place rather than a copy
        /// held by the page.
        /// </summary>
        public Radiatore radiatore { get; set; }
        /// <summary>
        /// Supplies the metadata used to build brand/series/model values and remember recent
        /// choices, and its sync() persists every change made on this page.
        /// </summary>
        public Condominio condominio { get; set; }
        public Appartamento appartamento{ get; set; }

        /// <summary>
        /// Seeded from radiatore.nome; NomeRadiatoreChanged passes this field to rename, not the
        /// text carried by the event.
        /// </summary>
        public string nome { get; set; }

        public EditRadiatoreDatiPrincipali (Condominio condominio, Appartamento appartamento, Radiatore radiatore)
        {
            this.condominio = condominio;
            this.appartamento = appartamento;
            this.radiatore = radiatore;
            this.nome = radiatore.nome;
            this.Icon = "tb_icon_potenza.png";

			// Must run before any named element (containerEntry, the entries, the grids) is
			// touched below.
			InitializeComponent();
			// With the page as its own binding context, XAML bindings resolve against radiatore,
			// nome and the other properties above.
			BindingContext = this;

            // Only one of the two grids stays visible; for any other method value, neither grid is
            // removed.
            switch (radiatore.tipoPotenzaRadiatore)
            {
                case Radiatore.TipoPotenzaRadiatore.MetodoDimensionale:
                    // Non visualizzare i campi Marca, Serie, Modello
                    containerEntry.Children.Remove(marcaModelloGridEntry);
                    break;
                case Radiatore.TipoPotenzaRadiatore.MetodoUNIEN4422:
                    // Non visualizzare i campi nella UNI10200GridEntry
                    containerEntry.Children.Remove(UNI10200GridEntry);
                    break;
            }

            tipoPotenzaEntry.Text = EnumUtils.titleForItem<Radiatore.TipoPotenzaRadiatore>(radiatore.tipoPotenzaRadiatore);

            // Runs on the five numeric entries before any TextChanged handler is attached, so
            // changes made here cannot trigger DatiRadiatoreChanged.
            CheckEmptyValue (larghezzaEntry);
            CheckEmptyValue (altezzaEntry);
            CheckEmptyValue (profonditaEntry);
            CheckEmptyValue (numElementiEntry);
            CheckEmptyValue (numColonneelementoEntry);

            larghezzaEntry.Completed += CheckSetEmptyValue;
            altezzaEntry.Completed += CheckSetEmptyValue;
            profonditaEntry.Completed += CheckSetEmptyValue;
            numElementiEntry.Completed += CheckSetEmptyValue;
            numColonneelementoEntry.Completed += CheckSetEmptyValue;

            // Attached after nome and the entries are set up, so the initial values do not cause a
            // rename.
            nomeEntry.TextChanged += NomeRadiatoreChanged;

			// Dimension and material entries share this handler; they match none of its branches
			// and only cause a sync.
			larghezzaEntry.TextChanged += DatiRadiatoreChanged;
			altezzaEntry.TextChanged += DatiRadiatoreChanged;
			profonditaEntry.TextChanged += DatiRadiatoreChanged;
			materialeEntry.TextChanged += DatiRadiatoreChanged;
			marcaEntry.TextChanged += DatiRadiatoreChanged;
			serieEntry.TextChanged += DatiRadiatoreChanged;
			modelloEntry.TextChanged += DatiRadiatoreChanged;
			numElementiEntry.TextChanged += DatiRadiatoreChanged;
			numColonneelementoEntry.TextChanged += DatiRadiatoreChanged;

            setupCheckBox();
        }

        private async void TipoPotenzaRadiatoreButtonClicked(object sender, EventArgs args)
        {
			// The sheet lists one title per enum value; the title text is mapped back to the enum
			// below.
			var selectedCommand = await DisplayActionSheet("Seleziona il metodo:", "Annulla", null, EnumUtils.allTitlesForItem<Radiatore.TipoPotenzaRadiatore>());
			// A null result means no option was chosen, and nothing changes.
			if (selectedCommand != null)
			{

			  try
			  {
				  // itemForTitle throws FormatException for text that is not a title; that case is
				  // only logged in the catch below.
				  var nuovoTipoPotenzaRadiatore = EnumUtils.itemForTitle<Radiatore.TipoPotenzaRadiatore>(selectedCommand);
                  // Choosing the method already in use does nothing, so the existing
                  // brand/series/model or UNI type is kept.
                  if (nuovoTipoPotenzaRadiatore != radiatore.tipoPotenzaRadiatore)
				  {
                      radiatore.tipoPotenzaRadiatore = nuovoTipoPotenzaRadiatore;
				      condominio.metadata.tipoPotenzaRadiatoreRecente = nuovoTipoPotenzaRadiatore;
					  tipoPotenzaEntry.Text = selectedCommand;

					  // Catalogue data from the old method does not apply to the new one, so all
					  // of it is cleared before the new method's defaults are set.
					  radiatore.marca = new CodiceDescrizione();
					  radiatore.serie = new CodiceDescrizione();
					  radiatore.modello = new CodiceDescrizione();
                      radiatore.tipoUni10200 = null;

                      // Detached before blanking the texts, so clearing them does not mark the
                      // codes invalid or store empty values as recent elements.
                      marcaEntry.TextChanged -= DatiRadiatoreChanged;
                      serieEntry.TextChanged -= DatiRadiatoreChanged;
                      modelloEntry.TextChanged -= DatiRadiatoreChanged;

                      marcaEntry.Text = "";
                      serieEntry.Text = "";
                      modelloEntry.Text = "";

                      switch (radiatore.tipoPotenzaRadiatore)
                      {
                          case Radiatore.TipoPotenzaRadiatore.MetodoDimensionale:
                              // Non visualizzare i campi Marca, Serie, Modello
                              // Visualizzare i campi della UNI10200GridEntry
                              containerEntry.Children.Remove(marcaModelloGridEntry);
                              // Index 2 is the grid's place among containerEntry's children, right
                              // after the preceding rows; the removed grid is taken out first.
                              containerEntry.Children.Insert(2, UNI10200GridEntry);
                              // Defaults to the most recently used UNI 10200 type; when none was
                              // recorded, the first entry of TipoUni10200ViewModel.TipiUni10200 is
                              // used.
                              radiatore.tipoUni10200 = condominio.metadata.tipoUni10200Recente;
                              if (radiatore.tipoUni10200 == null)
                              {
                                  TipoUni10200ViewModel viewModel = new TipoUni10200ViewModel();
                                  radiatore.tipoUni10200 = viewModel.TipiUni10200[0];
                              }

                              break;
                          case Radiatore.TipoPotenzaRadiatore.MetodoUNIEN4422:
                              // Visualizzare i campi Marca, Serie, Modello
                              // Non visualizzare i campi della UNI10200GridEntry
                              containerEntry.Children.Remove(UNI10200GridEntry);
                              containerEntry.Children.Insert(2, marcaModelloGridEntry);
                              // Each level is built from metadata with the level above as its
                              // parent, and its description fills the matching entry, or "" when
                              // the object is null.
                              radiatore.marca = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.MarcaRadiatore, null);
                              marcaEntry.Text = radiatore.marca != null ? radiatore.marca.descrizione : "";
                              radiatore.serie = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.SerieRadiatore, radiatore.marca);
                              serieEntry.Text = radiatore.serie != null ? radiatore.serie.descrizione : "";
                              radiatore.modello = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloRadiatore, radiatore.serie);
                              modelloEntry.Text = radiatore.modello != null ? radiatore.modello.descrizione : "";
                              break;
                      }

                      // Synced before the handlers are reattached, so the programmatic text
                      // changes above never reach DatiRadiatoreChanged.
                      condominio.sync();

					  marcaEntry.TextChanged += DatiRadiatoreChanged;
					  serieEntry.TextChanged += DatiRadiatoreChanged;
					  modelloEntry.TextChanged += DatiRadiatoreChanged;
				  }
			  }
			  catch (FormatException formatException)
			  {
				  LogManager.AddRow("TipoPotenzaRadiatoreButtonClicked error: " + formatException.Message);
			  }
			}
        }

		/// <summary>
		/// The list page gets this page as its result receiver and no parent, because brand is the
		/// top of the cascade.
		/// </summary>
		void MarcaButtonClicked(object sender, EventArgs args)
		{
			//NOTE use NavigationPage to provide the navigation bar
			NavigationPage navPage = new NavigationPage(new ListaMarcaSerieModello(MarcaSerieModelloViewModel.ModalitaOperative.MarcaRadiatore, this, null));
			Navigation.PushModalAsync(navPage);
		}

		void SerieButtonClicked(object sender, EventArgs args)
		{
            // Blocks only when the brand was typed freely (its code is INVALID_CODE) and metadata
            // yields no series for it; a catalogue brand always opens the list.
            if ((this.radiatore.marca.codice == CodiceDescrizione.INVALID_CODE) && ((new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.SerieRadiatore, this.radiatore.marca)).descrizione == null))
            {
                DisplayAlert("", "Non sono disponibili serie per la marca selezionata", "OK");
                return;
            }

            //NOTE use NavigationPage to provide the navigation bar
            NavigationPage navPage = new NavigationPage(new ListaMarcaSerieModello(MarcaSerieModelloViewModel.ModalitaOperative.SerieRadiatore, this, this.radiatore.marca));
			Navigation.PushModalAsync(navPage);
		}

		void ModelloButtonClicked(object sender, EventArgs args)
		{
            // Same check one level down: a freely typed series with no model known in metadata
            // stops the list from opening.
            if ((this.radiatore.serie.codice == CodiceDescrizione.INVALID_CODE) && ((new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloRadiatore, this.radiatore.serie)).descrizione == null))
            {
                DisplayAlert("", "Non sono disponibili modelli per la marca selezionata", "OK");
                return;
            }

            //NOTE use NavigationPage to provide the navigation bar
            NavigationPage navPage = new NavigationPage(new ListaMarcaSerieModello(MarcaSerieModelloViewModel.ModalitaOperative.ModelloRadiatore, this, this.radiatore.serie));
			Navigation.PushModalAsync(navPage);
		}

        /// <summary>
        /// The chosen UNI 10200 type comes back through setTipoRadiatoreResult.
        /// </summary>
        void TipoButtonClicked(object sender, EventArgs args)
        {
            //NOTE use NavigationPage to provide the navigation bar
            NavigationPage navPage = new NavigationPage(new ListaTipiRadiatore(this));
            Navigation.PushModalAsync(navPage);
        }

        /// <summary>
        /// Handlers are detached so the entry texts set here do not mark the picked codes as
        /// INVALID_CODE.
        /// </summary>
        public void setMarcaSerieModelloResult(MarcaSerieModelloViewModel.ModalitaOperative modalitaOperativa, CodiceDescrizione result)
		{
			marcaEntry.TextChanged -= DatiRadiatoreChanged;
			serieEntry.TextChanged -= DatiRadiatoreChanged;
			modelloEntry.TextChanged -= DatiRadiatoreChanged;

			switch (modalitaOperativa)
			{
				case MarcaSerieModelloViewModel.ModalitaOperative.MarcaRadiatore:
                    // Picking a brand rebuilds series from the new brand and then model from that
                    // series, so an old series cannot stay paired with a different brand.
                    radiatore.marca = result;
					marcaEntry.Text = result.descrizione;
					radiatore.serie = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.SerieRadiatore, radiatore.marca);
					serieEntry.Text = radiatore.serie != null ? radiatore.serie.descrizione : "";
					radiatore.modello = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloRadiatore, radiatore.serie);
					modelloEntry.Text = radiatore.modello != null ? radiatore.modello.descrizione : "";
					break;
				case MarcaSerieModelloViewModel.ModalitaOperative.SerieRadiatore:
                    radiatore.serie = result;
					serieEntry.Text = result.descrizione;
					radiatore.modello = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloRadiatore, radiatore.serie);
					modelloEntry.Text = radiatore.modello != null ? radiatore.modello.descrizione : "";
					break;
				case MarcaSerieModelloViewModel.ModalitaOperative.ModelloRadiatore:
                    radiatore.modello = result;
					modelloEntry.Text = result.descrizione;
					break;
                case MarcaSerieModelloViewModel.ModalitaOperative.NomeRadiatore:
                    // nome is set before nomeEntry.Text because setting the text raises
                    // NomeRadiatoreChanged, which still handles that entry and renames using nome.
                    this.nome = result.descrizione;
                    nomeEntry.Text = result.descrizione;
                    break;
			}

			condominio.sync();

			marcaEntry.TextChanged += DatiRadiatoreChanged;
			serieEntry.TextChanged += DatiRadiatoreChanged;
			modelloEntry.TextChanged += DatiRadiatoreChanged;
		}

        /// <summary>
        /// Records the type both on the radiator and as the recent default used the next time the
        /// method is switched to MetodoDimensionale.
        /// </summary>
        public void setTipoRadiatoreResult(TipoUni10200 tipoUni10200)
        {
            radiatore.tipoUni10200 = tipoUni10200;
            condominio.metadata.tipoUni10200Recente = tipoUni10200;
            condominio.sync();
        }

        void NomeButtonClicked(object sender, EventArgs args)
        {
            //NOTE use NavigationPage to provide the navigation bar
            NavigationPage navPage = new NavigationPage(new ListaMarcaSerieModello(MarcaSerieModelloViewModel.ModalitaOperative.NomeRadiatore, this, null));
            Navigation.PushModalAsync(navPage);
        }

        private void NomeRadiatoreChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // rename gets the building and apartment too; a RadiatoriException from it is
                // shown to the user as an alert, and nothing more is done.
                this.radiatore.rename(this.condominio, this.appartamento, nome);
            }
            catch (RadiatoriException radiatoriException)
            {
                DisplayAlert("", radiatoriException.Message, "OK");
            }
        }

        /// <summary>
        /// Handles free typing: the edited level's code becomes INVALID_CODE to mark its text as
        /// non-catalogue, the object is stored as a recent element under the key for its level and
        /// parent, and the lower levels are rebuilt.
        /// </summary>
        private void DatiRadiatoreChanged(object sender, TextChangedEventArgs e)
		{
            // Rebuilding lower levels sets their entry texts, which would otherwise re-enter this
            // handler and invalidate those levels too.
            marcaEntry.TextChanged -= DatiRadiatoreChanged;
            serieEntry.TextChanged -= DatiRadiatoreChanged;
            modelloEntry.TextChanged -= DatiRadiatoreChanged;

			// sender is compared to find which level was edited; the other entries that share this
			// handler fall through to the sync alone.
			if (sender.Equals (marcaEntry)) 
			{
                radiatore.marca.codice = CodiceDescrizione.INVALID_CODE;

				// Brand has no parent, so its key uses null; the series and model keys below use
				// the brand and the series as parent.
				condominio.metadata.addElementoRecente (Metadata.calcolaChiave(MarcaSerieModelloViewModel.ModalitaOperative.MarcaRadiatore, null), this.radiatore.marca);

                radiatore.serie = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.SerieRadiatore, this.radiatore.marca);
                serieEntry.Text = radiatore.serie != null ? radiatore.serie.descrizione : "";
                radiatore.modello = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloRadiatore, this.radiatore.serie);
                modelloEntry.Text = radiatore.modello != null ? radiatore.modello.descrizione : "";

            }
			else if (sender.Equals (serieEntry)) 
			{
                radiatore.serie.codice = CodiceDescrizione.INVALID_CODE;

                condominio.metadata.addElementoRecente (Metadata.calcolaChiave(MarcaSerieModelloViewModel.ModalitaOperative.SerieRadiatore, this.radiatore.marca), this.radiatore.serie);

                radiatore.modello = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloRadiatore, radiatore.serie);
                modelloEntry.Text = radiatore.modello != null ? radiatore.modello.descrizione : "";
            }
			else if (sender.Equals (modelloEntry)) 
			{
                // Model is the bottom level, so nothing is rebuilt after it.
                radiatore.modello.codice = CodiceDescrizione.INVALID_CODE;

				condominio.metadata.addElementoRecente (Metadata.calcolaChiave(MarcaSerieModelloViewModel.ModalitaOperative.ModelloRadiatore, this.radiatore.serie), this.radiatore.modello);
			}

			condominio.sync();

            marcaEntry.TextChanged += DatiRadiatoreChanged;
            serieEntry.TextChanged += DatiRadiatoreChanged;
            modelloEntry.TextChanged += DatiRadiatoreChanged;
		}

        private void accessoriInstallatiEntry_Clicked(object sender, EventArgs args)
        {
            // Each flag button toggles its own value independently; the three flags are not kept
            // mutually exclusive here.
            this.radiatore.accessoriInstallati = !this.radiatore.accessoriInstallati;

            condominio.sync();

            // The images are refreshed only after sync, so the display always shows the value that
            // was just stored.
            setupCheckBox();
        }

        private void ripartitoreNoEntry_Clicked(object sender, EventArgs args)
        {
            this.radiatore.ripartitoreNo = !this.radiatore.ripartitoreNo;

            condominio.sync();

            setupCheckBox();
        }

        private void ripartitorePresenteEntry_Clicked(object sender, EventArgs args)
        {
            this.radiatore.ripartitorePresente = !this.radiatore.ripartitorePresente;

            condominio.sync();

            setupCheckBox();
        }

        /// <summary>
        /// Checkboxes are buttons whose image shows the flag; called from the constructor and after
        /// every toggle.
        /// </summary>
        private void setupCheckBox()
        {
            if (this.radiatore.accessoriInstallati)
                accessoriInstallatiEntry.Image = "checkboxChecked.png";
            else
                accessoriInstallatiEntry.Image = "checkboxUnchecked.png";

            if (this.radiatore.ripartitoreNo)
                ripartitoreNoEntry.Image = "checkboxChecked.png";
            else
                ripartitoreNoEntry.Image = "checkboxUnchecked.png";

            if (this.radiatore.ripartitorePresente)
                ripartitorePresenteEntry.Image = "checkboxChecked.png";
            else
                ripartitorePresenteEntry.Image = "checkboxUnchecked.png";
        }
    }
}
