/*
 * Settings page for one condominio: two toggles for photo duplication and saving to the gallery,
 * and two pickers for survey type and export mode. Each change is written to the condominio and
 * persisted with sync. setupCheckBox shows each flag as a checked or unchecked image and runs
 * after every toggle. The pickers list enum titles from EnumUtils and map the chosen title back to
 * a value.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using RilievoRadiatori.Core.Utils;

namespace Radiatori
{
    public partial class Impostazioni : MyContentPage
    {
        public INavigation parentNavigation { get; set; }

        public Condominio condominio { get; set; }

        /// <summary>
        /// InitializeComponent must run first because setupCheckBox and the entry texts use the
        /// named controls.
        /// </summary>
        public Impostazioni(Condominio condominio)
        {
            InitializeComponent();

            this.condominio = condominio;
            setupCheckBox();
            tipoRilievoEntry.Text = EnumUtils.titleForItem<Condominio.tipoRilievo>(condominio.rilievo);

            esportazioneEntry.Text = EnumUtils.titleForItem<Condominio.tipoEsportazione>(condominio.modalitaEsportazione);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        /// <summary>
        /// Flips the flag, persists it with sync, then redraws both checkbox images so the display
        /// matches the stored value.
        /// </summary>
        void duplicaFotoEntry_Clicked(object sender, EventArgs args)
        {
            condominio.duplicaFotoRadiatore = !condominio.duplicaFotoRadiatore;
            condominio.sync();
            setupCheckBox();
        }

        void salvaFotoEntry_Clicked(object sender, EventArgs args)
        {
            condominio.salvaFotoInGalleria = !condominio.salvaFotoInGalleria;
            condominio.sync();
            setupCheckBox();
        }

        /// <summary>
        /// Each boolean selects between the checked and unchecked image for its own control. Both
        /// controls are redrawn on every call.
        /// </summary>
        void setupCheckBox()
        {
            if (condominio.duplicaFotoRadiatore)
            {
                duplicaFotoEntry.Image = "checkboxChecked.png";
            }
            else
            {
                duplicaFotoEntry.Image = "checkboxUnchecked.png";
            }
            if (condominio.salvaFotoInGalleria)
            {
                salvaFotoEntry.Image = "checkboxChecked.png";
            }
            else
            {
                salvaFotoEntry.Image = "checkboxUnchecked.png";
            }
        }

        /// <summary>
        /// A null result returns early. Any other string, including the cancel label, goes to
        /// itemForTitle, and a FormatException from it is only logged. The value is stored and
        /// synced only when it differs from the current one.
        /// </summary>
        async void tipoRilievoEntry_ButtonClicked(object sender, EventArgs args)
        {
            string action = await DisplayActionSheet("Seleziona il tipo di rilievo:", "Annulla", null, EnumUtils.allTitlesForItem<Condominio.tipoRilievo>());
            if (action == null)
            {
                return;
            }
            try
            {
                Condominio.tipoRilievo type = EnumUtils.itemForTitle<Condominio.tipoRilievo>(action);
                if (type != condominio.rilievo)
                {
                    condominio.rilievo = type;
                    tipoRilievoEntry.Text = action;
                    condominio.sync();
                }
            }
            catch (FormatException e)
            {
                LogManager.AddRow("tipoRilievoEntry_ButtonClicked error: " + e.Message);
            }
        }

        /// <summary>
        /// Same flow as the survey-type picker, applied to the export mode: only a changed value
        /// updates the label and is synced.
        /// </summary>
        async void esportazioneEntry_ButtonClicked(object sender, EventArgs args)
        {
            string action = await DisplayActionSheet("Seleziona la modalità di esportazione:", "Annulla", null, EnumUtils.allTitlesForItem<Condominio.tipoEsportazione>());
            if (action == null)
            {
                return;
            }
            try
            {
                Condominio.tipoEsportazione type = EnumUtils.itemForTitle<Condominio.tipoEsportazione>(action);
                if (type != condominio.modalitaEsportazione)
                {
                    condominio.modalitaEsportazione = type;
                    esportazioneEntry.Text = action;
                    condominio.sync();
                }
            }
            catch (FormatException e)
            {
                LogManager.AddRow("esportazioneEntry_ButtonClicked error: " + e.Message);
            }
        }

    }
}
