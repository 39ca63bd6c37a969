/*
 * Home page listing all condomini. It shows a loading view while the list loads, and offers
 * create, import, open, duplicate and delete. Opening a row pushes its edit page; creating uses a
 * modal page given this page's Navigation. Import opens a file browser only when storage
 * permission is granted.
 */
using Plugin.Media;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using RilievoRadiatori.Core.Utils;

namespace Radiatori
{
    public partial class ListaCondomini : MyContentPage
    {
        public ListaCondomini ()
		{
            InitializeComponent();

            loadCondomini();

            newToolbarItem.Command = new Command(() => newCondominio());
            importToolbarItem.Command = new Command(() => importCondominio());

        }

        /// <summary>
        /// Not awaited by the constructor, which wires the toolbar while loading continues. The 100
        /// ms delay yields before the synchronous condomini() call so the loading view can appear.
        /// </summary>
        async void loadCondomini()
        {
            loadingView.IsVisible = true;
            await Task.Delay(100);
            listView.ItemsSource = Condominio.condomini();
            loadingView.IsVisible = false;
        }

        /// <summary>
        /// Unlike the initial load, Refresh calls Condominio.loadCondomini() first and then
        /// reassigns ItemsSource, all synchronously.
        /// </summary>
        public void Refresh()
        {
            loadingView.IsVisible = true;
            Condominio.loadCondomini();
            listView.ItemsSource = Condominio.condomini();
            loadingView.IsVisible = false;
        }

        public void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing SelectedItem below re-raises this event with null, which returns here.
            if (e.SelectedItem == null)
            {
                return;
            }
            Condominio selectedCondominio = (Condominio)e.SelectedItem;
            ((ListView)sender).SelectedItem = null;
            Navigation.PushAsync(new EditCondominio(selectedCondominio));
        }

        void newCondominio()
        {
            NuovoCondominio pushViewController = new NuovoCondominio();
            NavigationPage navi = new NavigationPage(pushViewController);
            pushViewController.parentNavigation = Navigation;
            Navigation.PushModalAsync(navi);
        }

        void importCondominio()
        {
			if (PermissionsManager.CheckStorage())
			{
				Navigation.PushAsync(new FileBrowser());
			}
			else
			{
				DisplayAlert("", "Rilievo Radiatori non è autorizzata ad esplorare i file sul dispositivo, è necessario abilitare i permessi nelle impostazioni!", "OK");
			}
        }

        void NewCondominioButtonClicked(object sender, EventArgs args)
        {
            newCondominio();
        }

		/// <summary>
		/// Deletes only after the user picks Elimina. Dismissing the sheet (null) or choosing
		/// Annulla leaves the condominio untouched.
		/// </summary>
		async void OnDelete(object sender, EventArgs e)
		{
            MenuItem mi = ((MenuItem)sender);
            Condominio elem = (Condominio)mi.BindingContext;
            var action = await DisplayActionSheet("Sei sicuro di voler eliminare il condominio " + elem.nome + "?\nQuesta azione è irreversibile.", "Annulla", "Elimina");
            if ((action != null) && (action.Equals("Elimina")))
            {
                elem.elimina();
            }
        }

		/// <summary>
		/// Duplicates immediately, with no confirmation.
		/// </summary>
		void OnDuplicate(object sender, EventArgs args)
		{
			MenuItem mi = ((MenuItem)sender);
			Condominio elem = (Condominio)mi.BindingContext;
			elem.duplica();
		}

    }
}
