namespace Radiatori;
using RilievoRadiatori.Core.Utils;
using SQLite;
using System;
using System.IO.IsolatedStorage;
using System.Collections.Generic;

public class ECPagina1500
{
	public int Pagina { get; set; }
	public int IDMarca { get; set; }
	public string Categoria { get; set; }
	public bool Regolabile { get; set; }
	public string UltimoAggiornamento { get; set; }
	public string PathFileIMG { get; set; }
	public string Scheda { get; set; }
	public int Impiego { get; set; }


	public static List<ECPagina1500> pagine1500(int idMarca)
	{
		return pagine1500(idMarca, "_UNSET_", Int32.MinValue, Int32.MinValue, false);
	}
	public static List<ECPagina1500> pagine1500(int idMarca, bool soloRegolabili)
	{
		return pagine1500(idMarca, "_UNSET_", Int32.MinValue, Int32.MinValue, soloRegolabili);
	}
	public static List<ECPagina1500> pagine1500(int idMarca, string diametroAttacco, int tipologia, int posizione, bool soloRegolabili)
	{
		try
		{
			var db = new ECLibrarySQLiteConnection();
			var args = new List<object>();

			bool soloDaDati1501 = diametroAttacco != "_UNSET_" || tipologia != Int32.MinValue || posizione != Int32.MinValue;

			var sql = "SELECT DISTINCT [PAGINE1500].* FROM [PAGINE1500]";
			if (soloDaDati1501)
				sql += " INNER JOIN [DATI1501] ON [DATI1501].[Pagina]=[PAGINE1500].[Pagina]";
			sql += " WHERE [IDMarca]=" + idMarca.ToString();
			if (soloRegolabili)
				sql += " AND [PAGINE1500].[Regolabile]=1";
			if (diametroAttacco != "_UNSET_")
			{
				sql += " AND [Diametro]=?";
				args.Add(diametroAttacco ?? "");
			}
			if (tipologia != Int32.MinValue)
				sql += " AND ([Tipologia]=" + tipologia.ToString() + " OR [Tipologia]=" + 9.ToString() + ")";
			if (posizione != Int32.MinValue)
				sql += " AND ([Posizione]=" + posizione.ToString() + " OR [Posizione]=" + 9.ToString() + ")";
			sql += " AND ([PAGINE1500].[Impiego] & 1) = 1";
			sql += " ORDER BY [PAGINE1500].[Pagina]";
			return db.CreateCommand(sql, args.ToArray()).ExecuteQuery<ECPagina1500>();
		}
		catch (Exception e)
		{
			LogManager.AddRow("pagine1500 error: " + e.Message);
			return null;
		}
	}

}
