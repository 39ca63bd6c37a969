/*
 * Data for a thermostatic head: mounting type, remote-probe position and distances, plus brand,
 * model and description. Its defaults come from the constructor, not from the enums' zero values.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Radiatori
{
    public class TestaTermostatica
    {
        public TipiMontaggioTestaTermostatica tipoMontaggioTestaTermostatica { get; set; }
        public PosizioniInstallazioneSondaADistanza posizioneInstallazioneSondaADistanza { get; set; }
        public int altezzaDaTerra { get; set; }
        public int distanzaDaRadiatore { get; set; }

        /// <summary>
        /// JsonIgnore leaves these three out of normal serialization. A serializer using
        /// IgnoreJsonAttributesResolver clears that flag and still writes them.
        /// </summary>
        [JsonIgnore]
        public string marca
        {
            get; set;
        }
        [JsonIgnore]
        public string modello
        {
            get; set;
        }
        [JsonIgnore]
        public string descrizione
        {
            get; set;
        }

        public TestaTermostatica()
        {
            // The mounting default is DirettoSuRadiatore (value 1), not the enum's zero value
            // ConVolantinoManuale.
            tipoMontaggioTestaTermostatica = TipiMontaggioTestaTermostatica.DirettoSuRadiatore;
            // The probe position starts as Unset (-1), which shows as "- " in EnumUtils titles.
            posizioneInstallazioneSondaADistanza = PosizioniInstallazioneSondaADistanza.Unset;
        }

        public enum TipiMontaggioTestaTermostatica
        {
            [EnumMember(Value = "Con volantino manuale")]
            ConVolantinoManuale,
            [EnumMember(Value = "Diretto su radiatore")]
            DirettoSuRadiatore,
            [EnumMember(Value = "Diretto su radiatore (tipo rinforzato)")]
            DirettoSuRadiatoreRinforzato,
            [EnumMember(Value = "Con sensore a distanza")]
            ConSensoreAdistanza,
            [EnumMember(Value = "Con comando a distanza")]
            ConComandoADistanza,
        }

        public enum PosizioniInstallazioneSondaADistanza
        {
            [EnumMember(Value = "_UNSET_")]
            Unset = -1,
            [EnumMember(Value = "Installazione sul lato valvola")]
            LatoValvola,
            [EnumMember(Value = "Installazione su parete adiacente")]
            PareteAdiacente,
        }

    }
}
