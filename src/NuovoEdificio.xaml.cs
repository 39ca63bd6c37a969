/*
 * Modal form that creates a building in a condominium from a trimmed name. It then opens
 * EditEdificio on the parent navigation and closes itself.
 */
using System;
using Xamarin.Forms;

namespace Radiatori
{
	public partial class NuovoEdificio : MyContentPage
	{
		public INavigation parentNavigation { get; set; }
		public Condominio condominio { get; set; }

		public NuovoEdificio(Condominio condominio)
		{
			this.condominio = condominio;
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
			string nome = nomeFileEntry.Text != null ? nomeFileEntry.Text.Trim() : string.Empty;

			try
			{
				// A RadiatoriException from the constructor leaves the modal open and shows an
				// alert.
				Edificio edificio = new Edificio(condominio, nome);
				// parentNavigation must be assigned by the opener before this runs.
				parentNavigation.PushAsync(new EditEdificio(condominio, edificio));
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
