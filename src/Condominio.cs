/*
 * Keeps the in-memory list of condominiums (each a building complex with buildings, apartments and
 * radiators) and handles their validation, renaming, deletion, duplication and export. The static
 * list is loaded lazily from the .json files in isolated storage and kept sorted by syncDate,
 * newest first; SyncDateChanged re-sorts it when an item's date or name changes. Export writes
 * either a CSV or JSON file (JSON reshaped for the older EC710 v2 format), optionally adds the
 * radiator photos gathered through addPictures, and packs everything into one zip in isolated
 * storage. Photo files are shared by name with radiator foto lists, so deleting or duplicating
 * photos also walks the building → apartment → radiator graph.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json;
using System.IO;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;
using static System.Environment;
using System.Runtime.Serialization;
using RilievoRadiatori.Core.Utils;

namespace Radiatori
{
	

	
	
    public class Condominio : PersistentJSONObject
	{
		/// <summary>
		/// Stays null until condomini() first runs; the new-item constructor and elimina use it
		/// directly, relying on condomini() having run first.
		/// </summary>
		static ObservableCollection<Condominio> _condomini;


		/// <summary>
		/// Lazily loads the list on first access, so every later caller gets the same shared
		/// instance.
		/// </summary>
		public static ObservableCollection<Condominio> condomini()
		{
			if (_condomini == null)
			{
				loadCondomini();
			}
			return _condomini;
		}

		public string indirizzo { get; set; }
        public string civico { get; set; }
		public string comune { get; set; }
		public string provincia { get; set; }
		public string cap { get; set; }

		public ObservableCollection<Edificio> edifici { get; set; }
		public Metadata metadata { get; set; }


        [JsonIgnore]
        public Radiatore radiatoreDefault { get; set; }
        [JsonIgnore]
        public bool duplicaFotoRadiatore { get; set; }
        [JsonIgnore]
        public bool salvaFotoInGalleria { get; set; }
        [JsonIgnore]
        public tipoRilievo rilievo { get; set; }




        public enum tipoEsportazione { [EnumMember(Value = "EC710 versione 3")] ec710v3, [EnumMember(Value = "EC710 versione 2")] ec710v2 }
		public tipoEsportazione modalitaEsportazione { get; set; }

        public enum tipoRilievo
        {
            [EnumMember(Value = "rilievo preliminare")] preliminare,
            [EnumMember(Value = "rilievo di verifica")] diVerifica
        }


		/// <summary>
		/// Passes the rename and sync flags straight to the base class, without the validation done
		/// for new items.
		/// </summary>
		public Condominio(String nome, bool renameOnFileSystem, bool syncOnChangeNome) : base(nome, renameOnFileSystem, syncOnChangeNome)
		{
		}
        /// <summary>
        /// With nuovo true the name is validated (non-empty, no "/", no exact case-sensitive match
        /// with an existing one), then the item is added to the shared list and synced; with nuovo
        /// false, as from loadCondomini, no checks run.
        /// </summary>
        public Condominio(String nome, bool nuovo) : base(nome)
		{
			if (nuovo)
			{
                if(nome.Length == 0)
                {
                    throw new RadiatoriException("Inserire un nome per il condominio");
                }
                if(nome.Contains("/"))
                {
                    throw new RadiatoriException("Il nome del condominio non può contenere il carattere \"/\"");
                }
                // Calling condomini() here also ensures _condomini is loaded before the Add below.
                foreach (Condominio c in condomini())
                {
                    if(c.nome.Equals(nome))
                    {
                        throw new RadiatoriException("Esiste già un condominio con lo stesso nome");
                    }
                }
                this.PropertyChanged += SyncDateChanged;
                _condomini.Add(this);
                this.sync();
			}

			// Collections still null after base construction are replaced with empty ones, so
			// callers can iterate edifici without null checks.
			if (edifici == null)
			{
				edifici = new ObservableCollection<Edificio>();
			}

			if (metadata == null)
			{
				metadata = new Metadata();
			}
		}

		/// <summary>
		/// Applies the same checks as creation, but skips this instance itself, so renaming to the
		/// current name is allowed.
		/// </summary>
		public void rename(string newName)
        {
            if (newName.Length == 0)
            {
                throw new RadiatoriException("Inserire un nome per il condominio");
            }
            if (newName.Contains("/"))
            {
                throw new RadiatoriException("Il nome del condominio non può contenere il carattere \"/\"");
            }
			foreach (Condominio c in condomini())
            {
				if (c != this && c.nome.Equals(newName))
                {
					throw new RadiatoriException("Esiste già un condominio di nome \"" + newName + "\"");
                }
            }
			this.nome = newName;
        }


		/// <summary>
		/// Photos are deleted first because eliminaFoto finds them by walking edifici, which the
		/// loops below then empty; only after that are the JSON file and the list entry removed.
		/// </summary>
		public void elimina()
		{
			this.eliminaFoto();
			foreach (Edificio e in edifici)
			{
				foreach (Appartamento a in e.appartamenti)
				{
					foreach (Radiatore r in a.radiatori)
					{
						r.foto.Clear();
						r.foto = null;
					}
					a.radiatori.Clear();
				}
				e.appartamenti.Clear();
			}
			edifici.Clear();

			IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
			storage.DeleteFile(fileName);
			_condomini.Remove(this);
		}

		
		/// <summary>
		/// Builds one Condominio per .json file name, using the name without extension, then orders
		/// them by syncDate, newest first.
		/// </summary>
		public static void loadCondomini()
		{
			IEnumerable<String> fileNames = IsolatedStorageFile.GetUserStoreForApplication().GetFileNames().Where(l => l.EndsWith(".json"));
			List<Condominio> _tuttiICondomini = new List<Condominio>();

			foreach (String file in fileNames)
			{
				Condominio c = new Condominio(Path.GetFileNameWithoutExtension(file),false);
				_tuttiICondomini.Add(c);
				// Handlers are attached after construction, so changes made while building the
				// list do not trigger re-sorting.
				c.PropertyChanged += c.SyncDateChanged;

			}

			_condomini = new ObservableCollection<Condominio>(_tuttiICondomini.OrderByDescending(x => x.syncDate));	
		}

        /// <summary>
        /// Creates a new condominium under the name returned by duplicaNome for the current list,
        /// gives it its own copies of the photo files, then registers and syncs it.
        /// </summary>
        public void duplica()
        {
			string nuovoNome = duplicaNome(Condominio.condomini());
            Condominio nuovoCondominio = (Condominio)this.MemberwiseClone();
            nuovoCondominio.renameOnFileSystem = false;
            nuovoCondominio.nome = nuovoNome;
            nuovoCondominio = new Condominio(nuovoNome, false);
            nuovoCondominio.duplicaFoto();
            _condomini.Add(nuovoCondominio);
			nuovoCondominio.PropertyChanged += nuovoCondominio.SyncDateChanged;
			nuovoCondominio.sync();
            
        }
		/// <summary>
		/// Moves this item so the list stays sorted by syncDate, newest first. Example: dates [10,
		/// 8, 5] with this item at index 2 set to 9: it is removed, the loop stops at index 1 (8 is
		/// not later than 9), giving [10, 9, 8]. An item already at index 0 is never moved.
		/// </summary>
		void SyncDateChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "syncDate" || e.PropertyName == "nome")
			{
				int oldIndex = _condomini.IndexOf(this);
				if (oldIndex > 0)
				{
					_condomini.RemoveAt(oldIndex);
					int newIndex = 0;
					while (newIndex < _condomini.Count && (DateTime.Compare(_condomini[newIndex].syncDate, syncDate) > 0))
					{
						++newIndex;
					}
					_condomini.Insert(newIndex, this);			
				}
			}
		}



		/// <summary>
		/// The condominium columns come first, followed by the columns from Edificio, to match the
		/// rows built by csvString.
		/// </summary>
		public static string csvHeaderString()
		{
			return "[condominio] nome" + CSVUtils.fieldDelimiter + "indirizzo" + CSVUtils.fieldDelimiter + "civico" + CSVUtils.fieldDelimiter + "cap" + CSVUtils.fieldDelimiter + "comune" + CSVUtils.fieldDelimiter + "provincia" + CSVUtils.fieldDelimiter + Edificio.csvHeaderString();
		}


		/// <summary>
		/// Produces a header line followed by one row per building row, each prefixed with the
		/// condominium fields; with no buildings only the condominium fields are written.
		/// </summary>
		public String csvString()
		{
			String condCSV = CSVUtils.quotedString(nome) + CSVUtils.fieldDelimiter + CSVUtils.quotedString(indirizzo) + CSVUtils.fieldDelimiter + CSVUtils.quotedString(civico) + CSVUtils.fieldDelimiter + CSVUtils.quotedString(cap) + CSVUtils.fieldDelimiter + CSVUtils.quotedString(comune) + CSVUtils.fieldDelimiter + CSVUtils.quotedString(provincia);

			StringBuilder sb = new StringBuilder();
			sb.Append(csvHeaderString() + CSVUtils.newLine);

			if (edifici.Count == 0)
			{
				sb.Append(condCSV + CSVUtils.newLine);
			}
			else
			{
				foreach (Edificio e in edifici)
				{
					// Each building's CSV is trimmed and split into lines so that every line gets
					// the condominium prefix.
					foreach (String row in Regex.Split(e.csvString().Trim(), CSVUtils.newLine))
					{
						sb.Append(condCSV + CSVUtils.fieldDelimiter + row + CSVUtils.newLine);
					}
				}					
			}

			sb.Append(CSVUtils.newLine);

			// Every newLine sequence, including those inside building rows, is replaced with
			// singleNewLine in one pass at the end.
			sb.Replace(CSVUtils.newLine, CSVUtils.singleNewLine);
			return sb.ToString();
		}



		/// <summary>
		/// Always writes to the fixed name DatiCondominio.csv, overwriting any earlier copy, and
		/// uses UTF-8 with a byte-order mark.
		/// </summary>
		public String creaCSV(IsolatedStorageFile storage)
		{
			string fileName = "DatiCondominio.csv";
			var encoding = new System.Text.UTF8Encoding(true);
			var myIsolatedStorageFile = storage.OpenFile(fileName, FileMode.Create, FileAccess.Write);
			StreamWriter writer = new StreamWriter(myIsolatedStorageFile, encoding);
			writer.Write(csvString());
			writer.Close();
			myIsolatedStorageFile.Close();
			return fileName;
		}

		

		/// <summary>
		/// Adds up the byte length of each picture file that exists for the current export mode;
		/// files that cannot be opened are skipped and not counted.
		/// </summary>
		public long sizeOfAttachments()
		{
			long size = 0;
			List<String> pics = new List<String>();
			IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();

			addPictures(pics, modalitaEsportazione);

			foreach (String s in pics)
			{
				if (storage.FileExists(s))
				{
					try
					{
						using (IsolatedStorageFileStream fileStream = new IsolatedStorageFileStream(s, System.IO.FileMode.Open, System.IO.FileAccess.Read, storage))
						{
                            size += fileStream.Length;
						}
					}
					catch { }
				}
			}
			return size;
		}

        /// <summary>
        /// Starts from this.nome and removes each listed character in turn, e.g. "Via Roma 1"
        /// becomes "ViaRoma1".
        /// </summary>
        String RemoveInvalidFileNameChars(string Name)
        {
            // Chars: ' " \ | < > / * . [ ] : ; ? SPACE
            char[] invalidFileNameChars = new char[] { '\'', '\"', '\\', '|', '<', '>', '/', '*', '.', '[', ']', ':', ';', '?', ' ' };
            return invalidFileNameChars.Aggregate(this.nome, (current, c) => current.Replace(c.ToString(), string.Empty));
        }


		/// <summary>
		/// The CSV choice produces a .zip holding the CSV; otherwise it produces a .M10 holding the
		/// JSON and any log files. Photos are added only when images is true. delete is always set
		/// to true and contentType is always zip.
		/// </summary>
		public void streamForEmail(bool csv, bool images, out String fileName, out String contentType, out bool delete)
		{
			IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
			List<String> pics = new List<String>();

			string ext = (csv) ? ".zip" : ".M10";
			string csvName =  (csv) ? creaCSV(storage) : null;

            fileName = RemoveInvalidFileNameChars(this.nome) + ext;
			contentType = "application/zip";
			delete = true;

			if (csv)
            {
				pics.Add(csvName);
			}
			else
			{
				JsonSerializerSettings settings = new JsonSerializerSettings();

				// EC710 v3 serializes with IgnoreJsonAttributesResolver, and v2 with
				// WritablePropertiesOnlyResolver.
				if(modalitaEsportazione == tipoEsportazione.ec710v3)
				{ 
					settings.ContractResolver = new IgnoreJsonAttributesResolver();
				}
				else
				{
					settings.ContractResolver = new NamedObject.WritablePropertiesOnlyResolver();
				}
				String s= JsonConvert.SerializeObject(this, Formatting.Indented, settings);
				// For v2 the JSON is rewritten: valve and detentore tipologia 2 becomes 1, UNI
				// 10200 code 15 becomes the custom type "P", and each foto array becomes a single
				// string holding its first entry, or "" when empty.
				if (modalitaEsportazione == tipoEsportazione.ec710v2)
				{
		            try {

						dynamic obj = JObject.Parse(s);

						foreach (var e in obj.edifici)
						{
							foreach (var a in e.appartamenti)
							{ 
								foreach (var r in a.radiatori)
								{
									if (r.valvolaMandata.tipologia == 2)
									{
										r.valvolaMandata.tipologia = 1;
									}
									if (r.detentore.tipologia == 2)
									{
										r.detentore.tipologia = 1;
									}
									if (r.tipoUni10200 != null)
									{
										if (r.tipoUni10200.codice == 15)
										{
											r.tipoUni10200.gruppo = "g";
											r.tipoUni10200.codice = "P";
											r.tipoUni10200.capacita = "";
											r.tipoUni10200.descrizione = "Tipologia personalizzata";
											r.tipoUni10200.materiale = "Personalizzato";
											r.tipoUni10200.summary = "P - Personalizzato - Tipologia personalizzata";
										}
									}
									// When foto is not an array, the cast fails and foto is set to
									// "".
									try
									{
										if (((JArray)r.foto).Count > 0)
										{
											string firstLine = r.foto[0];
											((JArray)r.foto).RemoveAll();
											r.foto = firstLine;
										}
										else
										{
											r.foto = "";
										}
									}
									catch
									{
										r.foto = "";
									}
								}
							}
						}
						// If any step of the reshaping throws, the outer catch keeps the
						// unmodified serialized JSON.
						s = obj.ToString();
					}
					catch(Exception)
					{
					}
				}
				IsolatedStorageFileStream jsonStream = IsolatedStorageFile.GetUserStoreForApplication().OpenFile("DatiCondominio.json", System.IO.FileMode.Create, System.IO.FileAccess.Write);
				StreamWriter writer = new StreamWriter(jsonStream);
				writer.Write(s);
				writer.Close();
				jsonStream.Close();

                pics.Add("DatiCondominio.json");

				// Log files matching LogManager.logFileFilter go into the JSON export.
				string[] fls = storage.GetFileNames(LogManager.logFileFilter);
				if (fls != null && fls.Length > 0)
				{
					foreach (var fi in fls)
					{
						pics.Add(fi);
					}
				}
			}

			if (images)
			{
				addPictures(pics, modalitaEsportazione);
			}

			using (IsolatedStorageFileStream zipFile = storage.OpenFile(fileName, FileMode.Create, FileAccess.Write))
			{
				using (ZipOutputStream zipStream = new ZipOutputStream(zipFile))
				{
					// UseZip64 is turned off, which keeps the archive in the plain zip format.
					zipStream.SetLevel(9); //similar to maximum compression
					zipStream.UseZip64 = UseZip64.Off;

					foreach (var pic in pics)
					{
						var entry = new ZipEntry(pic);
						// Each entry keeps the last write time of its source file.
						entry.DateTime = storage.GetLastWriteTime(pic).DateTime;
						zipStream.PutNextEntry(entry);

						using (Stream picStream = storage.OpenFile(pic, FileMode.Open, FileAccess.Read))
						{
							// A failed copy leaves that entry in the archive, possibly partial,
							// and the remaining files are still added.
							try { picStream.CopyTo(zipStream); } catch { }
							picStream.Close();
						}
					}
					zipStream.Finish();
					zipStream.Close();
				}
				zipFile.Close();
			}

			// Only the temporary data file is removed here; the zip stays in storage under
			// fileName.
			if(csv)
			{
				storage.DeleteFile(csvName);
			}
            else
            {
				storage.DeleteFile("DatiCondominio.json");
			}
		}

		/// <summary>
		/// Deletes the file only when it is not in the list gathered by addPictures, so a photo
		/// that a radiator still references is kept; failures are logged.
		/// </summary>
		public void eliminaFoto(string fileName)
		{
			List<String> pics = new List<String>();
			addPictures(pics);
			if(!pics.Contains(fileName))	
			{ 
				using IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();

				try
				{
					storage.DeleteFile(fileName);
				}
				catch (Exception ex)
				{
					LogManager.AddRow("eliminaFoto error: " + ex.Message);
				}

			}
		}

		/// <summary>
		/// Deletes every gathered picture; each failure is logged and the loop continues.
		/// </summary>
		void eliminaFoto()
		{
			List<String> pics = new List<String>();
			addPictures(pics);

			IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
			for (int i = 0; i < pics.Count; i++)
			{
				try
				{
					storage.DeleteFile(pics[i]);
				}
				catch (Exception ex)
				{
					LogManager.AddRow("eliminaFoto error: " + ex.Message);
				}
			}

		}



		public void duplicaFoto()
		{
			IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
			List<String> pics = new List<String>();
			addPictures(pics);
			foreach (var s in pics)
            {
                if (storage.FileExists(s))
                {
                    duplicaFoto(storage, s);
                }
            }
		}

        /// <summary>
        /// The copy is named with milliseconds since the Unix epoch plus the original extension; if
        /// that name exists the count is raised by one until it is free, e.g. 1000.jpg taken, then
        /// 1001.jpg.
        /// </summary>
        public void duplicaFoto(IsolatedStorageFile storage, string fileName)
        {
            if (fileName != null)
            {
                string ext = System.IO.Path.GetExtension(fileName);
                System.DateTime date01Jan1970 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                long millis = (long)(System.DateTime.UtcNow - date01Jan1970).TotalMilliseconds;
                string timestamp = millis.ToString() + ext;
                while (storage.FileExists(timestamp))
                    timestamp = (++millis).ToString() + ext;

                storage.CopyFile(fileName, timestamp);

                // In each radiator whose foto list contains the old name, its first occurrence is
                // pointed at the copy.
                foreach (var e in edifici)
                {
                    foreach (var a in e.appartamenti)
                    {
                        foreach (var r in a.radiatori)
                        {
                            if (r.foto != null)
                            {
                                int index = r.foto.IndexOf(fileName);
                                if (index > -1)
                                {
                                    r.foto[index] = timestamp;
                                }
                            }
                        }
                    }
                }
            }
        }

        public void addPictures(List<String> pictures)
		{
			foreach (Edificio e in edifici)
			{
				e.addPictures(pictures);
			}
		}

		/// <summary>
		/// Each building receives this instance's modalitaEsportazione, whatever value is passed in
		/// the parameter.
		/// </summary>
		public void addPictures(List<String> pictures, tipoEsportazione modalitaEsportazione)
		{
			foreach (Edificio e in edifici)
			{
				e.addPictures(pictures, this.modalitaEsportazione);
			}
		}


	}
}
