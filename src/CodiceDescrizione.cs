using System.Collections.ObjectModel;

namespace Radiatori
{
    /// <summary>
    /// A code/description pair from the brand, series and model lists. INVALID_CODE marks "nothing
    /// chosen".
    /// </summary>
    public class CodiceDescrizione
    {
        public const int INVALID_CODE = -1;
        public int codice { get; set; }
        public string descrizione { get; set; }
        public string extraData { get; set; }

        public CodiceDescrizione()
        {
            this.codice = CodiceDescrizione.INVALID_CODE;
            this.descrizione = null;
            this.extraData = null;
        }

        public CodiceDescrizione(int codice, string descrizione, string extraData)
        {
            this.codice = codice;
            this.descrizione = descrizione;
            this.extraData = extraData;
        }

        /*
         * Inizializza il CodiceDescrizione con l'oggetto più recente
         * nella cronologia della modalità e del parent indicati.
         * Quanto segue dovrebbe aiutare a visualizzarla
         * Marche
         *      figlio di ""
         * Serie
         *      figlio della Marca indicata
         * Modelli
         *      figlio della Serie indicata
         * 
         * Se la cronologia non è disponibile, il codice sarà impostato 
         * a INVALID_CODE e il campo descrizione a null
         */
        public CodiceDescrizione(Metadata metadata, MarcaSerieModelloViewModel.ModalitaOperative modalitaOperativa, CodiceDescrizione parent)
        {
            string chiaveMetadata = Metadata.calcolaChiave(modalitaOperativa, parent);
            ObservableCollection<CodiceDescrizione> codiciDescrizioni = null;
            // Defaults are set first so that a missing key or an empty history leaves codice at
            // INVALID_CODE. descrizione and extraData stay null.
            this.codice = CodiceDescrizione.INVALID_CODE;
            this.descrizione = null;
            if (metadata.codiciDescrizioniRecenti.TryGetValue(chiaveMetadata, out codiciDescrizioni) && codiciDescrizioni.Count > 0)
            {
                // The last element of the history is taken as the most recent one.
                CodiceDescrizione ritorno = codiciDescrizioni[codiciDescrizioni.Count - 1];
                this.codice = ritorno.codice;
                this.descrizione = ritorno.descrizione;
                this.extraData = ritorno.extraData;
            }
        }


        /// <summary>
        /// Returns null when nothing has been chosen.
        /// </summary>
        public override string ToString()
        {
            return descrizione;
        }
    }
}
