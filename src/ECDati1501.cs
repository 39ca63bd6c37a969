//utilizzo tabella 1501
namespace Radiatori;
using RilievoRadiatori.Core.Utils;
using SQLite;
using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

/// <summary>
/// Row of table DATI1501; the SQLite mapper fills each property from the result column with the
/// same name.
/// </summary>
public class ECDati1501
{
	public int Pagina { get; set; }       //intero
	public int Codice { get; set; }       //intero
	public string Tipo { get; set; }        //stringa
	public string Modello { get; set; }       //stringa
	public string Diametro { get; set; }
	public float K { get; set; }          //numero reale con il punto
	public float Esp_n { get; set; }      //numero reale con il punto
	public string Portata_eq { get; set; }    //stringa
	public float D_min { get; set; }       //numero reale con il punto
	public float D_max { get; set; }       //numero reale con il punto
	public bool Regolabile { get; set; }     //booleano
	public string Note { get; set; }        //stringa
	public string Certificazione { get; set; }  //stringa
	public string Prezzo { get; set; }
	public string PathFileIMG { get; set; }
	public int FuoriProduzione { get; set; }
	public int Ambienti { get; set; }
	public string Serie { get; set; }
	public string Scheda { get; set; }
	public string Costo { get; set; }
	public float CV { get; set; }
	public float PortK { get; set; }
	public float DpK { get; set; }
	public string AltroAmbiente { get; set; }
	public string Norme { get; set; }

	/// <summary>
	/// Every optional filter is passed as its unset value, so only the page filter applies.
	/// </summary>
	public static List<ECDati1501> dati1501(int pagina)
	{
		return ECDati1501.dati1501(pagina, EnumUtils.UNSET, EnumUtils.UNSET_INT, EnumUtils.UNSET_INT);
	}
	/// <summary>
	/// Builds the query piece by piece and adds each optional filter only when its argument differs
	/// from its unset value. For example, pagina 12 and tipologia 3 with the rest unset gives WHERE
	/// [Pagina]=12 AND ([Tipologia]=3 OR [Tipologia]=nd value) ORDER BY [Codice]. Only the diameter
	/// goes in as a bound parameter; the numbers are written into the text.
	/// </summary>
	public static List<ECDati1501> dati1501(int pagina, string diametroAttacco, int tipologia, int posizione)
	{
		try
		{
			using var db = new ECLibrarySQLiteConnection();
			var args = new List<object>();

			var tSQLConSingolaChiave = "SELECT * FROM [DATI1501]";
			tSQLConSingolaChiave += " WHERE [Pagina]=" + pagina.ToString();
			if (diametroAttacco != EnumUtils.UNSET)
			{
				tSQLConSingolaChiave += " AND [Diametro]=?";
				// A null diameter that passes the check is bound as an empty string.
				args.Add(diametroAttacco ?? "");
			}
			if (tipologia != EnumUtils.UNSET_INT)
				tSQLConSingolaChiave += " AND ([Tipologia]=" + tipologia.ToString() + " OR [Tipologia]=" + (int)Valvola.Tipologie.nd + ")";
			if (posizione != EnumUtils.UNSET_INT)
				tSQLConSingolaChiave += " AND ([Posizione]=" + posizione.ToString() + " OR [Posizione]=" + (int)Valvola.Posizioni.nd + ")";
			tSQLConSingolaChiave += " ORDER BY [Codice]";

			return db.CreateCommand(tSQLConSingolaChiave, args.ToArray()).ExecuteQuery<ECDati1501>();
		}
		catch (Exception e)
		{
			// Any exception is logged and gives an empty list, so callers can loop over the result
			// without a null check.
			LogManager.AddRow("dati1501 error: " + e.Message);
			return new List<ECDati1501>();
		}
	}
}
