using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Radiatori {
	/*
	 * Conserva elaborazioni su dati recentemente immessi nell'unità di calcolo,
	 * valori di default, ecc
	 */
	public class Metadata {
		/// <summary>
		/// Cap per key; the oldest entry is dropped first.
		/// </summary>
		private const int MAX_ELEMENTI_RECENTI = 3;

		// elementi recenti come codici/descrizioni per le varie serie/modelli
		public Dictionary<string,ObservableCollection<CodiceDescrizione>> codiciDescrizioniRecenti { get; set; }

		// tipo uni10200 selezionato l'ultima volta
		public TipoUni10200 tipoUni10200Recente { get; set; }

		// tipo potenza radiatore selezionato l'ultima volta
		public Radiatore.TipoPotenzaRadiatore tipoPotenzaRadiatoreRecente { get; set; }

		// altezza di posizionamento del ripartitore sul radiatore
		public int altezzaPosizionamentoRipartitoreSuRadiatoreRecente { get; set; }

		// lunghezza della tubazione di mandata
		public int lunghezzaTubazioneMandataRecente { get; set; }

		// lunghezza della tubazione di ritorno
		public int lunghezzaTubazioneRitornoRecente { get; set; }

		public Metadata() {
			codiciDescrizioniRecenti = new Dictionary<string,ObservableCollection<CodiceDescrizione>>();
		}

		// per ciascuna serie/modello/anno idenfica l'ultimo elemento recente inserito
		// esempi: manuali-descrizione  ultime-codice
		public static string calcolaChiave(MarcaSerieModelloViewModel.ModalitaOperative modalitaOperativa, CodiceDescrizione item) {
			// Examples: (SerieRadiatore, codice 12) gives "SerieRadiatore-12"; INVALID_CODE with "
			// abc " gives "SerieRadiatore-abc"; a null item or a blank description gives
			// "SerieRadiatore".
			string chiave = modalitaOperativa.ToString();

			if (item != null) {
				if (item.codice != CodiceDescrizione.INVALID_CODE) {
					chiave = chiave + "-" + item.codice;
				} else if (item.descrizione != null && item.descrizione.Trim().Length > 0) {
					chiave = chiave + "-" + item.descrizione.Trim();
				}
			}
			return chiave;
		}

		// aggiunge alla collezione di elementi recenti (ottenuti da User->DBContext)
		public void addElementoRecente(string chiave, CodiceDescrizione el) {
			// Stores a trimmed copy. Null or blank descriptions are ignored, and matching older
			// entries are removed so the new one ends up last, as the most recent.
			ObservableCollection<CodiceDescrizione> descrizioniSerie = null;

			// descrizione non valorizzata
			if (el.descrizione == null) {
				return;
			}

			CodiceDescrizione cd = new CodiceDescrizione(el.codice, el.descrizione.Trim(), el.extraData);

			// descrizione "vuota"
			if (cd.descrizione.Length == 0) {
				return;
			}

			// recupera le descrizioni associate alla serie
			if (! codiciDescrizioniRecenti.TryGetValue(chiave, out descrizioniSerie)) {
				descrizioniSerie = new ObservableCollection<CodiceDescrizione>();
				codiciDescrizioniRecenti[chiave] = descrizioniSerie;
			}
			
			// cerca se l'elemento già esiste; se lo trova cancella il vecchio
			for (int i=0;i<descrizioniSerie.Count;i++) {
				CodiceDescrizione c = descrizioniSerie[i];
				bool rimuovi = false;

				// An entry matches when it has the same valid code, the same description (the new
				// entry then inherits the older code), or when both lack a code and one
				// description is a prefix of the other, at most 2 characters longer: "Rad 10" and
				// "Rad 10 A" match.
				if (c.codice != CodiceDescrizione.INVALID_CODE && c.codice == cd.codice) {
					rimuovi = true;
				} else if (c.descrizione.Equals(cd.descrizione)) {
					// in questo caso riporta il valore del codice pregresso
					if (c.codice != CodiceDescrizione.INVALID_CODE && cd.codice == CodiceDescrizione.INVALID_CODE) {
						cd.codice = c.codice;
					}
					rimuovi = true;
				} else if (c.codice == CodiceDescrizione.INVALID_CODE && c.codice == cd.codice) {
					int lunghezza = Math.Min(c.descrizione.Length, cd.descrizione.Length);
					int differenzaLunghezza = Math.Abs(c.descrizione.Length - cd.descrizione.Length);
					string parteIniziale1 = c.descrizione.Substring(0, lunghezza);
					string parteIniziale2 = cd.descrizione.Substring(0, lunghezza);

					// se hanno al massimo differenza di 2 caratteri e la parte iniziale è uguale
					if (differenzaLunghezza <= 2 && parteIniziale1.Equals(parteIniziale2)) {
						rimuovi = true;
					}
				}

				if (rimuovi) {
					descrizioniSerie.RemoveAt(i);
					// Step back so the element shifted into slot i is checked too.
					i--;
				}
			}

			// se ha raggiunto 3 elementi tiene i 3 ultimi (rimuove l'elemento inserito meno recentemente)
			while (descrizioniSerie.Count >= MAX_ELEMENTI_RECENTI) {
				descrizioniSerie.RemoveAt(0);
			}

			// aggiunge l'elemento come ultimo della collezione
			descrizioniSerie.Add(cd);
		}
	}
}
