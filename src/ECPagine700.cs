/*
 * Reads the radiator series pages of one company from table PAGINE700, ordered by page number,
 * with the company code bound as a query parameter. Each call opens its own read-only connection.
 * On any exception the error is logged and null is returned.
 */
namespace Radiatori;
using RilievoRadiatori.Core.Utils;
using SQLite;
using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

public class ECPagine700
{
	public int Pagina { get; set; }              //intero
	public int IDMarca { get; set; }             //intero
	public string Modello { get; set; }          //stringa
	public string Materiale { get; set; }        //stringa
	public string Tipo { get; set; }             //stringa
	public string UltimoAggiornamento { get; set; }
	public string PathFileIMG { get; set; }
	public string Scheda { get; set; }
	public int Impiego { get; set; }


	public static List<ECPagine700> pagine700(int idMarca)
	{
		try
		{
			using var db = new ECLibrarySQLiteConnection();
			return db.CreateCommand("SELECT * FROM [PAGINE700] WHERE [IDMarca] = ? ORDER BY [Pagina]", idMarca).ExecuteQuery<ECPagine700>();
		}
		catch (Exception e)
		{
			LogManager.AddRow("pagine700 error: " + e.Message);
			return null;
		}
	}
}
