/*
 * Page for editing one building and listing its apartments. The constructor fills the list from
 * edificio.appartamenti and binds the header to the page. It also wires toolbar commands that open
 * a NuovoAppartamento modal or delete the building. Selecting an apartment pushes an
 * EditAppartamento page, and each row's menu can delete or duplicate that apartment. Name edits
 * are passed to edificio.rename.
 */
using System;
using Xamarin.Forms;

namespace Radiatori
{
	public partial class EditEdificio : MyContentPage
	{
		public Condominio condominio { get; set; }
		public Edificio edificio { get; set; }
		public string nome { get; set; }

		public EditEdificio(Condominio condominio, Edificio edificio)
		{
			this.condominio = condominio;
			this.edificio = edificio;

			// Seeds the bindable nome property that NomeChanged passes to rename.
			this.nome = edificio.nome;


			BindingContext = this;

			InitializeComponent();

			listView.ItemsSource = edificio.appartamenti;


			headerLayout.BindingContext = this;

			newToolbarItem.Command = new Command(() =>
			{

				creaAppartamento();

			});

			deleteToolbarItem.Command = new Command(() =>
			{

				deleteEdificio();

			});

			nomeFileEntry.TextChanged += NomeChanged;
		}


		void creaAppartamento()
		{
			NuovoAppartamento pushViewController = new NuovoAppartamento(condominio, edificio);
			NavigationPage navi = new NavigationPage(pushViewController);
			// NuovoAppartamento pushes its EditAppartamento onto this navigation before closing
			// itself.
			pushViewController.parentNavigation = this.Navigation;
			this.Navigation.PushModalAsync(navi);
		}

		private async void deleteEdificio()
		{
			string action = await DisplayActionSheet("Sei sicuro ?", "Annulla", "Elimina", null);

			// Only the Elimina choice deletes; a null or Annulla result does nothing.
			if (action != null && action.Equals("Elimina"))
			{
				edificio.elimina(condominio);
				// Returns to the previous page once the building is removed.
				await Navigation.PopAsync();
			}
		}


		public void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Setting SelectedItem to null below fires this handler again with null, which is
			// ignored here.
			if (e.SelectedItem == null)
			{ return; }

			Appartamento appartamento = (Appartamento)e.SelectedItem;
			((ListView)sender).SelectedItem = null;

			EditAppartamento editAppartamento = new EditAppartamento(condominio, edificio, appartamento);
			editAppartamento.condominio = condominio;
			this.Navigation.PushAsync(editAppartamento);
		}

		public async void OnDelete(object sender, EventArgs e)
		{
			// The menu item's BindingContext is the apartment shown in its row.
			Appartamento appartamento = (Appartamento)((MenuItem)sender).BindingContext;

			string action = await DisplayActionSheet("Sei sicuro?", "Annulla", "Elimina", null);

			if (action != null && action.Equals("Elimina"))
			{
				appartamento.elimina(condominio, edificio);
			}
		}

		void OnDuplicate(object sender, EventArgs e)
		{
			Appartamento appartamento = (Appartamento)((MenuItem)sender).BindingContext;
			appartamento.duplica(condominio, edificio);
		}


		void NomeChanged(object sender, TextChangedEventArgs e)
		{
			try
			{
				// A RadiatoriException from the rename is shown as an alert instead of
				// propagating.
				edificio.rename(condominio, nome);
			}
			catch (RadiatoriException ee)
			{
				this.DisplayAlert("", ee.Message, "OK");
			}
		}


	}
}
