/*
 * Shows and edits the detentore valve of one radiatore: its tipologia, posizione and
 * diametroAttacco, and the marca, modello and descrizione chain. Tipologia, posizione and diametro
 * are picked from action sheets. Marca, modello and descrizione are either chosen on a modal
 * ListaMarcaSerieModello page, which reports back through setMarcaSerieModelloResult, or typed by
 * hand, which DatiRadiatoreChanged handles. Choosing or typing one link of the chain rebuilds the
 * links after it from condominio.metadata. When detentoreBloccato is set, setDetentore copies
 * values from valvolaMandata, and the action-sheet pickers return without acting.
 */
using System;
using System.Linq;
using RilievoRadiatori.Core.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Radiatori
{
  public partial class EditRadiatoreDatiDetentore : PrevNextContentPage, MarcaSerieModelloResult
  {
    public Radiatore radiatore { get; set; }
    public Condominio condominio { get; set; }
    public Appartamento appartamento { get; set; }

    /// <summary>
    /// Order matters here. The Entry texts are set only after InitializeComponent creates the
    /// controls. TextChanged handlers are attached before setDetentore, so when the detentore is
    /// blocked, the diametro text it writes reaches DatiRadiatoreChanged, which for that Entry only
    /// calls condominio.sync().
    /// </summary>
    public EditRadiatoreDatiDetentore(Condominio condominio, Appartamento appartamento, Radiatore radiatore)
    {
      this.condominio = condominio;
      this.appartamento = appartamento;
      this.radiatore = radiatore;
      this.Icon = "tb_icon_detentore.png";
      this.InitializeComponent ();
      this.BindingContext = this;

      tipologiaDetentoreEntry.Text = (EnumUtils.titleForItem<ValvolaDetentore.Tipologie>(radiatore.detentore.tipologia));
      posizioneDetentoreEntry.Text = (EnumUtils.titleForItem<Valvola.Posizioni>(radiatore.detentore.posizione));
      CheckEmptyValue (diametroAttaccoDetentoreEntry);
      diametroAttaccoDetentoreEntry.Completed+= CheckSetEmptyValue;

      marcaDetentoreEntry.TextChanged += DatiRadiatoreChanged;
      modelloDetentoreEntry.TextChanged += DatiRadiatoreChanged;
      descrizioneDetentoreEntry.TextChanged += DatiRadiatoreChanged;
      diametroAttaccoDetentoreEntry.TextChanged +=DatiRadiatoreChanged;
      setDetentore ();
    }

    /// <summary>
    /// Runs each time the page shows again, including after the modal list closes, so the labels
    /// and the copy from valvolaMandata follow the current model.
    /// </summary>
    protected override void OnAppearing ()
    {
      base.OnAppearing();
      BindingContext = this;
      tipologiaDetentoreEntry.Text = (EnumUtils.titleForItem<ValvolaDetentore.Tipologie>(radiatore.detentore.tipologia));
      posizioneDetentoreEntry.Text = (EnumUtils.titleForItem<Valvola.Posizioni>(radiatore.detentore.posizione));
      setDetentore ();
    }

    private async void TipologiaDetentoreClicked(object sender, EventArgs args)
    {
      if (!radiatore.detentoreBloccato)
      {
        // The action sheet returns null when dismissed without a choice. The chosen title is
        // mapped back to the enum value; a title that itemForTitle rejects with FormatException is
        // only logged, and the model and Entry stay unchanged because the exception comes before
        // any assignment.
        string action = await DisplayActionSheet("Seleziona la tipologia:", "Annulla", null, EnumUtils.allTitlesForItem<ValvolaDetentore.Tipologie>());
        if (action == null)
        {
          return;
        }
        try
        {
          ValvolaDetentore.Tipologie newTipologiaDetentore = EnumUtils.itemForTitle<ValvolaDetentore.Tipologie>(action);
          radiatore.detentore.tipologia = newTipologiaDetentore;
          tipologiaDetentoreEntry.Text = action;
          condominio.sync();
        }
        catch (FormatException e)
        {
          LogManager.AddRow("TipologiaDetentoreClicked error: " + e.Message);
        }
      }
    }

    private async void PosizioneDetentoreClicked(object sender, EventArgs args)
    {
      // Same flow as TipologiaDetentoreClicked, for Valvola.Posizioni; a blocked detentore ignores
      // the tap.
      if (radiatore.detentoreBloccato) return;
      string action = await DisplayActionSheet("Seleziona la posizione:", "Annulla", null, EnumUtils.allTitlesForItem<Valvola.Posizioni>());
      if (action == null)
      {
        return;
      }
      try
      {
        Valvola.Posizioni newPosizioneDetentore = EnumUtils.itemForTitle<Valvola.Posizioni>(action);
        radiatore.detentore.posizione=newPosizioneDetentore;
        posizioneDetentoreEntry.Text = action;
        condominio.sync();
      }
      catch (FormatException e)
      {
        LogManager.AddRow("PosizioneDetentoreClicked error: " + e.Message);
      }
    }

    private void MarcaDetentoreButtonClicked(object sender, EventArgs args)
    {
      // Marca is the top of the chain, so no parent value is passed to the list.
      NavigationPage navigationPage = new NavigationPage(new ListaMarcaSerieModello(MarcaSerieModelloViewModel.ModalitaOperative.MarcaValvolaDetentore, this, null));
      Navigation.PushModalAsync(navigationPage);

    }

    private void ModelloDetentoreButtonClicked(object sender, EventArgs args)
    {
      // The list is refused only when the marca was typed by hand (INVALID_CODE) and no modello
      // can be built for it from condominio.metadata; a marca with a real code always opens the
      // list.
      if (radiatore.detentore.marca.codice == CodiceDescrizione.INVALID_CODE && (new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaDetentore, radiatore.detentore.marca).descrizione == null))
      {
        DisplayAlert("", "Non sono disponibili modelli per la marca selezionata", "OK");
      }
      else
      {
        // The list also receives the current diametroAttacco, tipologia and posizione, with the
        // enums passed as ints; EnumUtils.UNSET is passed when no diametro is set.
        String diametroPassaggio = EnumUtils.UNSET;
        if (radiatore.detentore.diametroAttacco != null)
        {
          diametroPassaggio = radiatore.detentore.diametroAttacco;
        }
        NavigationPage navigationPage = new NavigationPage(new ListaMarcaSerieModello(MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaDetentore, this, radiatore.detentore.marca, diametroPassaggio, (int)radiatore.detentore.tipologia, (int)radiatore.detentore.posizione));
        Navigation.PushModalAsync(navigationPage);
      }
    }

    private void DescrizioneDetentoreButtonClicked(object sender, EventArgs args)
    {
      // Same check one level down, since descrizioni are looked up from the modello.
      if (radiatore.detentore.modello.codice == CodiceDescrizione.INVALID_CODE && (new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaDetentore, radiatore.detentore.modello).descrizione == null))
      {
        DisplayAlert("", "Non sono disponibili descrizioni per il modello selezionato", "OK");
      }
      else
      {
        String diametroPassaggio = EnumUtils.UNSET;
        if (radiatore.detentore.diametroAttacco != null)
        {
          diametroPassaggio = radiatore.detentore.diametroAttacco;
        }
        NavigationPage navigationPage = new NavigationPage(new ListaMarcaSerieModello(MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaDetentore, this, radiatore.detentore.modello, diametroPassaggio, (int)radiatore.detentore.tipologia, (int)radiatore.detentore.posizione));
        Navigation.PushModalAsync(navigationPage);
      }
    }

    public void setMarcaSerieModelloResult(MarcaSerieModelloViewModel.ModalitaOperative modalitaOperativa, CodiceDescrizione result)
    {
      // Handlers are detached while the Entries are filled from the result. Otherwise each
      // programmatic Text change would run DatiRadiatoreChanged, reset the just-chosen codice to
      // INVALID_CODE and store it as a recent hand entry.
      marcaDetentoreEntry.TextChanged -= DatiRadiatoreChanged;
      modelloDetentoreEntry.TextChanged -= DatiRadiatoreChanged;
      descrizioneDetentoreEntry.TextChanged -= DatiRadiatoreChanged;
      diametroAttaccoDetentoreEntry.TextChanged -= DatiRadiatoreChanged;
      switch (modalitaOperativa)
      {
        case MarcaSerieModelloViewModel.ModalitaOperative.MarcaValvolaDetentore:
          radiatore.detentore.marca = result;
          marcaDetentoreEntry.Text = result.descrizione;
          // A new marca invalidates the chain below it: modello and then descrizione are rebuilt
          // from condominio.metadata for the new parent, and their Entries are refreshed to match.
          radiatore.detentore.modello = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaDetentore, radiatore.detentore.marca);
          modelloDetentoreEntry.Text = radiatore.detentore.modello != null ? radiatore.detentore.modello.descrizione : "";
          radiatore.detentore.descrizione = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaDetentore, radiatore.detentore.modello);
          descrizioneDetentoreEntry.Text = radiatore.detentore.descrizione != null ? radiatore.detentore.descrizione.descrizione : "";
          break;

        case MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaDetentore:
          radiatore.detentore.modello = result;
          modelloDetentoreEntry.Text = result.descrizione;
          radiatore.detentore.descrizione = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaDetentore, radiatore.detentore.modello);
          descrizioneDetentoreEntry.Text = radiatore.detentore.descrizione != null ? radiatore.detentore.descrizione.descrizione : "";
          break;

        case MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaDetentore:
          radiatore.detentore.descrizione = result;
          descrizioneDetentoreEntry.Text = result.descrizione;
          // Choosing a descrizione also sets diametroAttacco from result.extraData; the Entry
          // shows empty text when that is null.
          radiatore.detentore.diametroAttacco = result.extraData;
          diametroAttaccoDetentoreEntry.Text = radiatore.detentore.diametroAttacco != null ? radiatore.detentore.diametroAttacco : "";
          break;
      };
      condominio.sync();
      marcaDetentoreEntry.TextChanged += DatiRadiatoreChanged;
      modelloDetentoreEntry.TextChanged += DatiRadiatoreChanged;
      descrizioneDetentoreEntry.TextChanged += DatiRadiatoreChanged;
      diametroAttaccoDetentoreEntry.TextChanged += DatiRadiatoreChanged;

    }

    private async void DiametroAttaccoDetentoreClicked(object sender, EventArgs args)
    {
      if (!radiatore.detentoreBloccato)
      {
        // The default choices come from Radiatore.diametriTubazione(); once a marca with a real
        // code is set, the list for that code from ECDati1501_Diametri replaces them.
        String[] diametri = Radiatore.diametriTubazione ();
        if (radiatore.detentore.marca.codice != CodiceDescrizione.INVALID_CODE)
        {
          // Ho selezionato una marca
          diametri = ECDati1501_Diametri.dati1501_diametri (radiatore.detentore.marca.codice).ToArray ();
        }

        string action = await DisplayActionSheet ("Seleziona il diametro:", "Annulla", null, diametri);
        if (action == null) {
          return;
        }

        // Tapping the cancel button returns its title, so "Annulla" is filtered here, while the
        // null check above covers a dismissal.
        if (!action.Equals ("Annulla")) {
          radiatore.detentore.diametroAttacco = action;
          diametroAttaccoDetentoreEntry.Text = action;
          condominio.sync ();
        }
      }
    }

    private void DatiRadiatoreChanged(object sender, TextChangedEventArgs e)
    {
      // Only the three chain Entries are detached, so the Text set below on modello or descrizione
      // doesn't re-enter this handler and mark those values as hand entries too. diametroAttacco
      // keeps its handler; as sender it matches no branch and only leads to sync.
      marcaDetentoreEntry.TextChanged -= DatiRadiatoreChanged;
      modelloDetentoreEntry.TextChanged -= DatiRadiatoreChanged;
      descrizioneDetentoreEntry.TextChanged -= DatiRadiatoreChanged;
      if (sender.Equals(marcaDetentoreEntry))
      {
        // Inserimento manuale --> Salvo nei recenti con un codice negativo
        radiatore.detentore.marca.codice = CodiceDescrizione.INVALID_CODE;
        // The typed marca is stored among recent elements under the key for MarcaValvolaDetentore
        // with no parent. The modello and descrizione keys below include their parent value, so
        // recents are grouped per marca and per modello.
        condominio.metadata.addElementoRecente(Metadata.calcolaChiave(MarcaSerieModelloViewModel.ModalitaOperative.MarcaValvolaDetentore, null), radiatore.detentore.marca);

        // The lower links are rebuilt for the typed marca, as in setMarcaSerieModelloResult.
        radiatore.detentore.modello = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaDetentore, radiatore.detentore.marca);
        modelloDetentoreEntry.Text = radiatore.detentore.modello != null ? radiatore.detentore.modello.descrizione : "";
        radiatore.detentore.descrizione = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaDetentore, radiatore.detentore.modello);
        descrizioneDetentoreEntry.Text = radiatore.detentore.descrizione != null ? radiatore.detentore.descrizione.descrizione : "";
      }
      else if (sender.Equals(modelloDetentoreEntry))
      {
        radiatore.detentore.modello.codice = CodiceDescrizione.INVALID_CODE;
        condominio.metadata.addElementoRecente(Metadata.calcolaChiave(MarcaSerieModelloViewModel.ModalitaOperative.ModelloValvolaDetentore, radiatore.detentore.marca), radiatore.detentore.modello);
        radiatore.detentore.descrizione = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaDetentore, radiatore.detentore.modello);
        descrizioneDetentoreEntry.Text = radiatore.detentore.descrizione != null ? radiatore.detentore.descrizione.descrizione : "";
      }
      else if (sender.Equals(descrizioneDetentoreEntry))
      {
        // Descrizione is the last link, so nothing below it is rebuilt.
        radiatore.detentore.descrizione.codice = CodiceDescrizione.INVALID_CODE;
        condominio.metadata.addElementoRecente(Metadata.calcolaChiave(MarcaSerieModelloViewModel.ModalitaOperative.DescrizioneValvolaDetentore, radiatore.detentore.modello), radiatore.detentore.descrizione);
      }
      condominio.sync();
      marcaDetentoreEntry.TextChanged += DatiRadiatoreChanged;
      modelloDetentoreEntry.TextChanged += DatiRadiatoreChanged;
      descrizioneDetentoreEntry.TextChanged += DatiRadiatoreChanged;
    }

    /// <summary>
    /// When the detentore is blocked, it mirrors valvolaMandata: diametroAttacco and posizione are
    /// copied, and tipologia is cast by numeric value from the mandata enum to
    /// ValvolaDetentore.Tipologie. The padlock image and the diametro Entry's IsEnabled follow the
    /// flag.
    /// </summary>
    void setDetentore ()
    {
      String imageSource = "";
      if (radiatore.detentoreBloccato) {
        imageSource = "icon_closepadlock.png";
        radiatore.detentore.diametroAttacco = radiatore.valvolaMandata.diametroAttacco;
        diametroAttaccoDetentoreEntry.Text = radiatore.valvolaMandata.diametroAttacco;
        radiatore.detentore.posizione = radiatore.valvolaMandata.posizione;
        posizioneDetentoreEntry.Text = EnumUtils.titleForItem<Valvola.Posizioni>(radiatore.detentore.posizione);
        radiatore.detentore.tipologia = (ValvolaDetentore.Tipologie)radiatore.valvolaMandata.tipologia;
        tipologiaDetentoreEntry.Text = (EnumUtils.titleForItem<ValvolaDetentore.Tipologie>(radiatore.detentore.tipologia));
      } else {
        imageSource = "icon_openpadlock.png";
      }
      detentoreLockUnlock.Image = imageSource;
      diametroAttaccoDetentoreEntry.IsEnabled = !radiatore.detentoreBloccato;
    }

    private void detentoreLockUnlock_Clicked (object sender, EventArgs args)
    {
      // Unlocking leaves the copied values in place, since setDetentore writes them only when the
      // detentore is blocked.
      radiatore.detentoreBloccato = !radiatore.detentoreBloccato;
      setDetentore ();
      condominio.sync ();
    }
  }
}
