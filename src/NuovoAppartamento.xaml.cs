/*
 * Modal form that creates an apartment inside a building. On save, it trims the text fields and
 * constructs the Appartamento, copying the remaining fields onto it before syncing the
 * condominium. It then pushes an EditAppartamento page onto the parent stack and closes itself.
 * parentNavigation must be set by the caller before save runs.
 */
using System;
using Xamarin.Forms;

namespace Radiatori
{
	public partial class NuovoAppartamento : MyContentPage
	{
		public INavigation parentNavigation { get; set; }
		public Condominio condominio { get; set; }
		public Edificio edificio { get; set; }

		public NuovoAppartamento(Condominio condominio, Edificio edificio)
		{
			this.condominio = condominio;
			this.edificio = edificio;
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
			// Puts the cursor in the name entry as soon as the form shows.
			nomeFileEntry.Focus();

		}


		void SaveButtonClicked()
		{
			string nome = nomeFileEntry.Text;
			string scala = scalaEntry.Text;
			string piano = pianoEntry.Text;
			string occupante = occupanteEntry.Text;
			string telefono = telefonoEntry.Text;
			DateTime data = dataEntry.Date;

			// A null entry becomes an empty string, and whitespace is trimmed: "  3B " is saved as
			// "3B".
			nome = nome != null ? nome.Trim() : string.Empty;
			scala = scala != null ? scala.Trim() : string.Empty;
			piano = piano != null ? piano.Trim() : string.Empty;
			occupante = occupante != null ? occupante.Trim() : string.Empty;
			telefono = telefono != null ? telefono.Trim() : string.Empty;


			try
			{
				// If the constructor throws a RadiatoriException, nothing is synced and the modal
				// stays open with an alert.
				Appartamento appartamento = new Appartamento(condominio, edificio, nome);
				appartamento.scala = scala;
				appartamento.piano = piano;
				appartamento.occupante = occupante;
				appartamento.telefono = telefono;
				appartamento.dataRilievo = data;
				condominio.sync();
				// Pushing onto the parent stack before popping the modal leaves the user on the
				// new apartment's edit page.
				parentNavigation.PushAsync(new EditAppartamento(condominio, edificio, appartamento));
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
