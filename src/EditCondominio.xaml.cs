/*
 * Shows one condominio for editing, with its edifici in a list, and drives the actions on it:
 * opening settings, editing the default radiatore, adding, editing, duplicating or deleting an
 * edificio, exporting by email, and deleting the condominio. The page is its own binding context,
 * so XAML bindings read its condominio and nome properties. Toolbar commands and entry TextChanged
 * handlers are wired in the constructor after InitializeComponent. Each text change renames the
 * condominio or calls sync on it, and every confirmation dialog treats a null answer as a cancel.
 */
using Android;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System;
using System.IO.IsolatedStorage;
using RilievoRadiatori.Core.Utils;

namespace Radiatori
{
    public partial class EditCondominio : MyContentPage
    {
        #region Properties

        public Condominio condominio { get; set; }
        public string nome { get; set; }

        #endregion


		#region Init

		/// <summary>
		/// The named controls exist only after InitializeComponent, so commands, handlers and
		/// ItemsSource are attached after that call. BindingContext is set before it, so bindings
		/// resolve against this page.
		/// </summary>
		public EditCondominio (Condominio condominio)
		{
            this.condominio = condominio;
            nome = condominio.nome;
            BindingContext = this;
            
			InitializeComponent ();

            listView.ItemsSource = condominio.edifici;

            headerLayout.BindingContext = this;

            defaultToolbarItem.Command = new Command(() => radiatoreDiDefault());
            settingsToolbarItem.Command = new Command(() => impostazioni());
            newToolbarItem.Command = new Command(() => creaEdificio());
            sendToolbarItem.Command = new Command(() => sendCondominio());
            deleteToolbarItem.Command = new Command(() => deleteCondominio());

            nomeFileEntry.TextChanged += NomeCondominioChanged;
            indirizzoEntry.TextChanged += DatiCondominioChanged;
            civicoEntry.TextChanged += DatiCondominioChanged;
            comuneEntry.TextChanged += DatiCondominioChanged;
            provinciaEntry.TextChanged += DatiCondominioChanged;
            capEntry.TextChanged += DatiCondominioChanged;
        }

        void impostazioni()
        {
            Navigation.PushAsync(new Impostazioni(condominio));
        }

        /// <summary>
        /// The default radiatore is created lazily, only the first time, with both lock flags set.
        /// Later calls reuse the stored instance unchanged and open it for editing with no
        /// appartamento.
        /// </summary>
        void radiatoreDiDefault()
        {
            if (condominio.radiatoreDefault == null)
            {
                condominio.radiatoreDefault = new Radiatore(condominio, (Appartamento)null, "Default");
                condominio.radiatoreDefault.detentoreBloccato = true;
                condominio.radiatoreDefault.tubazioneRitornoBloccati = true;
            }
            Navigation.PushAsync(new EditRadiatore(condominio, null, condominio.radiatoreDefault));
        }
        
        /// <summary>
        /// The new-edificio page is wrapped in its own NavigationPage and shown modally. It is
        /// given this page's Navigation as parentNavigation so it can reach the stack underneath.
        /// </summary>
        void creaEdificio()
        {
            NuovoEdificio pushViewController = new NuovoEdificio(condominio);
            NavigationPage navi = new NavigationPage(pushViewController);
            pushViewController.parentNavigation = Navigation;
            Navigation.PushModalAsync(navi);
        }

       /// <summary>
       /// Requires storage permission, then asks for MIMEVO or CSV and, only when attachments have
       /// a nonzero size, whether to include images. The export file is then sent by email and
       /// deleted if flagged.
       /// </summary>
       async void sendCondominio()
        {
            if (! PermissionsManager.CheckStorage())
            {
                await DisplayAlert("", "Rilievo Radiatori non è autorizzata ad archiviare i file, è necessario abilitare i permessi nelle impostazioni!", "OK");
                return;
            }

            string action = await DisplayActionSheet("Desideri esportare in formato MIMEVO o CSV ?", "Annulla", null, "MIMEVO", "CSV");
            if ((action == null) || (action.Equals("Annulla")))
            {
                return;
            }

            bool isCsvExportFormat = action.Equals("CSV");

            bool images = false;
            string message = null;
            long attachmentSize = condominio.sizeOfAttachments();
            // Size is shown in KB, switching to MB above 1024 KB: 512000 bytes gives "500.0 KB",
            // 3145728 bytes gives 3072 KB and then "3.0 MB".
            if (attachmentSize > 0)
            {
                string size = "KB";
                var dim = attachmentSize / 1024.0;
				if (dim > 1024)
				{
					size = "MB";
					dim /= 1024.0;
				}
                string question = "Il peso delle immagini è di " + dim.ToString("N1") + " " + size + ". Sei sicuro di volerle allegare?";
                action = await DisplayActionSheet(question, "NO", null, "SI");
                // Dismissing the sheet (null) or choosing NO leaves images false, and only SI
                // attaches them. With no attachments the question is skipped and images stays
                // false.
                if ((action != null) && (!action.Equals("NO")))
                {
                    images = true;
                }
            }

            try
            {
                var storage = IsolatedStorageFile.GetUserStoreForApplication();

                string subject = "Rilievo Radiatori - Invio dati codominio " + condominio.nome;
                string body = "In allegato i dati relativi al condominio " + condominio.nome + ", rilevati con Rilievo Radiatori.";

                bool isNeedingCleanup = false;
                string fileName, contentType;
                // streamForEmail reports the file name inside the application's isolated store,
                // its content type and whether the file must be removed after sending. The file is
                // then opened read-only from that store.
                condominio.streamForEmail(isCsvExportFormat, images, out fileName, out contentType, out isNeedingCleanup);

                using var stream = storage.OpenFile(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                Emailer.sendEmail(null, null, subject, body, stream, fileName, contentType);
                if (isNeedingCleanup)
                {
                    // The stream is closed before DeleteFile so the file is no longer held open
                    // when it is removed. The using declaration would otherwise close it only at
                    // the end of the block.
                    stream.Dispose();
                    storage.DeleteFile(fileName);
                }
            }
            catch (RadiatoriException e)
            {
                message = e.Message;
            }
            // Only a RadiatoriException is turned into a message, shown after the try block. Other
            // exceptions are not caught here.
            if (message != null)
            {
                await DisplayAlert("", message, "OK");
            }
        }

        async void deleteCondominio()
        {
            string action = await DisplayActionSheet("Sei sicuro ?", "Annulla", "Elimina");
            if ((action != null) && (action.Equals("Elimina")))
            {
                condominio.elimina();
                await Navigation.PopAsync();
            }
        }
        #endregion


        #region Behaviours
		public void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Setting SelectedItem back to null below raises this event again with a null item,
			// which this guard ignores. Clearing the selection lets the same row be tapped again.
			if (e.SelectedItem == null)
			{
				return;
			}
			Edificio selectedEdificio = (Edificio)e.SelectedItem;
			((ListView)sender).SelectedItem = null;
			Navigation.PushAsync(new EditEdificio(condominio, selectedEdificio));
		}

        async void OnDelete(object sender, EventArgs e)
        {
            MenuItem mi = ((MenuItem)sender);
            Edificio edificio = (Edificio)mi.BindingContext;
            var action = await DisplayActionSheet("Sei sicuro?", "Annulla", "Elimina");
            if ((action != null) && (action.Equals("Elimina")))
            {
                edificio.elimina(condominio);
            }
        }

        void OnDuplicate(object sender, EventArgs e)
        {
            MenuItem mi = ((MenuItem)sender);
            Edificio edificio = (Edificio)mi.BindingContext;
            edificio.duplica(condominio);
        }

        /// <summary>
        /// Passes the page's nome property, not e.NewTextValue, to rename. A RadiatoriException
        /// from rename is shown as an alert without being awaited.
        /// </summary>
        void NomeCondominioChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                condominio.rename(nome);
            }
            catch (RadiatoriException f)
            {
                DisplayAlert("", f.Message, "OK");
            }
        }

        /// <summary>
        /// Copies nothing from the entries itself. It only calls sync, once per text change in any
        /// of the five address fields.
        /// </summary>
        void DatiCondominioChanged(object sender, TextChangedEventArgs e)
        {
            condominio.sync();
        }
        #endregion
    }
}
