using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using RilievoRadiatori.Core.Utils;
using Xamarin.Forms;

namespace Radiatori
{
    public partial class FileBrowser : MyContentPage
    {
        /// <summary>
        /// Root of the browser: apri offers no ".." entry here, so browsing never goes above it.
        /// </summary>
        string radice = Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

        public FileBrowser()
        {
            InitializeComponent();
            apri(radice);
        }

        // voci della lista: nome mostrato -> percorso
        void apri(string cartella)
        {
            Title = Path.GetFileName(cartella);
            List<KeyValuePair<string, string>> voci = new List<KeyValuePair<string, string>>();
            // Folders come first, then files, each group sorted by full path; folder labels get a
            // trailing "/".
            if (cartella != radice)
            {
                voci.Add(new KeyValuePair<string, string>("..", Path.GetDirectoryName(cartella)));
            }
            foreach (string d in Directory.GetDirectories(cartella).OrderBy(d => d))
            {
                voci.Add(new KeyValuePair<string, string>(Path.GetFileName(d) + "/", d));
            }
            foreach (string f in Directory.GetFiles(cartella).OrderBy(f => f))
            {
                voci.Add(new KeyValuePair<string, string>(Path.GetFileName(f), f));
            }
            listView.ItemsSource = voci;
        }

        async void OnItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Items are the pairs built by apri; Value holds the full path.
            string percorso = ((KeyValuePair<string, string>)e.Item).Value;
            if (Directory.Exists(percorso))
            {
                apri(percorso);
                return;
            }
            // Only a RadiatoriException is shown as an alert and keeps this page open; on success
            // the root list is refreshed and this page closed.
            try
            {
                importa(percorso);
            }
            catch (RadiatoriException ex)
            {
                await DisplayAlert("", ex.Message, "OK");
                return;
            }
            ((ListaCondomini)App.navigationPage.RootPage).Refresh();
            await Navigation.PopAsync();
        }

        // un file .M10 (zip) dell'esportazione MIMEVO: DatiCondominio.json, i report e le foto
        void importa(string file)
        {
            ZipFile zip = null;
            string nome = null;
            // Any failure opening the archive or reading "nome" from DatiCondominio.json leaves
            // nome null, which becomes the "not a MIMEVO export" error below.
            try
            {
                zip = new ZipFile(file);
                nome = (string)JObject.Parse(new StreamReader(zip.GetInputStream(zip.GetEntry("DatiCondominio.json"))).ReadToEnd())["nome"];
            }
            catch (Exception)
            {
            }
            // A null zip is allowed in a using statement; the archive is closed on every exit,
            // including the throws below.
            using (zip)
            {
                if (nome == null)
                {
                    throw new RadiatoriException("Il file selezionato non è un condominio esportato in formato MIMEVO");
                }
                // The name is checked against existing entries before anything is written, so a
                // refused import leaves storage untouched.
                foreach (Condominio c in Condominio.condomini())
                {
                    if (c.nome.Equals(nome))
                    {
                        throw new RadiatoriException("Esiste già un condominio con lo stesso nome");
                    }
                }
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
                foreach (ZipEntry entry in zip)
                {
                    // Log files are skipped. DatiCondominio.json is stored as "<nome>.json", every
                    // other entry under its own name; FileMode.Create overwrites same-named files.
                    if (!entry.Name.StartsWith(LogManager.logFilePrefix))
                    {
                        using (Stream output = storage.OpenFile(entry.Name == "DatiCondominio.json" ? nome + ".json" : entry.Name, FileMode.Create))
                        {
                            zip.GetInputStream(entry).CopyTo(output);
                        }
                    }
                }
            }
        }
    }
}
