/*
 * Edits the heat cost allocator data of one radiator: the install type, position and side picked
 * from action sheets, plus the numeric distance and height entries. The three model objects come
 * in through the constructor, and the page binds to itself. Each change is written straight into
 * radiatore.ripartitore and then condominio.sync() is called. For the enum choices, the diagram is
 * also rebuilt through SetImageSource, which publishes it via the ImageSource property. The
 * wall-mount grid stays in the layout only while the install type is InstallazioneSuParete.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.ComponentModel;
using RilievoRadiatori.Core.Utils;

namespace Radiatori
{
    public partial class EditRadiatoreDatiRipartitore : PrevNextContentPage, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for ImageSource; it is only set through the property, so every change
        /// raises PropertyChanged.
        /// </summary>
        ImageSource _imageSource;

        /// <summary>
        /// The model objects passed in by the caller; the handlers write into them directly and
        /// persist through condominio.sync().
        /// </summary>
        public Radiatore radiatore { get; set; }
        public Condominio condominio { get; set; }
        public Appartamento appartamento { get; set; }

        public EditRadiatoreDatiRipartitore (Condominio condominio, Appartamento appartamento, Radiatore radiatore)
		{
            this.condominio = condominio;
            this.appartamento = appartamento;
            this.radiatore = radiatore;

            this.Icon = "tb_icon_ripartitore.png";

            // InitializeComponent must run before the named entries and containerEntry are used
            // below, since it creates them.
            InitializeComponent ();

            // Binding to the page itself lets XAML bindings resolve against these properties and
            // ImageSource.
            this.BindingContext = this;

            // For direct mount the wall grid is taken out and the wall-only fields are reset to
            // Unset and 0, so a record loaded in that state does not show leftover wall data.
            switch (radiatore.ripartitore.tipoInstallazione)
            {
                case Ripartitore.TipiInstallazione.InstallazioneDirettaSuRadiatore:
                    containerEntry.Children.Remove(installazioneSuPareteAdiacenteGridEntry);

                    radiatore.ripartitore.posizioneInstallazione = Ripartitore.PosizioniInstallazione.Unset;
                    radiatore.ripartitore.latoInstallazione = Ripartitore.LatiInstallazione.Unset;
                    radiatore.ripartitore.distanzaDaRadiatore = 0;
                    radiatore.ripartitore.altezzaDaTerra = 0;
                    break;
                    
                // Wall mount keeps the grid as laid out in XAML.
                case Ripartitore.TipiInstallazione.InstallazioneSuParete:
                    break;
            }

            // The entries show titles mapped from the enum values; Unset values go through the
            // same mapping.
            this.tipoInstallazioneRipartitoreEntry.Text = EnumUtils.titleForItem<Ripartitore.TipiInstallazione>(radiatore.ripartitore.tipoInstallazione);
            this.posizioneInstallazioneRipartitoreEntry.Text = EnumUtils.titleForItem<Ripartitore.PosizioniInstallazione>(radiatore.ripartitore.posizioneInstallazione);
            this.latoInstallazioneRipartitoreEntry.Text = EnumUtils.titleForItem<Ripartitore.LatiInstallazione>(radiatore.ripartitore.latoInstallazione);
            
            // The same empty-value helpers are applied to the three numeric entries on load and
            // again on each Completed event.
            CheckEmptyValue(this.distanzaRipartitoreDaRadiatoreEntry);
            CheckEmptyValue(this.altezzaRipartitoreDaTerraEntry);
            CheckEmptyValue(this.altezzaPosizioneSuRadiatoreEntry);

            this.distanzaRipartitoreDaRadiatoreEntry.Completed += CheckSetEmptyValue;
            this.altezzaRipartitoreDaTerraEntry.Completed += CheckSetEmptyValue;
            this.altezzaPosizioneSuRadiatoreEntry.Completed += CheckSetEmptyValue;

            // Every text change in these five entries persists the whole condominio, so each
            // keystroke triggers a sync.
            this.tipoRadiatoreSecondoManualeCostruttoreEntry.TextChanged += DatiRadiatoreChanged;
            this.numeroDiSerieEntry.TextChanged += DatiRadiatoreChanged;
            this.distanzaRipartitoreDaRadiatoreEntry.TextChanged += DatiRadiatoreChanged;
            this.altezzaRipartitoreDaTerraEntry.TextChanged += DatiRadiatoreChanged;
            this.altezzaPosizioneSuRadiatoreEntry.TextChanged += DatiRadiatoreChanged;

            SetImageSource();
        }

        /// <summary>
        /// Lets the user pick the install type; a pick equal to the current type changes nothing
        /// and does not sync.
        /// </summary>
        async void TipoInstallazioneRipartitoreClicked(object sender, EventArgs args)
        {
            string titleString = await DisplayActionSheet("Seleziona il tipo di installazione:", "Annulla", null, EnumUtils.allTitlesForItem<Ripartitore.TipiInstallazione>());

            // A null result ends the handler without touching the model.
            if (titleString == null) return;

            try
            {
                var tipiInstallazione = EnumUtils.itemForTitle<Ripartitore.TipiInstallazione>(titleString);

                // Only a real change of type resets the dependent fields, so re-picking the same
                // type keeps the entered position, side and measures.
                if(tipiInstallazione != radiatore.ripartitore.tipoInstallazione)
                {
                    radiatore.ripartitore.tipoInstallazione = tipiInstallazione;
                    tipoInstallazioneRipartitoreEntry.Text = titleString;
                    
                    // The grid is removed first whatever the new type, so the Insert below never
                    // adds it twice; removing a child that is not present has no effect.
                    containerEntry.Children.Remove(installazioneSuPareteAdiacenteGridEntry);
                    
                    switch (tipiInstallazione)
                    {
                        // Switching to direct mount clears the wall fields in the model and blanks
                        // or resets their entries.
                        case Ripartitore.TipiInstallazione.InstallazioneDirettaSuRadiatore:

                            radiatore.ripartitore.posizioneInstallazione = Ripartitore.PosizioniInstallazione.Unset;
                            radiatore.ripartitore.latoInstallazione = Ripartitore.LatiInstallazione.Unset;
                            radiatore.ripartitore.distanzaDaRadiatore = 0;
                            radiatore.ripartitore.altezzaDaTerra = 0;

                            posizioneInstallazioneRipartitoreEntry.Text = EnumUtils.titleForItem<Ripartitore.PosizioniInstallazione>(radiatore.ripartitore.posizioneInstallazione);
                            latoInstallazioneRipartitoreEntry.Text = EnumUtils.titleForItem<Ripartitore.LatiInstallazione>(radiatore.ripartitore.latoInstallazione);
                            distanzaRipartitoreDaRadiatoreEntry.Text = "";
                            altezzaRipartitoreDaTerraEntry.Text = "";

                            break;
                        
                        // Switching to wall mount sets the defaults PareteRadiatore and sx, so
                        // SetImageSource at once finds a picture
                        // (ripartitoreSuPareteRadiatoreSX.PNG).
                        case Ripartitore.TipiInstallazione.InstallazioneSuParete:

                            radiatore.ripartitore.posizioneInstallazione = Ripartitore.PosizioniInstallazione.PareteRadiatore;
                            radiatore.ripartitore.latoInstallazione = Ripartitore.LatiInstallazione.sx;

                            posizioneInstallazioneRipartitoreEntry.Text = EnumUtils.titleForItem<Ripartitore.PosizioniInstallazione>(radiatore.ripartitore.posizioneInstallazione);
                            latoInstallazioneRipartitoreEntry.Text = EnumUtils.titleForItem<Ripartitore.LatiInstallazione>(radiatore.ripartitore.latoInstallazione);

                            // Index 2 puts the grid back as the third child of containerEntry,
                            // which needs at least two children for this to work.
                            containerEntry.Children.Insert(2, installazioneSuPareteAdiacenteGridEntry);

                            break;
                    }

                    // Persists the new type and its reset fields, then redraws the diagram.
                    this.condominio.sync();
                    SetImageSource();
                }
            }
            catch (FormatException e)
            {
                // A FormatException from the title lookup is logged, and nothing is changed
                // because the lookup runs before any assignment.
                LogManager.AddRow("TipoInstallazioneRipartitoreClicked error: "+e.Message);
            }
        }

        /// <summary>
        /// Position and side can only be chosen for wall mount; for any other type an alert is
        /// shown and the handler returns.
        /// </summary>
        async void PosizioneInstallazioneRipartitoreClicked(object sender, EventArgs args)
        {
            switch (radiatore.ripartitore.tipoInstallazione)
            {
                case Ripartitore.TipiInstallazione.InstallazioneSuParete:
                    break;

                default:
                    await DisplayAlert("", "Tipo installazione ripartitore non valido", "OK");
                    return;
            }

            string titleString = await DisplayActionSheet("Seleziona la posizione di installazione:", "Annulla", null, EnumUtils.allTitlesForItem<Ripartitore.PosizioniInstallazione>());

            if (titleString == null) return;
            
            try
            {
                var posizioneInstallazione = EnumUtils.itemForTitle<Ripartitore.PosizioniInstallazione>(titleString);

                // There is no equality check here, so picking the current value still syncs and
                // redraws.
                radiatore.ripartitore.posizioneInstallazione = posizioneInstallazione;
                this.posizioneInstallazioneRipartitoreEntry.Text = titleString;

                this.condominio.sync();
                SetImageSource();
            }
            catch (FormatException e)
            {
                LogManager.AddRow("PosizioneInstallazioneRipartitoreClicked error: " + e.Message);
            }
        }

        /// <summary>
        /// Follows the same guard and flow as the position picker, applied to the side.
        /// </summary>
        async void LatoInstallazioneRipartitoreClicked(object sender, EventArgs args)
        {
            switch (radiatore.ripartitore.tipoInstallazione)
            {
                case Ripartitore.TipiInstallazione.InstallazioneSuParete:
                    break;

                default:
                    await DisplayAlert("", "Tipo installazione ripartitore non valido", "OK");
                    return;
            }

            string titleString = await DisplayActionSheet("Seleziona il lato di installazione:", "Annulla", null, EnumUtils.allTitlesForItem<Ripartitore.LatiInstallazione>());

            if (titleString == null) return;
            
            try
            {
                var latoInstallazione = EnumUtils.itemForTitle<Ripartitore.LatiInstallazione>(titleString);

                radiatore.ripartitore.latoInstallazione = latoInstallazione;
                this.latoInstallazioneRipartitoreEntry.Text = titleString;

                this.condominio.sync();
                SetImageSource();
            }
            catch (FormatException e)
            {
                LogManager.AddRow("LatoInstallazioneRipartitoreClicked error: " + e.Message);
            }
        }

        /// <summary>
        /// Shared handler for the five text entries. For the on-radiator height, the model value,
        /// not the entry text, is also copied into condominio.metadata as the most recent value
        /// before syncing.
        /// </summary>
        void DatiRadiatoreChanged(object sender, TextChangedEventArgs e)
        {
            if (sender.Equals(altezzaPosizioneSuRadiatoreEntry))
                condominio.metadata.altezzaPosizionamentoRipartitoreSuRadiatoreRecente = radiatore.ripartitore.altezzaPosizionamentoSuRadiatore;

            this.condominio.sync();
        }

        /// <summary>
        /// Picks the diagram by type, then position, then side. For example, InstallazioneSuParete
        /// with PareteAdiacente and dx gives ripartitoreSuPareteAdiacenteDX.PNG. On wall mount, any
        /// Unset position or side leaves fileName null and clears the image.
        /// </summary>
        void SetImageSource()
        {
            string fileName = null;

            switch (radiatore.ripartitore.tipoInstallazione)
            {
                case Ripartitore.TipiInstallazione.InstallazioneDirettaSuRadiatore:
                    
                    fileName = "ripartitoreSuRadiatore.PNG";

                    break;

                case Ripartitore.TipiInstallazione.InstallazioneSuParete:
                    
                    switch (radiatore.ripartitore.posizioneInstallazione)
                    {
                        case Ripartitore.PosizioniInstallazione.PareteRadiatore:
                            
                            switch (radiatore.ripartitore.latoInstallazione)
                            {
                                case Ripartitore.LatiInstallazione.sx:
                                    
                                    fileName = "ripartitoreSuPareteRadiatoreSX.PNG";

                                    break;

                                case Ripartitore.LatiInstallazione.dx:

                                    fileName = "ripartitoreSuPareteRadiatoreDX.PNG";

                                    break;

                                default:
                                    break;
                            }

                            break;

                        case Ripartitore.PosizioniInstallazione.PareteAdiacente:
                            
                            switch (radiatore.ripartitore.latoInstallazione)
                            {
                                case Ripartitore.LatiInstallazione.sx:
                                    
                                    fileName = "ripartitoreSuPareteAdiacenteSX.PNG";

                                    break;

                                case Ripartitore.LatiInstallazione.dx:

                                    fileName = "ripartitoreSuPareteAdiacenteDX.PNG";

                                    break;

                                default:
                                    break;
                            }

                            break;
                        default:
                            break;
                    }
                    break;

                default:
                    break;
            }

            // A null fileName clears the image instead of loading a file.
            if (fileName != null)
                ImageSource = ImageSource.FromFile(fileName);
            else
                ImageSource = null;
        }

        /// <summary>
        /// The setter raises PropertyChanged through OnPropertyChanged, so bindings on this page
        /// refresh the diagram.
        /// </summary>
        public ImageSource ImageSource
        {
            set
            {
                _imageSource = value;
                OnPropertyChanged(nameof(ImageSource));
            }
            get
            {
                return _imageSource;
            }
        }
    }
}
