/*
 * Wraps catalogue entries as list items: each pairs a display name with its source record in
 * valore. Static factories query one catalogue level each and turn the rows into an
 * ObservableCollection for a selection list. The levels are radiator brands, series and models,
 * valve brands, models and descriptions, and radiator names. Brand lists drop companies whose name
 * starts with "-". nomeDesc strips a leading "#" from the shown name.
 */
namespace Radiatori {
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using RilievoRadiatori.Core.Utils;
using RilievoRadiatori.Core;
using Xamarin.Forms;
using Radiatori;

public class MarcaSerieModello : Object
{
	//------------------------------------------
	#region *** Data Members ***
	//------------------------------------------
	public string nome { get; set; }
	/// <summary>
	/// Holds the source row (ECDitta0, ECPagine700, ECDati701, ECPagina1500, ECDati1501), a name
	/// string, or whatever object the caller passes.
	/// </summary>
	public object valore { get; set; }
	/// <summary>
	/// For example, "#Rossi" becomes "Rossi"; a name without "#" is returned unchanged.
	/// </summary>
	public string nomeDesc { get { return nome.StartsWith("#") ? nome.Substring(1, nome.Length - 1) : nome; } }

	//------------------------------------------
	#endregion
	//------------------------------------------
	//------------------------------------------
	#region *** Constructors ***
	//------------------------------------------

	public MarcaSerieModello(string nome, object valore) : base()
	{
		this.nome = nome;
		this.valore = valore;
	}

	//------------------------------------------
	#endregion
	//------------------------------------------

	public static ObservableCollection<MarcaSerieModello> listaMarcheRadiatore()
	{
		// The list may be the cached instance shared by all callers; the loop only reads it.
		List<ECDitta0> ditte = ECDitta0.ditte700();
		ObservableCollection<MarcaSerieModello> items = new ObservableCollection<MarcaSerieModello>();

		foreach (ECDitta0 n in ditte)
			if (!n.Ditta.StartsWith("-"))
				items.Add(new MarcaSerieModello(n.Ditta, n));

		return items;
	}

	public static ObservableCollection<MarcaSerieModello> listaSeriePerMarcaRadiatore(int codMarca)
	{
		List<ECPagine700> pagine = ECPagine700.pagine700(codMarca);
		ObservableCollection<MarcaSerieModello> items = new ObservableCollection<MarcaSerieModello>();

		foreach (ECPagine700 p in pagine)
			items.Add(new MarcaSerieModello(p.Modello, p));

		return items;
	}

	public static ObservableCollection<MarcaSerieModello> listaModelliPerSerieRadiatore(int codSerie)
	{
		List<ECDati701> dati = ECDati701.dati701(codSerie);
		ObservableCollection<MarcaSerieModello> items = new ObservableCollection<MarcaSerieModello>();

		foreach (ECDati701 d in dati)
		{
			// For example, Tipo "X" with 600, 550, 80 and 95 gives "X (alt. 600 mm, inter. 550 mm,
			// largh. 80 mm, prof. 95 mm)". The floats are formatted by the current culture.
			string descrizione = d.Tipo + " (alt. " + d.Altezza + " mm, inter. " + d.Interasse + " mm, largh. " + d.Larghezza + " mm, prof. " + d.Profondita + " mm)";
			items.Add(new MarcaSerieModello(descrizione, d));
		}

		return items;
	}

	public static ObservableCollection<MarcaSerieModello> listaMarcheValvola()
	{
		return listaMarcheValvola(false);
	}

	public static ObservableCollection<MarcaSerieModello> listaMarcheValvola(bool soloRegolabili)
	{
		List<ECDitta0> ditte = null;
		// Chooses between the two cached company lists; both filter out "-" names the same way
		// below.
		if (soloRegolabili)
			ditte = ECDitta0.ditte1500Regolabili();
		else
			ditte = ECDitta0.ditte1500();
		ObservableCollection<MarcaSerieModello> items = new ObservableCollection<MarcaSerieModello>();

		foreach (ECDitta0 n in ditte)
			if (!n.Ditta.StartsWith("-"))
				items.Add(new MarcaSerieModello(n.Ditta, n));

		return items;
	}

	public static ObservableCollection<MarcaSerieModello> listaModelliPerMarcaValvola(int codMarca)
	{
		return listaModelliPerMarcaValvola(codMarca, false);
	}

	public static ObservableCollection<MarcaSerieModello> listaModelliPerMarcaValvola(int codMarca, bool soloRegolabili)
	{
		return listaModelliPerMarcaValvola(codMarca, EnumUtils.UNSET, EnumUtils.UNSET_INT, EnumUtils.UNSET_INT, soloRegolabili);
	}

	public static ObservableCollection<MarcaSerieModello> listaModelliPerMarcaValvola(int codMarca, string diametroAttacco, int tipologia, int posizione)
	{
		return listaModelliPerMarcaValvola(codMarca, diametroAttacco, tipologia, posizione, false);
	}

	/// <summary>
	/// Every valve-model overload ends here. Unset filter values mean no filter, and each page is
	/// shown by its Categoria.
	/// </summary>
	public static ObservableCollection<MarcaSerieModello> listaModelliPerMarcaValvola(int codMarca, string diametroAttacco, int tipologia, int posizione, bool soloRegolabili)
	{
		List<ECPagina1500> pagine = ECPagina1500.pagine1500(codMarca, diametroAttacco, tipologia, posizione, soloRegolabili);
		ObservableCollection<MarcaSerieModello> items = new ObservableCollection<MarcaSerieModello>();

		foreach (ECPagina1500 p in pagine)
			items.Add(new MarcaSerieModello(p.Categoria, p));

		return items;
	}

	public static ObservableCollection<MarcaSerieModello> listaDescrizioniPerModelloValvola(int codModello)
	{
		return listaDescrizioniPerModelloValvola(codModello, EnumUtils.UNSET, EnumUtils.UNSET_INT, EnumUtils.UNSET_INT);
	}

	public static ObservableCollection<MarcaSerieModello> listaDescrizioniPerModelloValvola(int codModello, string diametroAttacco, int tipologia, int posizione)
	{
		List<ECDati1501> dati = ECDati1501.dati1501(codModello, diametroAttacco, tipologia, posizione);
		ObservableCollection<MarcaSerieModello> items = new ObservableCollection<MarcaSerieModello>();

		foreach (ECDati1501 d in dati)
		{
			// Shown as "Tipo - Modello - Diametro", for example "T - M - 1/2".
			items.Add(new MarcaSerieModello(d.Tipo + " - " + d.Modello + " - " + d.Diametro, d));
		}

		return items;
	}

	public static ObservableCollection<MarcaSerieModello> listaNomiRadiatore()
	{
		ObservableCollection<MarcaSerieModello> items = new ObservableCollection<MarcaSerieModello>();

		foreach (string n in Radiatore.nomiRadiatore())
			items.Add(new MarcaSerieModello(n, n));

		return items;
	}

}//class
}//namespace
