/*
 * Reads radiator model rows of one page from table DATI701. Each call opens and disposes its own
 * read-only connection and binds the page as a query parameter. Rows come sorted by Codice, and
 * each column is mapped onto the property of the same name. Any failure is logged and yields an
 * empty list.
 */
namespace Radiatori;

using RilievoRadiatori.Core.Utils;
using SQLite;
using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

public class ECDati701
{
	public int Pagina { get; set; }        //intero
	public int Codice { get; set; }        //intero
	public string Tipo { get; set; }         //stringa
	public float Altezza { get; set; }      //mm
	public float Interasse { get; set; }     //mm
	public float Larghezza { get; set; }      //mm
	public float Profondita { get; set; }     //mm
	public string Filettatura { get; set; }
	public float Qn_UNI { get; set; }
	public float Esp_N { get; set; }       //numero reale con il punto
	public float Contenuto { get; set; }     //numero reale con il punto
	public float Massa { get; set; }
	public string Note { get; set; }         //stringa
	public string Certificazione { get; set; }  //stringa
	public string PathFileIMG { get; set; }
	public int FuoriProduzione { get; set; }
	public int Ambienti { get; set; }
	public string Serie { get; set; }
	public string Scheda { get; set; }
	public string Costo { get; set; }
	public string DT { get; set; }
	public string Descrizione { get; set; }
	public string AltroAmbiente { get; set; }
	public string Nome { get; set; }

	public static List<ECDati701> dati701(int pagina)
	{
		try
		{
			using var db = new ECLibrarySQLiteConnection();
			// The page number is passed as a bound parameter.
			return db.CreateCommand("SELECT * FROM [DATI701] WHERE [Pagina] = ? ORDER BY [Codice]", pagina).ExecuteQuery<ECDati701>();
		}
		catch (Exception e)
		{
			LogManager.AddRow("dati701 error: " + e.Message);
			// An empty list lets listaModelliPerSerieRadiatore build an empty collection instead
			// of failing.
			return new List<ECDati701>();
		}
	}
}
