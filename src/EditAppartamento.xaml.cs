/*
 * Page for editing one apartment and listing its radiators. The constructor binds the header to
 * the page, fills the list from appartamento.radiatori, and wires the toolbar commands for adding
 * a radiator and deleting the apartment. Name edits go through appartamento.rename, while the
 * other field edits call condominio.sync. The page also watches the app-wide navigation page's
 * Popped event, both to refresh the list and to detach itself.
 */
using System;
using Xamarin.Forms;

namespace Radiatori
{
	public partial class EditAppartamento : MyContentPage
	{
		public Condominio condominio { get; set; }
		public Edificio edificio { get; set; }
		public Appartamento appartamento { get; set; }
		public string nome { get; set; }

		public EditAppartamento(Condominio condominio, Edificio edificio, Appartamento appartamento)
		{
			this.condominio = condominio;
			this.edificio = edificio;
			this.appartamento = appartamento;

			// Copies the current name into the bindable nome property, which is what the rename
			// handler reads.
			this.nome = appartamento.nome;



			BindingContext = this;

			InitializeComponent();
			listView.ItemsSource = appartamento.radiatori;

			headerLayout.BindingContext = this;

			newToolbarItem.Command = new Command(() =>
			{

				nuovoRadiatore();

			});

			deleteToolbarItem.Command = new Command(() =>
			{

				deleteAppartamento();

			});

			// Only the name entry goes through rename; the other fields just trigger a sync.
			nomeFileEntry.TextChanged += NomeAppartamentoChanged;

			scalaEntry.TextChanged += DatiAppartamentoChanged;
			pianoEntry.TextChanged += DatiAppartamentoChanged;
			occupanteEntry.TextChanged += DatiAppartamentoChanged;
			dataEntry.DateSelected += DatiAppartamentoChanged;

			// The handler is detached in OnPagePopped once this page itself is popped.
			App.navigationPage.Popped += OnPagePopped;
		}


		void OnPagePopped(object s, NavigationEventArgs e)
		{
			if (e.Page == this)
			{
				App.navigationPage.Popped -= OnPagePopped;
			}
			else if (e.Page is EditRadiatore)
			{
				// Clearing and reassigning the source makes the list rebuild its rows from the
				// radiators as an EditRadiatore page left them.
				listView.ItemsSource = null;
				listView.ItemsSource = appartamento.radiatori;
			}
		}


		void NomeAppartamentoChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				// Reads the nome property rather than the event's text; a RadiatoriException
				// raised by the rename is shown as an alert.
				appartamento.rename(condominio, edificio, nome);
			}
			catch (RadiatoriException ee)
			{
				this.DisplayAlert("", ee.Message, "OK");
			}
		}


		void DatiAppartamentoChanged(object sender, TextChangedEventArgs e)
		{
			condominio.sync();
		}


		/// <summary>
		/// Second overload because DateSelected passes DateChangedEventArgs.
		/// </summary>
		void DatiAppartamentoChanged(object sender, DateChangedEventArgs e)
		{
			condominio.sync();
		}


		private async void deleteAppartamento()
		{
			string action = await DisplayActionSheet("Sei sicuro ?", "Annulla", "Elimina", null);

			// Only the destructive button's text proceeds; Annulla or dismissing the sheet leaves
			// the apartment in place.
			if (action != null && action.Equals("Elimina"))
			{
				appartamento.elimina(condominio, edificio);
				await Navigation.PopAsync();
			}
		}



		public void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Deselecting the row below re-enters this handler with a null item, which returns
			// here.
			if (e.SelectedItem == null)
			{ return; }

			Radiatore radiatore = (Radiatore)e.SelectedItem;

			((ListView)sender).SelectedItem = null;

			this.Navigation.PushAsync(new EditRadiatore(condominio, appartamento, radiatore));

		}



		private void nuovoRadiatore()
		{
			NuovoRadiatore pushViewController = new NuovoRadiatore(condominio, appartamento);
			// The modal runs inside its own NavigationPage and is handed this page's navigation.
			NavigationPage navi = new NavigationPage(pushViewController);
			pushViewController.parentNavigation = this.Navigation;
			this.Navigation.PushModalAsync(navi);
		}



		public async void OnDelete(object sender, EventArgs e)
		{
			Radiatore radiatore = (Radiatore)((MenuItem)sender).BindingContext;

			string action = await DisplayActionSheet("Sei sicuro?", "Annulla", "Elimina", null);

			if (action != null && action.Equals("Elimina"))
			{
				radiatore.elimina(condominio, appartamento);
			}
		}

		void OnDuplicate(object sender, EventArgs e)
		{
			Radiatore radiatore = (Radiatore)((MenuItem)sender).BindingContext;
			radiatore.duplica(condominio, appartamento);
		}
	}
}
