/*
 * A lockshield valve that hides Valvola's shape enum and tipologia with a version using the
 * masculine label "dritto" and defaulting to it. The base constructors still set the hidden
 * Valvola.tipologia to aSquadra, and code reading the valve through a Valvola reference sees that
 * value.
 */
using System.Runtime.Serialization;

namespace Radiatori
{
    public class ValvolaDetentore : Valvola
    {
        public new enum Tipologie
        {
            [EnumMember(Value = "dritto")]
            dritto,
            [EnumMember(Value = "a squadra")]
            aSquadra,
            [EnumMember(Value = "a doppia squadra")]
            aDoppiaSquadra,
            [EnumMember(Value = "_UNSET_")]
            nd = 9
        }

        /// <summary>
        /// new hides the base property rather than overriding it, so the value read depends on the
        /// static type of the reference.
        /// </summary>
        public new ValvolaDetentore.Tipologie tipologia { get; set; }

        public ValvolaDetentore() : base()
        {
            tipologia = Tipologie.dritto;
        }

        public ValvolaDetentore(Metadata metadata, TipoValvola tipoValvola) : base(metadata, tipoValvola)
        {
            tipologia = Tipologie.dritto;
        }
    }
}
