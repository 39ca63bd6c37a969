/*
 * A fixed catalog of radiator types (tipo UNI 10200), each with a group letter, code, heat
 * capacity, description and material. It is exposed as a flat list and as a list grouped by letter
 * for a grouped list view. TipoUni10200.picture maps an item to "<group>.png", looking the group
 * up from the code through a new view model when gruppo is null.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Radiatori
{
    /// <summary>
    /// The header of one group: the uppercase group letter, a title (the material of the first item
    /// in the group) and its picture file name.
    /// </summary>
    public class TipoUni10200Key
    {
        public string key { get; set; }
        public string title { get; set; }
        public string picture { get; set; }

        public TipoUni10200Key(string key, string title, string picture)
        {
            this.key = key;
            this.title = title;
            this.picture = picture;
        }
    }

    public class TipoUni10200
    {
        public string gruppo { get; set; }
        public string codice { get; set; }
        public string capacita { get; set; }
        public string descrizione { get; set; }
        public string materiale { get; set; }
        public string summary { get; set; }

        /// <summary>
        /// Each call that falls back to codice builds a whole new catalog just to look up the
        /// group. It returns null when both fields are null or the code is unknown.
        /// </summary>
        public string picture
        {
            get
            {
                if(gruppo != null)
                {
                    return gruppo + ".png";
                }
                else if(codice != null)
                {
                    TipoUni10200ViewModel vmtype = new TipoUni10200ViewModel();
                    string foundGroup = vmtype.gruppoFromCodice(codice);
                    if(foundGroup != null)
                    {
                        return foundGroup + ".png";
                    }
                }

                return null;
            }
        }

        public TipoUni10200(string gruppo, string codice, string capacita, string descrizione, string materiale)
        {
            this.gruppo = gruppo;
            this.codice = codice;
            this.capacita = capacita;
            this.descrizione = descrizione;
            this.materiale = materiale;
            // The summary is built once here, so later changes to codice, materiale or descrizione
            // do not update it. Example: "01 - Ghisa - mozzo 50mm - colonne piccole sezione <
            // 30x30 mm".
            this.summary = codice + " - " + materiale + " - " + descrizione;
        }

        // Properties used for grouping
        public string TipoSorting
        {
            get
            {
                return gruppo;
            }
        }

        public string TipoGrouping
        {
            get
            {
                // The group header letter is the first character of gruppo in uppercase, so "a"
                // becomes "A". A null or empty gruppo throws here.
                return gruppo[0].ToString().ToUpper(); 
            }
        }

    }


    public class TipoUni10200ViewModel
    {
        public ObservableCollection<TipoUni10200> TipiUni10200 { get; set; }
        public ObservableCollection<Grouping<TipoUni10200Key, TipoUni10200>> TipiUni10200Grouped { get; set; }

        public TipoUni10200ViewModel()
        {
            TipiUni10200 = new ObservableCollection<TipoUni10200>();

            // There are 16 entries in groups a to g. Within a group the insertion order is kept
            // (group a lists 01, 02, 15, 03, 04) because OrderBy is stable. "P" is the custom type
            // with an empty capacity.
            TipiUni10200.Add(new TipoUni10200("a", "01", "C = 18000 W/m³", "mozzo 50mm - colonne piccole sezione < 30x30 mm", "Ghisa"));
            TipiUni10200.Add(new TipoUni10200("a", "02", "C = 16900 W/m³", "mozzo 55mm - colonne piccole sezione < 30x30 mm", "Ghisa"));
            TipiUni10200.Add(new TipoUni10200("a", "15", "C = 15500 W/m³", "mozzo 60mm - colonne piccole sezione < 30x30 mm", "Ghisa"));
            TipiUni10200.Add(new TipoUni10200("a", "03", "C = 18600 W/m³", "mozzo 55mm - colonne grandi sezione > 30x30 mm", "Ghisa"));
            TipiUni10200.Add(new TipoUni10200("a", "04", "C = 17600 W/m³", "mozzo 60mm - colonne grandi sezione > 30x30 mm", "Ghisa"));
            TipiUni10200.Add(new TipoUni10200("b", "05", "C = 16900 W/m³", "Colonne unite da diaframma", "Ghisa - Acciaio"));
            TipiUni10200.Add(new TipoUni10200("c", "06", "C = 20300 W/m³", "Colonne liscie", "Piastre ghisa"));
            TipiUni10200.Add(new TipoUni10200("c", "07", "C = 21400 W/m³", "Colonne alettate", "Piastre ghisa"));
            TipiUni10200.Add(new TipoUni10200("d", "08", "C = 28100 W/m³", "Molto alettato", "Alluminio"));
            TipiUni10200.Add(new TipoUni10200("d", "09", "C = 24800 W/m³", "Moderatamente alettato", "Alluminio"));
            TipiUni10200.Add(new TipoUni10200("d", "10", "C = 21400 W/m³", "Poco alettato", "Alluminio"));
            TipiUni10200.Add(new TipoUni10200("e", "11", "C = 20300 W/m³", "Piastra senza alettatura", "Acciaio"));
            TipiUni10200.Add(new TipoUni10200("e", "12", "C = 23600 W/m³", "Con alettatura posteriore", "Acciaio"));
            TipiUni10200.Add(new TipoUni10200("e", "13", "C = 22500 W/m³", "Con alettatura tra i ranghi", "Acciaio"));
            TipiUni10200.Add(new TipoUni10200("f", "14", "C = 7000 W/m³", "Tubi verticali o orizzontali", "Tubo nudo"));
            TipiUni10200.Add(new TipoUni10200("g", "P", "", "Tipologia personalizzata", "Personalizzato"));

            // The items are sorted by group letter, then grouped by the uppercase letter. Each
            // header takes its title and picture from the first item, so group A is titled "Ghisa"
            // and pictured "a.png" with the lowercase letter.
            var tipiUni10200Grouped =
                from tipo in TipiUni10200.OrderBy(tipo => tipo.TipoSorting)
                group tipo by tipo.TipoGrouping into tipoGroup
                select new Grouping<TipoUni10200Key, TipoUni10200>(new TipoUni10200Key(tipoGroup.Key, tipoGroup.First().materiale, tipoGroup.First().gruppo+".png"), tipoGroup);
            TipiUni10200Grouped = new ObservableCollection<Grouping<TipoUni10200Key, TipoUni10200>>(tipiUni10200Grouped);
        }

        /// <summary>
        /// Returns the group of the first entry with an exact, case-sensitive code match, for
        /// example "P" gives "g". It returns null for an unknown or null code.
        /// </summary>
        public string gruppoFromCodice(string codice)
        {
            foreach(var tmp in TipiUni10200)
            {
                if (tmp.codice.Equals(codice))
                {
                    return tmp.gruppo;
                }
            }
            return null;
        }
    }
}
