/*
 * Edits the supply valve and the supply and return pipe data of one radiator, writing each choice
 * straight into the shared radiatore object and, in most handlers, saving with condominio.sync()
 * right after. Enum fields and diameters are picked from action sheets, while brand, model and
 * description come from a modal list page that reports back through setMarcaSerieModelloResult.
 * Typing into those entries instead goes through DatiRadiatoreChanged, which marks the code as
 * free text and rebuilds the dependent fields from metadata. Two lock flags tie values together:
 * tubazioneRitornoBloccati makes the return pipe copy the supply pipe, and detentoreBloccato makes
 * the detentore copy the supply valve's attachment diameter, position and type. Handlers that set
 * entry text themselves detach DatiRadiatoreChanged first, so their own writes are not treated as
 * user typing.
 */
using System;
using Xamarin.Forms;
using RilievoRadiatori.Core.Utils;

namespace Radiatori
{
    public partial class EditRadiatoreDatiValvola : PrevNextContentPage, MarcaSerieModelloResult
    {
		/// <summary>
		/// These three hold the objects passed to the constructor, and every handler changes them
		/// in place.
		/// </summary>
		public Radiatore radiatore { get; set; }
		public Condominio condominio { get; set; }
		public Appartamento appartamento { get; set; }
		
		public EditRadiatoreDatiValvola (Condominio condominio, Appartamento appartamento, Radiatore radiatore)
        {
			this.condominio = condominio;
			this.appartamento = appartamento;
			this.radiatore = radiatore;

			Icon = "tb_icon_valvola.png";

			InitializeComponent ();
			BindingContext = this;

			// The enum-backed entries are filled here with their display titles; none of them is
			// subscribed to TextChanged, so filling them triggers no handler.
			tipologiaValvolaMandataEntry.Text = EnumUtils.titleForItem (radiatore.valvolaMandata.tipologia);
			posizioneValvolaMandataEntry.Text = EnumUtils.titleForItem (radiatore.valvolaMandata.posizione);

			materialeTubazioneMandataEntry.Text = EnumUtils.titleForItem (radiatore.materialeTubazioneMandata);
			materialeTubazioneRitornoEntry.Text = EnumUtils.titleForItem (radiatore.materialeTubazioneRitorno);

			// These calls run before any TextChanged handler is attached, so any text they set
			// does not reach DatiRadiatoreChanged.
			CheckEmptyValue (lunghezzaTubazioneMandataEntry);
			CheckEmptyValue (diametroAttaccoValvolaMandataEntry);
			CheckEmptyValue (lunghezzaTubazioneRitornoEntry);

			lunghezzaTubazioneMandataEntry.Completed += CheckSetEmptyValue; 
			diametroAttaccoValvolaMandataEntry.Completed += CheckSetEmptyValue; 
			lunghezzaTubazioneRitornoEntry.Completed += CheckSetEmptyValue; 

			// registra i changed handler
			lunghezzaTubazioneMandataEntry.TextChanged += DatiRadiatoreChanged;
			marcaValvolaMandataEntry.TextChanged += DatiRadiatoreChanged;
			modelloValvolaMandataEntry.TextChanged += DatiRadiatoreChanged;
			descrizioneValvolaMandataEntry.TextChanged += DatiRadiatoreChanged;
			diametroAttaccoValvolaMandataEntry.TextChanged += DatiRadiatoreChanged;
			lunghezzaTubazioneRitornoEntry.TextChanged += DatiRadiatoreChanged;

			// This runs after the handlers are attached, so with the lock on, copying the supply
			// length into the return length entry fires DatiRadiatoreChanged when the text
			// differs, which stores the recent return length and syncs.
			setTubazioneRitorno ();
		}

		/// <summary>
		/// A null result means the sheet was dismissed, and nothing changes. Any other title goes
		/// to itemForTitle; a FormatException from that conversion is logged and leaves the
		/// radiator unchanged.
		/// </summary>
		private async void MaterialeTubazioneMandataClicked (object sender, EventArgs args)
		{
			var newValue = await DisplayActionSheet ("Seleziona il materiale:", "Annulla", null, EnumUtils.allTitlesForItem<Radiatore.MaterialiTubazione>());

			if (newValue == null)
				return;
			
			try {
				Radiatore.MaterialiTubazione value = EnumUtils.itemForTitle<Radiatore.MaterialiTubazione> (newValue);

				// Choosing the current material again does nothing and skips sync. A new material
				// resets the diameter to the first entry of that material's list, so a diameter
				// from the old material's list is not kept.
				if (radiatore.materialeTubazioneMandata != value) {
					radiatore.materialeTubazioneMandata = value;
					materialeTubazioneMandataEntry.Text = newValue;

					var diametri = Radiatore.diametriTubazione (radiatore.materialeTubazioneMandata);
					var defaultValue = diametri [0];
					radiatore.diametroTubazioneMandata = defaultValue;
					diametroTubazioneMandataEntry.Text = defaultValue;
	
					// With the return pipe locked, it gets the same material and the same default
					// diameter, so the two pipes stay equal.
					if (radiatore.tubazioneRitornoBloccati) {
						radiatore.materialeTubazioneRitorno = value;
						materialeTubazioneRitornoEntry.Text = newValue;
						radiatore.diametroTubazioneRitorno = defaultValue;
						diametroTubazioneRitornoEntry.Text = defaultValue;
					}

					condominio.sync();
				}
			} catch (FormatException ex) {
				LogManager.AddRow ("MaterialeTubazioneMandataClicked error: " + ex.Message);
			}
        }

		private async void DiametroTubazioneMandataClicked (object sender, EventArgs args)
        {
			string newValue = null;
			// Only building the sheet, including the diameter list for the current material, is
			// inside the try. A FormatException there is logged and handled like a dismissal.
			try {
				newValue = await DisplayActionSheet ("Seleziona il diametro:", "Annulla", null, Radiatore.diametriTubazione(radiatore.materialeTubazioneMandata));
			} catch (FormatException ex) {
				LogManager.AddRow ("DiametroTubazioneMandataClicked error: " + ex.Message);
				newValue = null;
			}
			
			if (newValue == null)
				return;
			
			// The sheet returns the cancel button's text when that button is pressed, so "Annulla"
			// must be filtered out here; otherwise it would be stored as a diameter.
			if (!newValue.Equals ("Annulla")) {
				radiatore.diametroTubazioneMandata = newValue;
				diametroTubazioneMandataEntry.Text = newValue;
				if (radiatore.tubazioneRitornoBloccati) {
					radiatore.diametroTubazioneRitorno = newValue;
					diametroTubazioneRitornoEntry.Text = newValue;
				}

				// This copies the valve's attachment diameter, position and type to the detentore
				// even though this handler only changes the pipe diameter.
				if (radiatore.detentoreBloccato) {
					radiatore.detentore.diametroAttacco = radiatore.valvolaMandata.diametroAttacco;
					radiatore.detentore.posizione = radiatore.valvolaMandata.posizione;
					// Casting one enum to another converts the underlying number, so each valve
					// type maps to the detentore type with the same value.
					radiatore.detentore.tipologia = (ValvolaDetentore.Tipologie)radiatore.valvolaMandata.tipologia;
				}

				condominio.sync ();
			}
		}

		private async void MaterialeTubazioneRitornoClicked (object sender, EventArgs args)
		{
			// While the return pipe is locked, the sheet does not open; its material and diameter
			// only follow the supply pipe.
			if (!radiatore.tubazioneRitornoBloccati) {
				var newValue = await DisplayActionSheet ("Seleziona il materiale:", "Annulla", null, EnumUtils.allTitlesForItem<Radiatore.MaterialiTubazione>());

				if (newValue == null)
					return;
				
				try {
					Radiatore.MaterialiTubazione value = EnumUtils.itemForTitle<Radiatore.MaterialiTubazione> (newValue);

					// Same as the supply handler: only a real change resets the return diameter to
					// the first entry for the new material and syncs.
					if (radiatore.materialeTubazioneRitorno != value) {
						radiatore.materialeTubazioneRitorno = value;
						materialeTubazioneRitornoEntry.Text = newValue;

						var diametri = Radiatore.diametriTubazione (radiatore.materialeTubazioneRitorno);
						var defaultValue = diametri [0];
						radiatore.diametroTubazioneRitorno = defaultValue;
						diametroTubazioneRitornoEntry.Text = defaultValue;

						condominio.sync();
				} 
				} catch (FormatException ex) {
					LogManager.AddRow ("MaterialeTubazioneRitornoClicked error: " + ex.Message);
				}
			}
        }

		private async void DiametroTubazioneRitornoClicked (object sender, EventArgs args)
        {
			// Does nothing while the return pipe is locked; only the supply diameter handler can
			// then set the return diameter.
			if (!radiatore.tubazioneRitornoBloccati) {
				string newValue = null;
				try {
					newValue = await DisplayActionSheet ("Seleziona il diametro:", "Annulla", null, Radiatore.diametriTubazione(radiatore.materialeTubazioneRitorno));
				} catch (FormatException ex) {
					LogManager.AddRow ("DiametroTubazioneRitornoClicked error: " + ex.Message);
					newValue = null;
				}
			
				if (newValue == null)
					return;
					
				if (!newValue.Equals ("Annulla")) {
					radiatore.diametroTubazioneRitorno = newValue;
					diametroTubazioneRitornoEntry.Text = newValue;
					condominio.sync ();
				}
			}
		}

		private async void TipologiaValvolaMandataClicked (object sender, EventArgs args)
        {
			var newValue = await DisplayActionSheet ("Seleziona la tipologia:", "Annulla", null, EnumUtils.allTitlesForItem<Valvola.Tipologie>());
			
			if (newValue == null)
				return;
			
			try {
				// Unlike the material handlers, the type is written and synced even when it
				// matches the current one.
				Valvola.Tipologie value = EnumUtils.itemForTitle<Valvola.Tipologie> (newValue);
				radiatore.valvolaMandata.tipologia = value;
				tipologiaValvolaMandataEntry.Text = newValue;

				if (radiatore.detentoreBloccato) {
					radiatore.detentore.diametroAttacco = radiatore.valvolaMandata.diametroAttacco;
					radiatore.detentore.posizione = radiatore.valvolaMandata.posizione;
					radiatore.detentore.tipologia = (ValvolaDetentore.Tipologie)radiatore.valvolaMandata.tipologia;
				}

				condominio.sync();
			} catch (FormatException ex) {
				LogManager.AddRow ("TipologiaValvolaMandataClicked error: " + ex.Message);
			}
		}

        private async void PosizioneValvolaMandataClicked(object sender, EventArgs args)
        {
			var newValue = await DisplayActionSheet("Seleziona la posizione:", "Annulla", null, EnumUtils.allTitlesForItem<Valvola.Posizioni>());
			
			if (newValue == null)
				return;
			
			try {
				Valvola.Posizioni value = EnumUtils.itemForTitle<Valvola.Posizioni> (newValue);
				radiatore.valvolaMandata.posizione = value;
				posizioneValvolaMandataEntry.Text = newValue;

				if (radiatore.detentoreBloccato) {
					radiatore.detentore.diametroAttacco = radiatore.valvolaMandata.diametroAttacco;
					radiatore.detentore.posizione = radiatore.valvolaMandata.posizione;
					radiatore.detentore.tipologia = (ValvolaDetentore.Tipologie)radiatore.valvolaMandata.tipologia;
				}

				condominio.sync();
			} catch (FormatException ex) {
				LogManager.AddRow ("PosizioneValvolaMandataClicked error: " + ex.Message);
			}
        }

		private async void DiametroAttaccoValvolaMandataClicked (object sender, EventArgs args)
        {
			// Starts from the general diameter list. When the valve brand has a valid code, the
			// list for that brand code replaces it.
			string[] values = Radiatore.diametriTubazione ();
			if (radiatore.valvolaMandata.marca.codice != CodiceDescrizione.INVALID_CODE)
				values = ECDati1501_Diametri.dati1501_diametri (radiatore.valvolaMandata.marca.codice, true).ToArray();
			var newValue = await DisplayActionSheet ("Seleziona il diametro:", "Annulla", null, values);

			if (newValue == null)
				return;
			
			if (!newValue.Equals ("Annulla")) {
				radiatore.valvolaMandata.diametroAttacco = newValue;
				diametroAttaccoValvolaMandataEntry.Text = newValue;

				if (radiatore.detentoreBloccato) {
					radiatore.detentore.diametroAttacco = radiatore.valvolaMandata.diametroAttacco;
					radiatore.detentore.posizione = radiatore.valvolaMandata.posizione;
					radiatore.detentore.tipologia = (ValvolaDetentore.Tipologie)radiatore.valvolaMandata.tipologia;
				}

				condominio.sync ();
			}
		}

		private void MarcaValvolaButtonClicked (object sender, EventArgs args)
		{
			// Passes this page as the MarcaSerieModelloResult receiver. No parent is passed,
			// because a brand has none.
			var page = new ListaMarcaSerieModello (MarcaSerieModelloViewModel.ModalitaOperative.MarcaValvolaMandata, this, null);
			var navigationPage = new NavigationPage (page);

			// The modal push is not awaited, so the handler returns right away; the chosen value
			// arrives later through setMarcaSerieModelloResult.
			Navigation.PushModalAsync (navigationPage);
		}

		private void ModelloValvolaButtonClicked (object sender, EventArgs args)
		{
			// Blocks the model list only when both hold: the brand has no valid code, and a model
			// CodiceDescrizione built from metadata for that brand has a null descrizione. A brand
			// with a valid code always opens the list.
			if (radiatore.valvolaMandata.marca.codice == CodiceDescrizione.INVALID_CODE && new CodiceDescrizione (condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaMandata, radiatore.valvolaMandata.marca).descrizione == null) {
				DisplayAlert ("", "Non sono disponibili modelli per la marca selezionata", "OK");
				return;
			}
			// A missing attachment diameter is sent as EnumUtils.UNSET instead of null; the valve
			// type and position are sent as their integer enum values.
			string diametroAttacco = EnumUtils.UNSET;
			if (radiatore.valvolaMandata.diametroAttacco != null)
				diametroAttacco = radiatore.valvolaMandata.diametroAttacco;
			
			var page = new ListaMarcaSerieModello (MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaMandata, this, radiatore.valvolaMandata.marca, diametroAttacco, (int)radiatore.valvolaMandata.tipologia, (int)radiatore.valvolaMandata.posizione);
			var navigationPage = new NavigationPage (page);

			Navigation.PushModalAsync (navigationPage);
		}

		private void DescrizioneValvolaButtonClicked (object sender, EventArgs args)
		{
			// Same guard as the model button, one level down: a free-text model whose metadata
			// lookup gives no descrizione shows the alert instead of the list.
			if (radiatore.valvolaMandata.modello.codice == CodiceDescrizione.INVALID_CODE && new CodiceDescrizione (condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaMandata, radiatore.valvolaMandata.modello).descrizione == null) {
				DisplayAlert ("", "Non sono disponibili descrizioni per il modello selezionato", "OK");
				return;
			}

			string diametroAttacco = EnumUtils.UNSET;
			if (radiatore.valvolaMandata.diametroAttacco != null)
				diametroAttacco = radiatore.valvolaMandata.diametroAttacco;
			var page = new ListaMarcaSerieModello (MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaMandata, this, radiatore.valvolaMandata.modello, diametroAttacco, (int)radiatore.valvolaMandata.tipologia, (int)radiatore.valvolaMandata.posizione);
			var navigationPage = new NavigationPage (page);

			Navigation.PushModalAsync (navigationPage);
		}
		
		/// <summary>
		/// Detaching DatiRadiatoreChanged first matters: otherwise each Text assignment below would
		/// run it, set the chosen codes to INVALID_CODE and rebuild the fields from metadata,
		/// undoing the selection.
		/// </summary>
		public void setMarcaSerieModelloResult (MarcaSerieModelloViewModel.ModalitaOperative modalitaOperativa, CodiceDescrizione result)
		{
			marcaValvolaMandataEntry.TextChanged -= DatiRadiatoreChanged;
			modelloValvolaMandataEntry.TextChanged -= DatiRadiatoreChanged;
			descrizioneValvolaMandataEntry.TextChanged -= DatiRadiatoreChanged;
			diametroAttaccoValvolaMandataEntry.TextChanged -= DatiRadiatoreChanged;

			switch (modalitaOperativa) {
			// A new brand replaces the model and the description with values rebuilt from metadata
			// for that brand, so no model from the previous brand stays.
			case MarcaSerieModelloViewModel.ModalitaOperative.MarcaValvolaMandata:
				radiatore.valvolaMandata.marca = result;
				marcaValvolaMandataEntry.Text = result.descrizione;
				radiatore.valvolaMandata.modello = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaMandata, radiatore.valvolaMandata.marca);
				modelloValvolaMandataEntry.Text = radiatore.valvolaMandata.modello != null ? radiatore.valvolaMandata.modello.descrizione : "";
				radiatore.valvolaMandata.descrizione = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaMandata, radiatore.valvolaMandata.modello);
				descrizioneValvolaMandataEntry.Text = radiatore.valvolaMandata.descrizione != null ? radiatore.valvolaMandata.descrizione.descrizione : "";
				 break;
			case MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaMandata:
				radiatore.valvolaMandata.modello = result;
				modelloValvolaMandataEntry.Text = result.descrizione;
				radiatore.valvolaMandata.descrizione = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaMandata, radiatore.valvolaMandata.modello);
				descrizioneValvolaMandataEntry.Text = radiatore.valvolaMandata.descrizione != null ? radiatore.valvolaMandata.descrizione.descrizione : "";
				break;
			// Choosing a description also sets the attachment diameter from result.extraData,
			// shown as empty when that is null, and copies it to the detentore when locked.
			case MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaMandata:
				radiatore.valvolaMandata.descrizione = result;
				descrizioneValvolaMandataEntry.Text = result.descrizione;
				radiatore.valvolaMandata.diametroAttacco = result.extraData;
				diametroAttaccoValvolaMandataEntry.Text = radiatore.valvolaMandata.diametroAttacco != null ? radiatore.valvolaMandata.diametroAttacco : "";
				if (radiatore.detentoreBloccato)
					radiatore.detentore.diametroAttacco = radiatore.valvolaMandata.diametroAttacco;
				break;
			}
			
			// Sync runs while the handlers are still detached, and they are reattached only after
			// all the text writes above.
			condominio.sync();

			marcaValvolaMandataEntry.TextChanged += DatiRadiatoreChanged;
			modelloValvolaMandataEntry.TextChanged += DatiRadiatoreChanged;
			descrizioneValvolaMandataEntry.TextChanged += DatiRadiatoreChanged;
			diametroAttaccoValvolaMandataEntry.TextChanged += DatiRadiatoreChanged;
		}

		/// <summary>
		/// Handles typing in the subscribed entries. It reads the values from radiatore, not from
		/// the event arguments. The three cascade entries are detached so the text this method sets
		/// does not call it again.
		/// </summary>
		private void DatiRadiatoreChanged (object sender, TextChangedEventArgs e)
		{
			marcaValvolaMandataEntry.TextChanged -= DatiRadiatoreChanged;
			modelloValvolaMandataEntry.TextChanged -= DatiRadiatoreChanged;
			descrizioneValvolaMandataEntry.TextChanged -= DatiRadiatoreChanged;

			// Typed brand text is free text: its code becomes INVALID_CODE, it is stored as a
			// recent element under the key for brand mode with no parent, and the model and
			// description are rebuilt from metadata for it.
			if (sender.Equals (marcaValvolaMandataEntry)) {
				radiatore.valvolaMandata.marca.codice = CodiceDescrizione.INVALID_CODE;
				condominio.metadata.addElementoRecente (Metadata.calcolaChiave(MarcaSerieModelloViewModel.ModalitaOperative.MarcaValvolaMandata, null), radiatore.valvolaMandata.marca);
				
				radiatore.valvolaMandata.modello = new CodiceDescrizione (condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaMandata, radiatore.valvolaMandata.marca);
				modelloValvolaMandataEntry.Text = radiatore.valvolaMandata.modello != null ? radiatore.valvolaMandata.modello.descrizione : "";
				radiatore.valvolaMandata.descrizione = new CodiceDescrizione (condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaMandata, radiatore.valvolaMandata.modello);
				descrizioneValvolaMandataEntry.Text = radiatore.valvolaMandata.descrizione != null ? radiatore.valvolaMandata.descrizione.descrizione : "";
			} else if (sender.Equals (modelloValvolaMandataEntry)) {
				radiatore.valvolaMandata.modello.codice = CodiceDescrizione.INVALID_CODE;
				condominio.metadata.addElementoRecente (Metadata.calcolaChiave(MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaMandata, radiatore.valvolaMandata.marca), radiatore.valvolaMandata.modello);
				
				radiatore.valvolaMandata.descrizione = new CodiceDescrizione (condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaMandata, radiatore.valvolaMandata.modello);
				descrizioneValvolaMandataEntry.Text = radiatore.valvolaMandata.descrizione != null ? radiatore.valvolaMandata.descrizione.descrizione : "";
			} else if (sender.Equals (descrizioneValvolaMandataEntry)) {
				radiatore.valvolaMandata.descrizione.codice = CodiceDescrizione.INVALID_CODE;
				condominio.metadata.addElementoRecente (Metadata.calcolaChiave(MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaMandata, radiatore.valvolaMandata.modello), radiatore.valvolaMandata.descrizione);
			} else if (sender.Equals (lunghezzaTubazioneMandataEntry)) {
				condominio.metadata.lunghezzaTubazioneMandataRecente = radiatore.lunghezzaTubazioneMandata;
			} else if (sender.Equals (lunghezzaTubazioneRitornoEntry)) {
				condominio.metadata.lunghezzaTubazioneRitornoRecente = radiatore.lunghezzaTubazioneRitorno;
			} else if (sender.Equals (diametroAttaccoValvolaMandataEntry) && radiatore.detentoreBloccato) {
				radiatore.detentore.diametroAttacco = radiatore.valvolaMandata.diametroAttacco;
			}
			
            // Runs for every text change on any subscribed entry, so each keystroke triggers a
            // sync.
            condominio.sync();

			marcaValvolaMandataEntry.TextChanged += DatiRadiatoreChanged;
			modelloValvolaMandataEntry.TextChanged += DatiRadiatoreChanged;
			descrizioneValvolaMandataEntry.TextChanged += DatiRadiatoreChanged;
		}

		/// <summary>
		/// With the lock on, this copies material, diameter and length from supply to return, in
		/// both radiatore and the entries. Only the return length entry is disabled; the return
		/// material and diameter handlers check the lock themselves.
		/// </summary>
		private void setTubazioneRitorno ()
		{
			if (radiatore.tubazioneRitornoBloccati) {
				tubazioneRitornoLockUnlock.Image = "icon_closepadlock.png";
				radiatore.materialeTubazioneRitorno = radiatore.materialeTubazioneMandata;
				radiatore.diametroTubazioneRitorno = radiatore.diametroTubazioneMandata;
				radiatore.lunghezzaTubazioneRitorno = radiatore.lunghezzaTubazioneMandata;
				materialeTubazioneRitornoEntry.Text = materialeTubazioneMandataEntry.Text;
				diametroTubazioneRitornoEntry.Text = diametroTubazioneMandataEntry.Text;
				lunghezzaTubazioneRitornoEntry.Text = lunghezzaTubazioneMandataEntry.Text;
			} else {
				tubazioneRitornoLockUnlock.Image = "icon_openpadlock.png";
			}
			lunghezzaTubazioneRitornoEntry.IsEnabled = !radiatore.tubazioneRitornoBloccati;
		}

		private void tubazioneRitornoLockUnlock_Clicked (object sender, EventArgs args)
		{
			// Toggles the lock and applies it at once, so locking immediately overwrites the
			// return values with the supply values.
			radiatore.tubazioneRitornoBloccati = !radiatore.tubazioneRitornoBloccati;
			setTubazioneRitorno();

			condominio.sync ();
		}

		/// <summary>
		/// Keeps the return length equal to the supply length while locked. It does not sync
		/// itself; the Text assignment fires DatiRadiatoreChanged on the return entry when the text
		/// changes, and that handler syncs.
		/// </summary>
		private void lunghezzaTubazioneMandataEntry_TextChanged (object sender, TextChangedEventArgs e)
		{
			if (radiatore.tubazioneRitornoBloccati) {
				radiatore.lunghezzaTubazioneRitorno = radiatore.lunghezzaTubazioneMandata;
				lunghezzaTubazioneRitornoEntry.Text = lunghezzaTubazioneMandataEntry.Text;
			}
		}

	}
}
