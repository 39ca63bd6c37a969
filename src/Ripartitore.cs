/*
 * A heat-cost allocator survey record: model text, serial number, how and where it is mounted, and
 * distances. The nested enums carry display titles that EnumUtils turns into picker options.
 * Members marked "_UNSET_" mean "not chosen" and show as "- ".
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Radiatori
{
    public class Ripartitore : NotifiableObject
    {
        public string tipoRadiatoreSecondoManualeCostruttore { get; set; }
        public string numeroDiSerie { get; set; }
        /// <summary>
        /// No default is set, so this starts as the first member, InstallazioneDirettaSuRadiatore
        /// (value 0).
        /// </summary>
        public TipiInstallazione tipoInstallazione { get; set; }
        /// <summary>
        /// Position and side start as Unset (-1), so the pickers show "- " until the user chooses.
        /// </summary>
        public PosizioniInstallazione posizioneInstallazione { get; set; } = PosizioniInstallazione.Unset;
        public LatiInstallazione latoInstallazione { get; set; } = LatiInstallazione.Unset;
        public int distanzaDaRadiatore { get; set; }
        public int altezzaDaTerra { get; set; }
        public int _altezzaPosizionamentoSuRadiatore;
        /// <summary>
        /// Only this property raises a change notification; the auto-properties above update
        /// silently.
        /// </summary>
        public int altezzaPosizionamentoSuRadiatore
        {
            get { return _altezzaPosizionamentoSuRadiatore; }
            set { _altezzaPosizionamentoSuRadiatore = value; OnPropertyChanged("altezzaPosizionamentoSuRadiatore"); }
        }


        public enum TipiInstallazione
        {
            [EnumMember(Value = "Installazione diretta su radiatore")]
            InstallazioneDirettaSuRadiatore,
            [EnumMember(Value = "Installazione su parete")]
            InstallazioneSuParete,
        }

        public enum PosizioniInstallazione
        {
            /// <summary>
            /// Unset is -1 so the real options keep values 0 and 1.
            /// </summary>
            [EnumMember(Value = "_UNSET_")]
            Unset = -1,
            [EnumMember(Value = "Parete radiatore")]
            PareteRadiatore,
            [EnumMember(Value = "Parete adiacente")]
            PareteAdiacente,
        }

        public enum LatiInstallazione
        {
            [EnumMember(Value = "_UNSET_")]
            Unset = -1,
            [EnumMember(Value = "A sinistra")]
            sx,
            [EnumMember(Value = "A destra")]
            dx,
        }

    }
}
