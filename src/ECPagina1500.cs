/*
 * Lists the valve model pages of one company from PAGINE1500. They can be narrowed by connection
 * diameter, type, position and adjustability. Diameter, type and position are DATI1501 columns, so
 * that table is joined only when one of them is set. DISTINCT then collapses pages matched by
 * several rows. Results are ordered by page, and any error is logged and returns null.
 */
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
		return pagine1500(idMarca, EnumUtils.UNSET, EnumUtils.UNSET_INT, EnumUtils.UNSET_INT, false);
	}
	public static List<ECPagina1500> pagine1500(int idMarca, bool soloRegolabili)
	{
		return pagine1500(idMarca, EnumUtils.UNSET, EnumUtils.UNSET_INT, EnumUtils.UNSET_INT, soloRegolabili);
	}
	public static List<ECPagina1500> pagine1500(int idMarca, string diametroAttacco, int tipologia, int posizione, bool soloRegolabili)
	{
		try
		{
			using var db = new ECLibrarySQLiteConnection();
			var args = new List<object>();

			// For example, the diameter unset but tipologia 2 still sets this to true and adds the
			// join.
			bool soloDaDati1501 = diametroAttacco != EnumUtils.UNSET || tipologia != EnumUtils.UNSET_INT || posizione != EnumUtils.UNSET_INT;

			var sql = "SELECT DISTINCT [PAGINE1500].* FROM [PAGINE1500]";
			if (soloDaDati1501)
				sql += " INNER JOIN [DATI1501] ON [DATI1501].[Pagina]=[PAGINE1500].[Pagina]";
			sql += " WHERE [IDMarca]=" + idMarca.ToString();
			if (soloRegolabili)
				sql += " AND [PAGINE1500].[Regolabile]=1";
			if (diametroAttacco != EnumUtils.UNSET)
			{
				sql += " AND [Diametro]=?";
				// A null diameter that passes the check is bound as an empty string.
				args.Add(diametroAttacco ?? "");
			}
			if (tipologia != EnumUtils.UNSET_INT)
				sql += " AND ([Tipologia]=" + tipologia.ToString() + " OR [Tipologia]=" + (int)Valvola.Tipologie.nd + ")";
			if (posizione != EnumUtils.UNSET_INT)
				sql += " AND ([Posizione]=" + posizione.ToString() + " OR [Posizione]=" + (int)Valvola.Posizioni.nd + ")";
			// Keeps only pages whose Impiego has its lowest bit set, so 3 passes and 2 does not.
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
