/*
 * Models a building in a condominium and owns an observable list of its apartments. Creating,
 * renaming, deleting and duplicating edit condominio.edifici and then call condominio.sync().
 * Photo paths are collected by walking the apartments, and deletion uses that walk to remove the
 * photo files. csvString turns the building into one CSV line per apartment line, each starting
 * with the quoted building name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Text;
using System.Text.RegularExpressions;

namespace Radiatori {
public class Edificio : NamedObject
{
	#region fields
	public ObservableCollection<Appartamento> appartamenti { get; set; }

	#endregion
	#region *** ctor ***

	/// <summary>
	/// Does not add itself to any condominium.
	/// </summary>
	public Edificio()
	{
		appartamenti = new ObservableCollection<Appartamento>();
	}
	/// <summary>
	/// Throws RadiatoriException on an empty name or on a name already used in this condominium
	/// (exact, case-sensitive match). Otherwise it adds itself to the list and syncs.
	/// </summary>
	public Edificio(Condominio condominio, string nome)
	{
		if (nome.Length == 0)
			throw new RadiatoriException("Inserire un nome per l'edificio");
		foreach (Edificio edificio in condominio.edifici)
			if (edificio.nome.Equals(nome))
				throw new RadiatoriException("Esiste già un edificio con lo stesso nome");

		this.nome = nome;
		appartamenti = new ObservableCollection<Appartamento>();

		condominio.edifici.Add(this);
		condominio.sync();
	}

	#endregion
	#region *** archiving operations (edificio-level) ***

	public void rename(Condominio condominio, string newName)
	{
		if (newName.Length == 0)
			throw new RadiatoriException("Inserire un nome per l'edificio");
		foreach (Edificio edificio in condominio.edifici)
			if (edificio != this && edificio.nome.Equals(newName))
				throw new RadiatoriException("Esiste già un edificio di nome \"" + newName + "\" in questo condominio");

		this.nome = newName;
		condominio.sync();
	}

	public void elimina(Condominio condominio)
	{
		condominio.edifici.Remove(this);
		// Photos must be collected before the apartments are cleared below, because the collection
		// walks the apartments and would find none afterwards.
		this.eliminaFoto(condominio);
		foreach (Appartamento appartamento in appartamenti)
		{
			foreach (Radiatore radiatore in appartamento.radiatori)
			{
				// The photo list is emptied and dropped for each radiator before the radiators
				// themselves are cleared.
				radiatore.foto.Clear();
				radiatore.foto = null;
			}
			appartamento.radiatori.Clear();
		}
		appartamenti.Clear();
		condominio.sync();
	}
	private void eliminaFoto(Condominio condominio)
	{
		var pictures = new List<string>();
		this.addPictures(pictures);
		for (int i = 0; i < pictures.Count; i++)
		{
			// Each photo has its own try, so one failure is logged and the remaining photos are
			// still deleted.
			try
			{
				condominio.eliminaFoto(pictures[i]);
			}
			catch (Exception e)
			{
				RilievoRadiatori.Core.Utils.LogManager.AddRow("eliminaFoto error: " + e.Message);
			}
		}
	}
	public void duplica(Condominio condominio)
	{
		// Passes the condominium's list to the inherited duplica, then adds the clone and syncs.
		Edificio clone = (Edificio)this.duplica<Edificio>(condominio.edifici);
		condominio.edifici.Add(clone);
		condominio.sync();
	}

	#endregion

	#region *** pictures operations ***

	public void addPictures(List<string> pictures)
	{
		foreach (Appartamento appartamento in appartamenti)
		{
			appartamento.addPictures(pictures);
		}
	}
	public void addPictures(List<string> pictures, Condominio.tipoEsportazione modalitaEsportazione)
	{
		foreach (Appartamento appartamento in appartamenti)
		{
			appartamento.addPictures(pictures, modalitaEsportazione);
		}
	}

	#endregion

	#region *** export ***

	public static string csvHeaderString()
	{
		return " [edificio] nome" + CSVUtils.fieldDelimiter + Appartamento.csvHeaderString();
	}
	public string csvString()
	{
		var commonPart = CSVUtils.quotedString(nome);
		var s = new StringBuilder();
		// A building with no apartments still produces one line holding just its name.
		if (appartamenti.Count == 0)
			s.Append(commonPart + CSVUtils.newLine);
		else
			foreach (Appartamento appartamento in appartamenti)
				foreach (string appartamentoString
					in Regex.Split(appartamento.csvString().Trim(), CSVUtils.newLine))
					s.Append(commonPart + CSVUtils.fieldDelimiter + appartamentoString + CSVUtils.newLine);
		return s.ToString();
	}

	#endregion
}
}
