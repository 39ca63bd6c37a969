//utilizzo come query che dà solo i diametri dalla tabella 1501
namespace Radiatori;
using RilievoRadiatori.Core.Utils;
using SQLite;
using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

/// <summary>
/// Holds a single column and is used only as the mapping target of the distinct-diameter query.
/// </summary>
public class ECDati1501_Diametri
{
	public string Diametro { get; set; }
	public static List<string> dati1501_diametri(int idMarca)
	{
		return dati1501_diametri(idMarca, false);
	}

	public static List<string> dati1501_diametri(int idMarca, bool soloRegolabili)
	{
		try
		{
			using var db = new ECLibrarySQLiteConnection();

			// The join reaches PAGINE1500, where IDMarca lives. DISTINCT returns each diameter
			// once, and the list is sorted by diameter.
			var sql = "SELECT DISTINCT [Diametro] FROM [DATI1501]"
				+ " INNER JOIN [PAGINE1500] ON [PAGINE1500].[Pagina]=[DATI1501].[Pagina]"
				+ " WHERE IDMarca=" + idMarca.ToString();
			if (soloRegolabili)
				sql += " AND [PAGINE1500].Regolabile=1";
			sql += " ORDER BY [Diametro]";
			var list = db.CreateCommand(sql).ExecuteQuery<ECDati1501_Diametri>();
			var myList = new List<string>();
			// Unwraps the mapped rows into plain strings and keeps the query order.
			for (var i = 0; i < list.Count; i++)
			{
				myList.Add(list[i].Diametro);
			}
			return myList;
		}
		catch (Exception e)
		{
			LogManager.AddRow("pagine1500 error: " + e.Message);
			// On error this returns null, so callers must check for it.
			return null;
		}
	}
}
