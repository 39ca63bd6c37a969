/*
 * Reads company rows from table DITTE0, either one by code or as lists of the companies that
 * appear in PAGINE700 or PAGINE1500. The three list methods cache their result in static fields
 * for the life of the process. A list is queried until one query succeeds, and every later call
 * returns that same list instance. Each query opens and disposes its own read-only connection.
 */
using RilievoRadiatori.Core.Utils;
using SQLite;
using System;
using System.Collections.Generic;
namespace Radiatori;

public class ECDitta0
{
	public int Codice { get; set; }          //intero
	public string Ditta { get; set; }         //stringa
	public string Indirizzo { get; set; }       //stringa
	public string CAP { get; set; }         //stringa
	public string Comune { get; set; }        //stringa
	public string Provincia { get; set; }      //stringa
	public string Telefono { get; set; }       //stringa
	public string Fax { get; set; }         //stringa
	public string Internet { get; set; }
	public string email { get; set; }         //stringa
	public string Note { get; set; }         //stringa
	public string PathFileIMG { get; set; }
	public int Ordine { get; set; }
	/// <summary>
	/// Shared caches. Null means not loaded yet or last load failed.
	/// </summary>
	private static List<ECDitta0> _ditte700;
	private static List<ECDitta0> _ditte1500;
	private static List<ECDitta0> _ditte1500Regolabili;


	public ECDitta0()
	{
	}

	public ECDitta0(string nome)
	{
		this.Ditta = nome;
	}

	//ritorna null in caso di errore
	public static ECDitta0 ditta(int codice)
	{
		try
		{
			using var db = new ECLibrarySQLiteConnection();
			// The code is bound as a parameter. If several rows share a code, ORDER BY [Ditta]
			// makes the first name alphabetically the one returned.
			var record = db.CreateCommand("SELECT * FROM [DITTE0] WHERE [Codice] = ? ORDER BY [Ditta]", codice).ExecuteQuery<ECDitta0>();
			return record != null ? record[0] : null;
		}
		catch (Exception e)
		{
			LogManager.AddRow("ditta error: " + e.Message);
			return null;
		}
	}

	public static List<ECDitta0> ditte700()
	{
		if (_ditte700 == null)
		{
			try
			{
				using var db = new ECLibrarySQLiteConnection();
				// The subquery keeps only companies with at least one page in PAGINE700, sorted by
				// name.
				_ditte700 = db.CreateCommand("SELECT * FROM [DITTE0] WHERE [Codice] IN (SELECT DISTINCT [IDMarca] FROM [PAGINE700]) ORDER BY [Ditta];").ExecuteQuery<ECDitta0>();
			}
			catch (SQLiteException e)
			{
				// Only SQLiteException is caught here, so other exceptions reach the caller. After
				// an error the field stays null and the next call queries again.
				LogManager.AddRow("ditte700 error: " + e.Message);
			}
		}
		return _ditte700;
	}

	public static List<ECDitta0> ditte1500()
	{
		if (_ditte1500 == null)
		{
			try
			{
				using var db = new ECLibrarySQLiteConnection();
				_ditte1500 = db.CreateCommand("SELECT * FROM [DITTE0] WHERE [Codice] IN (SELECT DISTINCT [IDMarca] FROM [PAGINE1500]) ORDER BY [Ditta];").ExecuteQuery<ECDitta0>();
			}
			catch (SQLiteException e)
			{
				LogManager.AddRow("ditte1500 error: " + e.Message);
			}
		}
		return _ditte1500;
	}
	public static List<ECDitta0> ditte1500Regolabili()
	{
		if (_ditte1500Regolabili == null)
		{
			try
			{
				using var db = new ECLibrarySQLiteConnection();
				// Keeps only companies that have at least one PAGINE1500 page with Regolabile = 1.
				_ditte1500Regolabili = db.CreateCommand("SELECT * FROM [DITTE0] WHERE [Codice] IN (SELECT DISTINCT [IDMarca] FROM [PAGINE1500] WHERE Regolabile = 1) ORDER BY [Ditta];").ExecuteQuery<ECDitta0>();
			}
			catch (SQLiteException e)
			{
				LogManager.AddRow("ditte1500Regolabili error: " + e.Message);
			}
		}
		return _ditte1500Regolabili;
	}
}
