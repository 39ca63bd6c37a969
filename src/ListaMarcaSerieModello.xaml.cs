/*
 * Modal picker list for brand, series, model or name choices: the constructor builds a
 * MarcaSerieModelloViewModel from the caller's mode and parameters and binds the page to it. A tap
 * turns the chosen item into a CodiceDescrizione, closes the modal, stores a copy as a recent
 * element in the condominio metadata under the view model's key, and hands the result back through
 * the MarcaSerieModelloResult the caller passed in. Cancel only closes the modal, so the caller
 * gets no callback.
 */
using System;
using Xamarin.Forms;

namespace Radiatori
{
    public partial class ListaMarcaSerieModello : MyContentPage
    {
        public ListaMarcaSerieModello(MarcaSerieModelloViewModel.ModalitaOperative modalitaOperativa, MarcaSerieModelloResult editRadiatore, CodiceDescrizione codice, String diametroAttacco, int tipologia, int posizione)
        {
            InitializeComponent();
            context = new MarcaSerieModelloViewModel(modalitaOperativa, editRadiatore, codice, diametroAttacco, tipologia, posizione);
            BindingContext = context;

            cancelToolbarItem.Command = new Command(() => AnnullaButtonClicked());
        }

        /// <summary>
        /// Shortcut for modes that need no diameter, type or position: those arrive as
        /// EnumUtils.UNSET and UNSET_INT.
        /// </summary>
        public ListaMarcaSerieModello(MarcaSerieModelloViewModel.ModalitaOperative modalitaOperativa, MarcaSerieModelloResult editRadiatore, CodiceDescrizione codice = null)
            : this(modalitaOperativa, editRadiatore, codice, EnumUtils.UNSET, EnumUtils.UNSET_INT, EnumUtils.UNSET_INT)
        { }


        public MarcaSerieModelloViewModel context { get; set; }


        void AnnullaButtonClicked()
        {
            Navigation.PopModalAsync();
        }

        public void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            MarcaSerieModello obj = (MarcaSerieModello)e.Item;

            CodiceDescrizione codiceDesc = new CodiceDescrizione();
            // Items whose value is already a CodiceDescrizione are copied field by field into a
            // new instance, keeping their code, description and extra data.
            if (obj.valore is CodiceDescrizione)
            {
                codiceDesc = new CodiceDescrizione(((CodiceDescrizione)obj.valore).codice, ((CodiceDescrizione)obj.valore).descrizione, ((CodiceDescrizione)obj.valore).extraData);
            } else
            {
                // Otherwise the description is the item's display name and the code comes from the
                // value's concrete type, which each cast below assumes matches the mode; a mode
                // with no case here leaves the code as the default constructor set it.
                codiceDesc.descrizione = obj.nome;
                switch (context.modalitaOperativa)
                {
                    case MarcaSerieModelloViewModel.ModalitaOperative.MarcaRadiatore:
                        codiceDesc.codice = ((ECDitta0)obj.valore).Codice;
                        break;
                    case MarcaSerieModelloViewModel.ModalitaOperative.SerieRadiatore:
                        codiceDesc.codice = ((ECPagine700)obj.valore).Pagina;
                        break;
                    case MarcaSerieModelloViewModel.ModalitaOperative.ModelloRadiatore:
                        codiceDesc.codice = ((ECDati701)obj.valore).Codice;
                        break;
                    case MarcaSerieModelloViewModel.ModalitaOperative.MarcaValvolaMandata:
                    case MarcaSerieModelloViewModel.ModalitaOperative.MarcaValvolaDetentore:
                        codiceDesc.codice = ((ECDitta0)obj.valore).Codice;
                        break;
                    case MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaMandata:
                    case MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaDetentore:
                        codiceDesc.codice = ((ECPagina1500)obj.valore).Pagina;
                        break;
                    // Valve descriptions also carry the valve diameter in extraData, alongside the
                    // code.
                    case MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaMandata:
                    case MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaDetentore:
                        codiceDesc.codice = ((ECDati1501)obj.valore).Codice;
                        codiceDesc.extraData = ((ECDati1501)obj.valore).Diametro;
                        break;
                    // A free name has no code, so it is marked with INVALID_CODE.
                    case MarcaSerieModelloViewModel.ModalitaOperative.NomeRadiatore:
                        codiceDesc.codice = CodiceDescrizione.INVALID_CODE;
                        break;
                }
            }

            // chiudo la lista
            Navigation.PopModalAsync();

            // memorizzo la selezione
            context.editRadiatore.condominio.metadata.addElementoRecente(context.chiave, new CodiceDescrizione(codiceDesc.codice, codiceDesc.descrizione, codiceDesc.extraData));

            // comunico la selezione
            context.editRadiatore.setMarcaSerieModelloResult(context.modalitaOperativa, codiceDesc);
        }
    }
}
