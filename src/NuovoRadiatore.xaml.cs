/*
 * Modal form that creates a radiator in an apartment: dimensions are prefilled from the
 * condominio's default radiator, and the name can be typed or picked through
 * ListaMarcaSerieModello in NomeRadiatore mode, which calls back setMarcaSerieModelloResult.
 * Saving builds the Radiatore, syncs the condominio, pushes EditRadiatore onto parentNavigation
 * and closes this modal.
 */
using System;
using Xamarin.Forms;

namespace Radiatori
{
    public partial class NuovoRadiatore : MyContentPage, MarcaSerieModelloResult
    {
        public NuovoRadiatore(Condominio condominio, Appartamento appartamento)
        {
            InitializeComponent();

            this.condominio = condominio;
            this.appartamento = appartamento;

            if (condominio.radiatoreDefault != null)
            {
                altezzaEntry.Text = condominio.radiatoreDefault.altezza.ToString();
                larghezzaEntry.Text = condominio.radiatoreDefault.larghezza.ToString();
                profonditaEntry.Text = condominio.radiatoreDefault.profondita.ToString();
            }

            saveToolbarItem.Command = new Command(() => SaveButtonClicked());
            cancelToolbarItem.Command = new Command(() => AnnullaButtonClicked());
        }


        /// <summary>
        /// Navigation of the page underneath the modal; it is used unchecked on save, so whoever
        /// opens this page must set it first.
        /// </summary>
        public INavigation parentNavigation { get; set; }
        
        public Condominio condominio { get; set; }

        public Appartamento appartamento { get; set; }

        
        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // Set the focus on the name entry so the o-s keyboard is shown
            nomeEntry.Focus();
        }

        void NomeButtonClicked(object sender, EventArgs args)
        {
            NavigationPage navPage = new NavigationPage(new ListaMarcaSerieModello(MarcaSerieModelloViewModel.ModalitaOperative.NomeRadiatore, this));
            Navigation.PushModalAsync(navPage);
        }
        
        public void setMarcaSerieModelloResult(MarcaSerieModelloViewModel.ModalitaOperative modalitaOperativa, CodiceDescrizione result)
        {
            // Results from other modes are ignored; only the name field is filled.
            if (modalitaOperativa == MarcaSerieModelloViewModel.ModalitaOperative.NomeRadiatore) 
                nomeEntry.Text = result.descrizione;
        }

        void SaveButtonClicked()
        {
            var nome = nomeEntry.Text;
            var larghezza = larghezzaEntry.Text;
            var altezza = altezzaEntry.Text;
            var profondità = profonditaEntry.Text;

            // A null name becomes empty, while null dimensions stay null and parse to 0 below.
            nome = nome?.Trim() ?? string.Empty;
            larghezza = larghezza?.Trim();
            altezza = altezza?.Trim();
            profondità = profondità?.Trim();

            try
            {
                Radiatore radiatore = new Radiatore(condominio, appartamento, nome);
                int inlarghezza = 0;
                int inaltezza = 0;
                int inprofondità = 0;
                // TryParse leaves 0 on failure, so " 60 " trimmed to "60" gives 60 while empty or
                // "abc" give 0 without an error.
                int.TryParse(larghezza, out inlarghezza);
                int.TryParse(altezza, out inaltezza);
                int.TryParse(profondità, out inprofondità);
                radiatore.larghezza = inlarghezza;
                radiatore.altezza = inaltezza;
                radiatore.profondita = inprofondità;
                condominio.sync();
                // The editor is pushed on the parent navigation, not this modal's, so it remains
                // after the pop below.
                parentNavigation.PushAsync(new EditRadiatore(condominio, appartamento, radiatore));
                Navigation.PopModalAsync();
            } catch(RadiatoriException e)
            { 
                // A RadiatoriException is shown as an alert and the modal stays open for
                // correction; other exceptions are not caught here.
                DisplayAlert("", e.Message, "OK");
                return;
            }
        }

        void AnnullaButtonClicked()
        {
            Navigation.PopModalAsync();
        }
    }
}
