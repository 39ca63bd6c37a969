/*
 * Modal form that creates a condominium from its name and address fields. On save it syncs the new
 * condominium, pushes its EditCondominio page onto parentNavigation and closes itself.
 */
using System;



using Xamarin.Forms;

namespace Radiatori
{
	public partial class NuovoCondominio : MyContentPage
	{
		public INavigation parentNavigation { get; set; }

		public NuovoCondominio()
		{
			InitializeComponent();
			saveToolbarItem.Command = new Command(() =>
			{

				SaveButtonClicked();

			});

			cancelToolbarItem.Command = new Command(() =>
			{

				AnnullaButtonClicked();

			});


		}


		protected override void OnAppearing()
		{
			base.OnAppearing();
			nomeFileEntry.Focus();

		}


		void SaveButtonClicked()
		{
			// Only the name is trimmed and turned from null into an empty string; the address
			// fields are stored exactly as the entries return them.
			string nome = nomeFileEntry.Text != null ? nomeFileEntry.Text.Trim() : string.Empty;
			string indirizzo = indirizzoEntry.Text;
			string civico = civicoEntry.Text;
			string comune = comuneEntry.Text;
			string provincia = provinciaEntry.Text;
			string cap = capEntry.Text;


			try
			{
				Condominio condominio = new Condominio(nome, true);
				condominio.indirizzo = indirizzo;
				condominio.civico = civico;
				condominio.comune = comune;
				condominio.provincia = provincia;
				condominio.cap = cap;
				// This is reached only if the constructor did not throw; a RadiatoriException
				// keeps the form open and shows its message.
				condominio.sync();
				parentNavigation.PushAsync(new EditCondominio(condominio));
				Navigation.PopModalAsync();
			}
			catch (RadiatoriException e)
			{
				this.DisplayAlert("", e.Message, "OK");

			}
		}

		void AnnullaButtonClicked()
		{
			Navigation.PopModalAsync();

		}
	}
}
