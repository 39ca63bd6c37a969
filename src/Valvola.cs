/*
 * A radiator valve: brand, model and description as CodiceDescrizione values, connection diameter,
 * shape (tipologia) and side (posizione). The Metadata constructor builds brand, model and
 * description as a chain, each linked to the previous one, using the supply-valve or lockshield
 * modes chosen by TipoValvola. The "_UNSET_" members use value 9, so they show as "- " in
 * EnumUtils titles.
 */
using System.Runtime.Serialization;

namespace Radiatori
{
    public class Valvola
    {
        public enum Tipologie
        {
            [EnumMember(Value = "dritta")]
            dritta,
            [EnumMember(Value = "a squadra")]
            aSquadra,
            [EnumMember(Value = "a doppia squadra")]
            aDoppiaSquadra,
            /// <summary>
            /// nd is pinned to 9 and is not next in sequence, so its number stays fixed if shapes
            /// are added before it.
            /// </summary>
            [EnumMember(Value = "_UNSET_")]
            nd = 9
        }

        public enum Posizioni
        {
            [EnumMember(Value = "a sinistra")]
            aSinistra,
            [EnumMember(Value = "a destra")]
            aDestra,
            [EnumMember(Value = "_UNSET_")]
            nd = 9
        }

        public enum TipoValvola
        {
            ValvolaMandata,
            ValvolaDetentore,
        }

        public CodiceDescrizione marca { get; set; }
        public CodiceDescrizione modello { get; set; }
        public CodiceDescrizione descrizione { get; set; }
        public string diametroAttacco { get; set; }
        public Tipologie tipologia { get; set; }
        public Posizioni posizione { get; set; }

        /// <summary>
        /// posizione is never set, so it starts as aSinistra (value 0). tipologia defaults to
        /// aSquadra.
        /// </summary>
        public Valvola()
        {
            marca = new CodiceDescrizione();
            modello = new CodiceDescrizione();
            descrizione = new CodiceDescrizione();
            tipologia = Tipologie.aSquadra;
        }

        public Valvola(Metadata metadata, TipoValvola tipoValvola)
        {
            switch (tipoValvola)
            {
                case TipoValvola.ValvolaMandata:
                    {
                        // The model is built with the brand as its parent, and the description
                        // with the model as its parent. The order matters, because each step needs
                        // the object made before it.
                        marca = new CodiceDescrizione(metadata, MarcaSerieModelloViewModel.ModalitaOperative.MarcaValvolaMandata, null);
                        modello = new CodiceDescrizione(metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaMandata, marca);
                        descrizione = new CodiceDescrizione(metadata, MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaMandata, modello);
                        // The connection diameter comes from the description's extra data when
                        // present; otherwise it stays null.
                        if (descrizione != null && descrizione.extraData != null)
                        {
                            diametroAttacco = descrizione.extraData;
                        }
                        break;
                    }
                case TipoValvola.ValvolaDetentore:
                    {
                        marca = new CodiceDescrizione(metadata, MarcaSerieModelloViewModel.ModalitaOperative.MarcaValvolaDetentore, null);
                        modello = new CodiceDescrizione(metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaDetentore, marca);
                        descrizione = new CodiceDescrizione(metadata, MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaDetentore, modello);
                        if (descrizione != null && descrizione.extraData != null)
                        {
                            diametroAttacco = descrizione.extraData;
                        }
                        break;
                    }
            }
            // Applied after the switch, so every valve built this way starts as aSquadra. A
            // TipoValvola value outside the two cases leaves the three CodiceDescrizione fields
            // null.
            tipologia = Tipologie.aSquadra;
        }
    }
}
