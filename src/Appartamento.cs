/*
 * Models an apartment inside a building (Edificio) of a condominium: it holds descriptive fields
 * and an observable collection of radiators. Apartment names are kept unique within their
 * building. The name-taking constructor, rename, elimina and duplica each change the building's
 * apartment list or the name, then call condominio.sync(). Photo names are gathered by delegating
 * to each radiator. csvString flattens the apartment into CSV rows, repeating the apartment
 * columns in front of every radiator line.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using RilievoRadiatori.Core.Utils;
using System.Text.RegularExpressions;

namespace Radiatori
{
    public class Appartamento:NamedObject
    {
        //Dati aggiuntivi
        public string scala { get; set; }
        public string piano { get; set; }
        public string occupante { get; set; }
        /// <summary>
        /// Excluded from Newtonsoft.Json serialization, yet csvString still exports it.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public string telefono { get; set; }
        public DateTime dataRilievo { get; set; }

        //radiatori
        public ObservableCollection<Radiatore> radiatori { get; set; }

        /// <summary>
        /// Only creates an empty radiator collection: no name check and no attachment to a
        /// building.
        /// </summary>
        public Appartamento():base()
        {
            this.radiatori = new ObservableCollection<Radiatore>();
        }

        //Metodi


        public Appartamento(Condominio condominio, Edificio edificio, string nome) 
        {
            // An empty name is rejected before the duplicate scan, and string.Equals is ordinal
            // and case-sensitive, so "A1" and "a1" can coexist.
            if (nome.Length == 0)
            {
                throw new RadiatoriException("Inserire un nome per l'appartamento");
            }
            //nome non vuoto, controllo se esiste già
            foreach (Appartamento item in edificio.appartamenti)
            {
                if (item.nome.Equals(nome))
                {
                    throw new RadiatoriException("Esiste già un appartamento con lo stesso nome");
                }
            }
            this.nome = nome;
            this.radiatori = new ObservableCollection<Radiatore>();
            // The apartment adds itself to the building before sync, so the new entry is part of
            // what gets synced.
            edificio.appartamenti.Add(this);
            condominio.sync();
        }

        public void rename(Condominio condominio, Edificio edificio, string newName)
        {
            if (newName.Length == 0)
            {
                throw new RadiatoriException("Inserire un nome per l'appartamento");
            }
            //nome non vuoto, controllo se esiste già
            foreach (Appartamento item in edificio.appartamenti)
            {
                // Skipping the apartment itself lets a rename to its current name succeed.
                if (item != this)
                    if (item.nome.Equals(newName))
                    { 
                        throw new RadiatoriException("Esiste già un appartamento di nome \"" + newName + "\" in questo edificio");
                    }
            }
            nome = newName;
            condominio.sync();
        }
        

        /// <summary>
        /// Photo deletion relies on radiatori through addPictures, so it must run before
        /// radiatori.Clear(); otherwise the picture list would be empty and no files would be
        /// removed.
        /// </summary>
        public void elimina(Condominio condominio, Edificio edificio)
        {
            edificio.appartamenti.Remove(this);
            eliminaFoto(condominio);
            
            foreach (var item in radiatori)
            {
                item.foto.Clear();
                item.foto = null;
            }
            radiatori.Clear();
            condominio.sync();
        }

        private void eliminaFoto(Condominio condominio)
        {
            // Elenco foto associate a singoli radiatori
            List<string> pictures = new List<string>();
            addPictures(pictures);

            for (int i = 0; i < pictures.Count; i++)
            {
                // Each failed deletion is logged and skipped, so the remaining photos are still
                // attempted.
                try
                {
                    condominio.eliminaFoto(pictures[i]);
                }
                catch (Exception ex)
                {
                    LogManager.AddRow("eliminaFoto error: "+ex.Message);
                }
            }
        }

        public void duplica(Condominio condominio, Edificio edificio)
        {
            // The copy comes from the inherited generic duplica, which receives the building's
            // current apartments, and is then added and synced.
            Appartamento item = (Appartamento)duplica<Appartamento>(edificio.appartamenti);
            edificio.appartamenti.Add(item);
            condominio.sync();
        }

        public void addPictures(List<string> pictures)
        {
            foreach (Radiatore radiatore in radiatori)
            {
                radiatore.addPictures(pictures);
            }
        }
        public void addPictures(List<string> pictures, Condominio.tipoEsportazione modalitaEsportazione)
        {
            foreach (Radiatore radiatore in radiatori)
            {
                radiatore.addPictures(pictures, modalitaEsportazione);
            }
        }



        public static string csvHeaderString()
        {
            // The columns match csvString's order: six apartment fields, then the radiator header.
            // The leading " [appartamento]" marker is part of the first column name.
            return " [appartamento] nome"
                + CSVUtils.fieldDelimiter + "scala"
                + CSVUtils.fieldDelimiter + "piano"
                + CSVUtils.fieldDelimiter + "occupante"
                + CSVUtils.fieldDelimiter + "telefono"
                + CSVUtils.fieldDelimiter + "data rilievo"
                + CSVUtils.fieldDelimiter + Radiatore.csvHeaderString();
        }

        public string csvString()
        {
            string start = CSVUtils.quotedString(nome) +
                CSVUtils.fieldDelimiter + CSVUtils.quotedString(scala) +
                CSVUtils.fieldDelimiter + CSVUtils.quotedString(piano)+
                CSVUtils.fieldDelimiter + CSVUtils.quotedString(occupante)+
                CSVUtils.fieldDelimiter + CSVUtils.quotedString(telefono)+
                CSVUtils.fieldDelimiter + CSVUtils.quotedString(dataRilievo.ToShortDateString());

            //Se non ci sono radiatori, stampo comunque la riga
            StringBuilder retVal = new StringBuilder();
            // An apartment with no radiators still yields one row with only the six apartment
            // fields.
            if (radiatori.Count == 0)
            {
                retVal.Append( start + CSVUtils.newLine);
            }
            else
            {
                foreach (Radiatore item in radiatori)
                {
                    // A radiator's text may span several lines; Trim drops the trailing newline so
                    // Split yields no empty last piece. Example: two radiators giving one and two
                    // lines produce three rows, each prefixed with the same apartment columns.
                    string[] lines = Regex.Split(item.csvString().Trim(), CSVUtils.newLine);
                    foreach (var Line in lines)
                    {
                        retVal.Append(start + CSVUtils.fieldDelimiter + Line + CSVUtils.newLine);
                    }
                }
            }
            return retVal.ToString();
        }
    }
}
