/*
 * Builds the content of one selection page for a radiator or valve attribute. From the operating
 * mode, the constructor picks the title, subtitle and catalogue list to load; the Mandata modes
 * restrict brands and models to adjustable valves. It then adds the recently used entries stored
 * in the condominium metadata under a key derived from mode and code. Finally it groups everything
 * alphabetically by first letter for a grouped list. All loading happens in the constructor, and
 * the properties just hold the result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
namespace Radiatori;

public class MarcaSerieModelloViewModel
{
	#region *** enums ***

	/// <summary>
	/// The mode chooses which list the constructor loads and, together with codice, the key for
	/// recent entries.
	/// </summary>
	public enum ModalitaOperative
	{
		MarcaRadiatore = 0,
		SerieRadiatore = 1,
		ModelloRadiatore = 2,
		MarcaValvolaMandata = 3,
		ModelloValvolaMandata = 4,
		DescrizioneValvolaMandata = 5,
		MarcaValvolaDetentore = 6,
		ModelloValvolaDetentore = 7,
		DescrizioneValvolaDetentore = 8,
		NomeRadiatore = 9,
	}

	#endregion

	#region *** data members ***
	public ModalitaOperative modalitaOperativa { get; set; }
	public MarcaSerieModelloResult editRadiatore { get; set; }
	/// <summary>
	/// codice.codice is the parent code passed to the series, model and description queries; the
	/// brand and name modes ignore it.
	/// </summary>
	public CodiceDescrizione codice { get; set; }

	public string title { get; set; }
	public string subtitle { get; set; }
	/// <summary>
	/// Key for the recent entries, computed from mode and code.
	/// </summary>
	public string chiave { get; set; }

	public ObservableCollection<MarcaSerieModello> marcaSerieModello { get; set; }
	public ObservableCollection<Grouping<string, MarcaSerieModello>> marcaSerieModelloGrouped { get; set; }
	#endregion

	#region *** ctor ***

	/// <summary>
	/// Same as the full constructor with every connection filter unset.
	/// </summary>
	public MarcaSerieModelloViewModel(ModalitaOperative modalitaOperativa, MarcaSerieModelloResult editRadiatore, CodiceDescrizione codice)
		: this(modalitaOperativa, editRadiatore, codice, EnumUtils.UNSET, EnumUtils.UNSET_INT, EnumUtils.UNSET_INT)
	{
	}
	public MarcaSerieModelloViewModel(ModalitaOperative modalitaOperativa, MarcaSerieModelloResult editRadiatore, CodiceDescrizione codice, string diametroAttacco, int tipologia, int posizione)
	{
		this.modalitaOperativa = modalitaOperativa;
		this.editRadiatore = editRadiatore;
		this.codice = codice;
		this.chiave = Metadata.calcolaChiave(modalitaOperativa, codice);

		switch (modalitaOperativa)
		{
		case ModalitaOperative.MarcaRadiatore:
			title = "MARCHE";
			subtitle = "Scegli una marca:";
			marcaSerieModello = MarcaSerieModello.listaMarcheRadiatore();
			break;
		case ModalitaOperative.SerieRadiatore:
			title = "SERIE";
			subtitle = "Scegli una serie:";
			marcaSerieModello = MarcaSerieModello.listaSeriePerMarcaRadiatore(this.codice.codice);
			break;
		case ModalitaOperative.ModelloRadiatore:
			title = "MODELLI";
			subtitle = "Scegli un modello:";
			marcaSerieModello = MarcaSerieModello.listaModelliPerSerieRadiatore(this.codice.codice);
			break;
		case ModalitaOperative.MarcaValvolaMandata:
			title = "MARCHE";
			subtitle = "Scegli una marca:";
			// Mandata passes true for soloRegolabili, while the Detentore modes below use all
			// valves.
			marcaSerieModello = MarcaSerieModello.listaMarcheValvola(true);
			break;
		case ModalitaOperative.MarcaValvolaDetentore:
			title = "MARCHE";
			subtitle = "Scegli una marca:";
			marcaSerieModello = MarcaSerieModello.listaMarcheValvola();
			break;
		case ModalitaOperative.ModelloValvolaMandata:
			title = "MODELLI";
			subtitle = "Scegli un modello:";
			marcaSerieModello = MarcaSerieModello.listaModelliPerMarcaValvola(this.codice.codice, diametroAttacco, tipologia, posizione, true);
			break;
		case ModalitaOperative.ModelloValvolaDetentore:
			title = "MODELLI";
			subtitle = "Scegli un modello:";
			marcaSerieModello = MarcaSerieModello.listaModelliPerMarcaValvola(this.codice.codice, diametroAttacco, tipologia, posizione);
			break;
		case ModalitaOperative.DescrizioneValvolaMandata:
		// Both description modes load the same list; they differ only in the mode given to
		// calcolaChiave.
		case ModalitaOperative.DescrizioneValvolaDetentore:
			title = "DESCRIZIONI";
			subtitle = "Scegli una descrizione:";
			marcaSerieModello = MarcaSerieModello.listaDescrizioniPerModelloValvola(this.codice.codice, diametroAttacco, tipologia, posizione);
			break;
		case ModalitaOperative.NomeRadiatore:
			title = "DESCRIZIONI";
			subtitle = "Scegli una descrizione:";
			marcaSerieModello = MarcaSerieModello.listaNomiRadiatore();
			break;
		}

		ObservableCollection<CodiceDescrizione> cd = null;

		//ricerca e aggiunta "ultimi valori utilizzati"
		if (editRadiatore.condominio.metadata.codiciDescrizioniRecenti.TryGetValue(this.chiave, out cd))
		{
			foreach (CodiceDescrizione c in cd)
			{
				// Recent entries get a "#" prefix, which nomeDesc removes for display. Their value
				// is the stored CodiceDescrizione, not a catalogue row.
				MarcaSerieModello msm = new MarcaSerieModello("#" + c.descrizione, c);
				// Inserting each at index 0 reverses the stored order (a, b becomes b, a), but the
				// sort below reorders everything anyway.
				marcaSerieModello.Insert(0, msm);
			}
		}

		//raggruppo per lettera
		IEnumerable<Grouping<string, MarcaSerieModello>> sorted = marcaSerieModello.OrderBy(item => item.nome).GroupBy(item => item.nome[0].ToString().ToUpper()).Select(itemGroup => new Grouping<string, MarcaSerieModello>(itemGroup.Key, itemGroup));
		marcaSerieModelloGrouped = new ObservableCollection<Grouping<string, MarcaSerieModello>>(sorted);
	}//ctor

	#endregion
}
