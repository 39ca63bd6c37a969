/*
 * Lets the user attach photos to a radiator from the camera or the gallery, and shows every stored
 * photo with its own delete button. The constructor rebuilds the grid from the file names in
 * radiatore.foto, which it reads from the application's isolated storage. It then wires three
 * commands: Choice decides between camera and gallery based on what the device supports and runs
 * one of the other two, and both of those pass their result to OnPhotoReceived. That method scales
 * the image to 800 pixels on its longer side, saves it under a timestamp name, appends the name to
 * radiatore.foto, adds it to the grid and syncs the condominio. Each photo takes two grid rows,
 * image then button, and Delete_ClickedAsync relies on that layout to map a button back to its
 * list index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.IsolatedStorage;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using RilievoRadiatori.Core.Utils;

namespace Radiatori
{
    public partial class EditRadiatoreDatiFoto : PrevNextContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Radiator being edited; its foto list holds isolated-storage file names, and list
        /// position k corresponds to grid rows 2k and 2k+1.
        /// </summary>
        public Radiatore radiatore { get; set; }
        public Condominio condominio { get; set; }
        public Appartamento appartamento { get; set; }
        public ICommand Choice { private set; get; }
        public ICommand Delete { private set; get; }
        public ICommand FromGallery { private set; get; }
        public ICommand FromCamera { private set; get; }

        public EditRadiatoreDatiFoto(Condominio condominio, Appartamento appartamento, Radiatore radiatore)
        {

            InitializeComponent();

            this.condominio = condominio;
            this.appartamento = appartamento;
            this.radiatore = radiatore;

            Icon = "tb_icon_foto.png";

            // An exception while reading storage is logged and stops the loop, so photos after the
            // failing one are not added.
            if (radiatore.foto != null)
            {
                try
                {
                    IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();

                    for (int i = 0; i < radiatore.foto.Count; i++)
                    {
                        this.AddImageToGrid(i, storage);
                    }
                }
                catch (Exception e)
                {
                    LogManager.AddRow("EditRadiatoreDatiFoto error: " + e.Message);
                }
            }

            // Refuses with an alert unless a camera exists, capture is supported, and both the
            // camera and storage permission checks pass.
            this.FromCamera = new Command(async () =>
            {
                if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported
                        || !PermissionsManager.CheckCamera() || !PermissionsManager.CheckStorage())
                {
                    await DisplayAlert("", "Rilievo Radiatori non è autorizzata a scattare e/o ad archiviare fotografie, è necessario abilitare i permessi nelle impostazioni!", "OK");
                }
                else
                {
                    // With salvaFotoInGalleria set, the shot is also saved to the device album
                    // under a folder named after the condominio, as
                    // apartment_radiator_milliseconds; slashes in names are replaced so they are
                    // not read as path separators.
                    if (condominio.salvaFotoInGalleria)
                    {
                        DateTime d = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                        Int64 currentDateMilliseconds = (Int64)(DateTime.UtcNow - d).TotalMilliseconds;

                        MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
                        {
                            Directory = condominio.nome,
                            Name = ((appartamento != null ? appartamento.nome + "_" : "") + radiatore.nome + "_" + currentDateMilliseconds).Replace("/", "_"),
                            SaveToAlbum = true
                        });

                        OnPhotoReceived(file);
                    }
                    else
                    {
                        MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions() { });
                        OnPhotoReceived(file);
                    }
                }
            });

            this.FromGallery = new Command(async () =>
            {
                if (!CrossMedia.Current.IsPickPhotoSupported || !PermissionsManager.CheckStorage())
                {
                    await DisplayAlert("", "Rilievo Radiatori non è autorizzata ad accedere alle immagini archiviate, è necessario abilitare i permessi nelle impostazioni!", "OK");
                }
                else
                {
                    // OnPhotoReceived ignores a null result, so a cancelled pick does nothing.
                    MediaFile file = await CrossMedia.Current.PickPhotoAsync();
                    OnPhotoReceived(file);
                }
            });

            this.Choice = new Command(async () =>
            {
                // The media plugin is initialized before its support flags are read.
                await CrossMedia.Current.Initialize();

                if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported &&
                    CrossMedia.Current.IsPickPhotoSupported)
                {
                    // Cancelling returns "Annulla" or null, and neither matches a branch, so
                    // nothing happens.
                    string action = await DisplayActionSheet(null, "Annulla", null, "Scatta una foto", "Scegli una foto");

                    if (action != null)
                    {
                        if (action.Equals("Scatta una foto"))
                        {
                            this.FromCamera.Execute(null);
                        }
                        else if (action.Equals("Scegli una foto"))
                        {
                            this.FromGallery.Execute(null);
                        }
                    }
                }
                else if (CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported)
                {
                    this.FromCamera.Execute(null);
                }
                else if (CrossMedia.Current.IsPickPhotoSupported)
                {
                    this.FromGallery.Execute(null);
                }
                else
                {
                    await DisplayAlert("", "Questo dispositivo non dispone né di fotocamera né di galleria fotografica", "OK");
                }
            });

            // Bindings in the XAML resolve against the page's own properties and commands.
            BindingContext = this;
        }

        public void OnPagePopped()
		{
		}

        /// <summary>
        /// Appends two Auto rows at the bottom, image then delete button, so the grid only matches
        /// the list if photos are added in list order.
        /// </summary>
        private void AddImageToGrid(int index, IsolatedStorageFile storage)
        {
            Image image = new Image()
            {
                Aspect = Aspect.AspectFit,
                WidthRequest = 600,
                HeightRequest = 600,
                VerticalOptions = LayoutOptions.FillAndExpand};

            // A missing file leaves the image empty, but the button is still added so the row
            // pairing stays aligned.
            if (storage.FileExists(radiatore.foto[index]))
            {
                IsolatedStorageFileStream imageStream = storage.OpenFile(radiatore.foto[index], FileMode.Open);

                image.Source = ImageSource.FromStream(() => { return imageStream; });
            }

            Button deleteButton = new Button { Text = "Elimina immagine" };
            deleteButton.Clicked += Delete_ClickedAsync;

            if (photoGridEntry.RowDefinitions == null)
            {
                photoGridEntry.RowDefinitions = new RowDefinitionCollection();
            }

            photoGridEntry.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            photoGridEntry.Children.Add(image, 0, photoGridEntry.RowDefinitions.Count - 1);

            photoGridEntry.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });
            photoGridEntry.Children.Add(deleteButton, 0, photoGridEntry.RowDefinitions.Count - 1);
        }

        private async void Delete_ClickedAsync(object sender, EventArgs e)
        {
            // Buttons sit in odd rows 2k+1, so integer division recovers k; for example, row 3
            // divided by 2 gives index 1.
            int index = Grid.GetRow((Button)sender) / 2;

            string action = await DisplayActionSheet("Sei sicuro ?", "Annulla", "Elimina");

            if (action != null && action.Equals("Elimina"))
            {
                // The name is taken before RemoveAt so the condominio can delete the stored file,
                // and sync then persists the shorter list.
                string value = radiatore.foto[index];
                radiatore.foto.RemoveAt(index);
                condominio.eliminaFoto(value);
                condominio.sync();

                // Works on a snapshot and assumes Children keeps insertion order, so the image is
                // at position 2k and the button at 2k+1.
                IList<View> lstViews = photoGridEntry.Children.ToList();

                photoGridEntry.Children.Remove(lstViews[index * 2 + 1]);
                photoGridEntry.Children.Remove(lstViews[index * 2]);

                lstViews = photoGridEntry.Children.ToList();

                // Later photos move up two rows; after deleting index 1, the views in rows 4 and 5
                // go to rows 2 and 3, keeping the row/2 mapping valid.
                foreach(View child in lstViews.Where(child => Grid.GetRow(child) > index * 2 + 1))
                {
                    int newRowPos = Grid.GetRow(child) - 2;
                    Grid.SetRow(child, newRowPos);
                }

                // All rows are Auto, so removing the last two definitions has the same effect as
                // removing the freed ones.
                photoGridEntry.RowDefinitions.RemoveAt(photoGridEntry.RowDefinitions.Count - 1);
                photoGridEntry.RowDefinitions.RemoveAt(photoGridEntry.RowDefinitions.Count - 1);
            }
        }

        private void OnPhotoReceived(MediaFile file)
        {
            if (file != null)
            {
                IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();

                String path = file.Path;

                String fileName = Path.GetFileName(file.Path);

                String ext = Path.GetExtension(fileName);

                DateTime d = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                Int64 currentDateMilliseconds = (Int64)(DateTime.UtcNow - d).TotalMilliseconds;

                // The stored name is milliseconds since the Unix epoch plus the original
                // extension, which keeps names distinct between photos taken at different moments.
                fileName = currentDateMilliseconds + ext;

                MemoryStream input = new MemoryStream();
                // All bytes are copied into memory first, because the media file is then disposed
                // and deleted from its returned path.
                using (Stream mediaStream = file.GetStream()) mediaStream.CopyTo(input);

                byte[] datas = input.ToArray();

                input.Close();

                file.Dispose();

                File.Delete(path);

                Size size = ImageResizer.ImageSize(datas);

                // Keeps the aspect ratio: 4000x3000 gives a ratio of 1.333, so the result is
                // 800x600; 3000x4000 gives 0.75, so height 800 and width 600.
                double imgRatio = size.Width / size.Height;

                if(size.Width >= size.Height)
                {
                    size.Width = 800;

                    size.Height = (int)(size.Width / imgRatio);
                }
                else
                {
                    size.Height = 800;

                    size.Width = (int)(size.Height * imgRatio);
                }

                datas = ImageResizer.ResizeImage(datas, size.Width, size.Height);
                          
                // A null result stops the method before anything is written or added to the list.
                if (datas == null)
                {
                    DisplayAlert("", "Si è verificato un errore durante il salvataggio dell'immagine", "OK");
                    return;
                }

                input = new MemoryStream(datas);

                // FileMode.Create overwrites any existing file with the same timestamp name.
                IsolatedStorageFileStream output = storage.OpenFile(fileName, FileMode.Create);

                input.CopyTo(output);

                output.Close();
                input.Close();

                if (radiatore.foto == null)
                {
                    // The list is created on the first photo for a radiator that had none.
                    radiatore.foto = new List<string>();
                }
                radiatore.foto.Add(fileName);

                // Count - 1 is the index of the name just appended, so the new grid rows line up
                // with it.
                this.AddImageToGrid(radiatore.foto.Count - 1, storage);

                condominio.sync();
            }
        }

    }
}
