/*
 * Edits the thermostatic head data of one radiator. It covers the mounting type and, for remote
 * sensor or remote control mounts, the remote probe position, height from floor and distance from
 * radiator. The page binds to itself, writes every change into radiatore.testaTermostatica and
 * then calls condominio.sync(). secondaryGridEntry stays in the layout only for the two remote
 * mount types; switching to any other type removes it and resets its fields.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RilievoRadiatori.Core.Utils;

namespace Radiatori
{
    public partial class EditRadiatoreDatiTestaTermostatica : PrevNextContentPage
    {
        /// <summary>
        /// The model objects passed in by the caller; the handlers write into
        /// radiatore.testaTermostatica and persist through condominio.
        /// </summary>
        public Radiatore radiatore { get; set; }
        public Condominio condominio { get; set; }
        public Appartamento appartamento { get; set; }

        public EditRadiatoreDatiTestaTermostatica (Condominio condominio, Appartamento appartamento, Radiatore radiatore)
		{
            this.condominio  = condominio;
            this.appartamento = appartamento;
            this.radiatore = radiatore;

            this.Icon = "tb_icon_testina_termostatica.png";

            // InitializeComponent must run before containerEntry and the named entries are used
            // below.
            InitializeComponent ();

            this.BindingContext = this;

            // ConSensoreAdistanza and ConComandoADistanza keep the secondary grid. Every other
            // value removes it and zeroes the remote-probe fields, so they hold no data for a
            // mount without a probe.
            switch (radiatore.testaTermostatica.tipoMontaggioTestaTermostatica)
            {
                case TestaTermostatica.TipiMontaggioTestaTermostatica.ConSensoreAdistanza:
                case TestaTermostatica.TipiMontaggioTestaTermostatica.ConComandoADistanza:
                    break;
                        
                default:
                    containerEntry.Children.Remove(secondaryGridEntry);

                    radiatore.testaTermostatica.posizioneInstallazioneSondaADistanza = TestaTermostatica.PosizioniInstallazioneSondaADistanza.Unset;
                    radiatore.testaTermostatica.altezzaDaTerra = 0;
                    radiatore.testaTermostatica.distanzaDaRadiatore = 0;
                    break;
            }

            // Titles come from EnumUtils; the probe title reflects whatever the reset above left
            // in the model.
            tipoMontaggioTestaTermostaticaEntry.Text = EnumUtils.titleForItem<TestaTermostatica.TipiMontaggioTestaTermostatica>(radiatore.testaTermostatica.tipoMontaggioTestaTermostatica);
            posizioneInstallazioneSondaADistanzaEntry.Text = EnumUtils.titleForItem<TestaTermostatica.PosizioniInstallazioneSondaADistanza>(radiatore.testaTermostatica.posizioneInstallazioneSondaADistanza);
            
            // Both numeric entries get the empty-value helper now and again on each Completed
            // event.
            CheckEmptyValue(this.altezzaDaTerraEntry);
            CheckEmptyValue(this.distanzaDaRadiatoreEntry);

            this.altezzaDaTerraEntry.Completed += CheckSetEmptyValue;
            this.distanzaDaRadiatoreEntry.Completed += CheckSetEmptyValue;

            // Each text change syncs the whole condominio.
            this.altezzaDaTerraEntry.TextChanged += DatiRadiatoreChanged;
            this.distanzaDaRadiatoreEntry.TextChanged += DatiRadiatoreChanged;
        }

        /// <summary>
        /// Mounting type picker; a pick equal to the current type changes nothing, and a null
        /// result returns early.
        /// </summary>
        async void TipoMontaggioTestaTermostaticaClicked(object sender, EventArgs args)
        {
            string titleString = await DisplayActionSheet("Seleziona il tipo di montaggio:", "Annulla", null, EnumUtils.allTitlesForItem<TestaTermostatica.TipiMontaggioTestaTermostatica>());

            if (titleString == null) return;
            
            try
            {
                var tipoMontaggio = EnumUtils.itemForTitle<TestaTermostatica.TipiMontaggioTestaTermostatica>(titleString);

                if(tipoMontaggio != radiatore.testaTermostatica.tipoMontaggioTestaTermostatica)
                {
                    // The grid is removed first so the Add below cannot append a second copy; Add
                    // places it at the end of containerEntry, not at a fixed index.
                    containerEntry.Children.Remove(secondaryGridEntry);
                
                    switch (tipoMontaggio)
                    {
                        case TestaTermostatica.TipiMontaggioTestaTermostatica.ConSensoreAdistanza:
                        case TestaTermostatica.TipiMontaggioTestaTermostatica.ConComandoADistanza:
                        
                            containerEntry.Children.Add(secondaryGridEntry);
                        
                            // A remote type defaults the probe position to LatoValvola; height and
                            // distance keep their current values.
                            radiatore.testaTermostatica.posizioneInstallazioneSondaADistanza = TestaTermostatica.PosizioniInstallazioneSondaADistanza.LatoValvola;
                            
                            posizioneInstallazioneSondaADistanzaEntry.Text = EnumUtils.titleForItem<TestaTermostatica.PosizioniInstallazioneSondaADistanza>(radiatore.testaTermostatica.posizioneInstallazioneSondaADistanza);

                            break;
                    
                        // Any non-remote type clears probe position, height and distance in the
                        // model and blanks their entries.
                        default:
                    
                            radiatore.testaTermostatica.posizioneInstallazioneSondaADistanza = TestaTermostatica.PosizioniInstallazioneSondaADistanza.Unset;
                            radiatore.testaTermostatica.altezzaDaTerra = 0;
                            radiatore.testaTermostatica.distanzaDaRadiatore = 0;

                            posizioneInstallazioneSondaADistanzaEntry.Text = "";
                            altezzaDaTerraEntry.Text = "";
                            distanzaDaRadiatoreEntry.Text = "";
                            break;
                    }
                    
                    // The new type is stored and shown only after the layout and dependent fields
                    // are updated, then the whole record is synced.
                    radiatore.testaTermostatica.tipoMontaggioTestaTermostatica = tipoMontaggio;
                    tipoMontaggioTestaTermostaticaEntry.Text = titleString;

                    this.condominio.sync();
                }
            }
            catch (FormatException e)
            {
                // A FormatException from the title lookup is logged and leaves the model and
                // layout unchanged, since it is raised before anything changes.
                LogManager.AddRow("TipoMontaggioTestaTermostaticaClicked error: " + e.Message);
            }
        }

        /// <summary>
        /// Only the two remote mount types allow a probe position; any other type gets an alert and
        /// returns.
        /// </summary>
        async void PosizioneInstallazioneSondaADistanzaClicked(object sender, EventArgs args)
        {
            switch (radiatore.testaTermostatica.tipoMontaggioTestaTermostatica)
            {
                case TestaTermostatica.TipiMontaggioTestaTermostatica.ConSensoreAdistanza:
                case TestaTermostatica.TipiMontaggioTestaTermostatica.ConComandoADistanza:
                    break;
                        
                default:
                    await DisplayAlert("", "Tipo montaggio testa termostatica non valido", "OK");
                    return;
            }

            string titleString = await DisplayActionSheet("Seleziona la posizione di installazione:", "Annulla", null, EnumUtils.allTitlesForItem<TestaTermostatica.PosizioniInstallazioneSondaADistanza>());

            if (titleString == null) return;
            
            try
            {
                var posizioneInstallazione = EnumUtils.itemForTitle<TestaTermostatica.PosizioniInstallazioneSondaADistanza>(titleString);

                // There is no comparison with the current value, so re-picking it still syncs.
                radiatore.testaTermostatica.posizioneInstallazioneSondaADistanza = posizioneInstallazione;
                this.posizioneInstallazioneSondaADistanzaEntry.Text = titleString;

                this.condominio.sync();
            }
            catch (FormatException e)
            {
                LogManager.AddRow("PosizioneInstallazioneSondaADistanzaClicked error: " + e.Message);
            }
        }

        /// <summary>
        /// Shared handler for the two numeric entries; it only persists, with no per-field logic.
        /// </summary>
        void DatiRadiatoreChanged(object sender, TextChangedEventArgs e)
        {
            this.condominio.sync();
        }
    }
}
