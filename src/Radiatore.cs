/*
 * Holds the data recorded for one radiator in an apartment of a condominium: dimensions,
 * power-rating method, marca/serie/modello or UNI 10200 type, supply and return piping,
 * valvolaMandata, detentore, testaTermostatica, ripartitore, photos and notes. The constructor
 * that takes a condominium checks the name, then fills fields from the condominium's
 * radiatoreDefault when present, or else from the latest values kept in its metadata. It then adds
 * itself to the apartment's list and calls condominio.sync(). rename, elimina and duplica also end
 * with sync after changing the apartment's list or the photo files in isolated storage.
 * csvHeaderString and csvString build matching export columns.
 */
using RilievoRadiatori.Core.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization;
using System.Text;
using System.Xml.Serialization;

namespace Radiatori
{
    /// <summary>
    /// Derives from NamedObject, which supplies nome, OnPropertyChanged and the generic duplica
    /// helper used below.
    /// </summary>
    public class Radiatore : NamedObject
    {
        /// <summary>
        /// Selects how the radiator's power is described: by dimensions with a UNI 10200 type, or
        /// by marca/serie/modello. MetodoDimensionale is declared first, so it is the enum's
        /// default value 0.
        /// </summary>
        public enum TipoPotenzaRadiatore
        {
            [EnumMember(Value = "Metodo dimensionale")]
            MetodoDimensionale,
            [EnumMember(Value = "Metodo UNI EN 442-2")]
            MetodoUNIEN4422
        }
        /// <summary>
        /// Pipe material for the supply and return runs. Fe is value 0, so a new radiator starts
        /// with Fe pipes until a default or the user sets another material.
        /// </summary>
        public enum MaterialiTubazione
        {
            [EnumMember(Value = "Ferro")]
            Fe,
            [EnumMember(Value = "Rame")]
            Cu,
            [EnumMember(Value = "Materie Plastiche")]
            MP
        }

        /// <summary>
        /// Backing field for tipoUni10200, so that the setter can raise a change notification.
        /// </summary>
        private TipoUni10200 _tipoUni10200 = null;
        public int larghezza { get; set; }
        public int altezza { get; set; }
        public int profondita { get; set; }
        public string materiale { get; set; }
        public TipoPotenzaRadiatore tipoPotenzaRadiatore { get; set; }

        public CodiceDescrizione marca { get; set; }
        public CodiceDescrizione serie { get; set; }
        public CodiceDescrizione modello { get; set; }

        /// <summary>
        /// Unlike the auto-properties around it, this setter raises OnPropertyChanged, so bindings
        /// see a changed UNI 10200 type. It notifies on every assignment, even when the same object
        /// is assigned again.
        /// </summary>
        public TipoUni10200 tipoUni10200 { 
            set
            {
                _tipoUni10200 = value;
                OnPropertyChanged("tipoUni10200");
            }
            get {
                return _tipoUni10200;
            } 
        }
        public int numElementi { get; set; }
        public int numColonnePerElemento { get; set; }

        /// <summary>
        /// The choice of material limits the valid diameters: diametriTubazione(material) returns
        /// inch sizes for Fe and a second list for Cu and MP.
        /// </summary>
        public MaterialiTubazione materialeTubazioneMandata { get; set; }

        /// <summary>
        /// Stored as text because the Fe sizes carry an inch mark, for example "1/2\"", while the
        /// other materials use plain numbers.
        /// </summary>
        public string diametroTubazioneMandata { get; set; }

        public int lunghezzaTubazioneMandata { get; set; }

        public Valvola valvolaMandata { get; set; }

        public MaterialiTubazione materialeTubazioneRitorno { get; set; }

        public string diametroTubazioneRitorno { get; set; }

        public int lunghezzaTubazioneRitorno { get; set; }

        public ValvolaDetentore detentore { get; set; }
        public TestaTermostatica testaTermostatica { get; set; }
        public Ripartitore ripartitore { get; set; }

        /// <summary>
        /// File names of the radiator's photos in the application's isolated storage. elimina
        /// deletes these files and sets the list to null, so the other methods check for null
        /// before using it.
        /// </summary>
        public List<string> foto { get; set; } = new List<string>();
        public string note { get; set; }

        /// <summary>
        /// The flags from here down are excluded from Newtonsoft JSON serialization. The
        /// constructor and the radiatoreDefault copy still set them, and csvString exports three of
        /// them.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool accessoriInstallati { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public bool ripartitoreNo { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public bool ripartitorePresente { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public bool tubazioneRitornoBloccati { get; set; }
        [Newtonsoft.Json.JsonIgnore]
        public bool detentoreBloccato { get; set; }

        /// <summary>
        /// Parameterless constructor. It gives every sub-object an empty instance, so code that
        /// reads marca.descrizione or valvolaMandata.marca does not meet null.
        /// </summary>
        public Radiatore()
        {
            valvolaMandata = new Valvola();
            detentore = new ValvolaDetentore();
            testaTermostatica = new TestaTermostatica();
            ripartitore = new Ripartitore();
            marca = new CodiceDescrizione();
            serie = new CodiceDescrizione();
            modello = new CodiceDescrizione();
            // Per discriminare tra i pregressi e quelli nuovi che avrebbero valori valorizzati di default
            tubazioneRitornoBloccati = true;
            detentoreBloccato = true;
        }

        /// <summary>
        /// Creates a radiatore in an appartment
        /// </summary>
        /// <param name="condominio">The condominio where the radiatore is</param>
        /// <param name="appartamento">The appartment where the radiatore is</param>
        /// <param name="nome">The radiatore name</param>
        public Radiatore(Condominio condominio, Appartamento appartamento, string nome)
        {
            // Checked first, so a failed check throws before anything is built or added to the
            // apartment.
            if (nome.Length == 0)
                throw new RadiatoriException("Inserire un nome per il radiatore");
            // Names must be unique within the apartment. The match uses string.Equals, which is
            // exact and case-sensitive, so "Bagno" and "BAGNO" can both exist. With no apartment
            // there is no uniqueness check.
            if (appartamento!=null)
            foreach (Radiatore r in appartamento.radiatori)
            {
                if (r.nome.Equals(nome))
                    throw new RadiatoriException("Esiste già un radiatore con lo stesso nome");
            }

            this.nome = nome;
            // Both valves are built from the condominium metadata with their TipoValvola, so
            // condominio.metadata must be set for any call to this constructor.
            valvolaMandata = new Valvola(condominio.metadata, Valvola.TipoValvola.ValvolaMandata);
            detentore = new ValvolaDetentore(condominio.metadata, Valvola.TipoValvola.ValvolaDetentore);
            testaTermostatica = new TestaTermostatica();
            ripartitore = new Ripartitore();
            // Per discriminare tra i pregressi e quelli nuovi che avrebbero valori valorizzati di default
            tubazioneRitornoBloccati = true;
            detentoreBloccato = true;

            // This block runs when there is no apartment or no default radiator. With an apartment
            // and a default, it is skipped and every value comes from the copy below. In that case
            // marca, serie, modello and tipoUni10200 are still null when the copy starts.
            if (appartamento == null || condominio.radiatoreDefault == null)
            {
                // The inner null checks matter only when appartamento is null, because then a
                // default may still exist. Its tipoPotenzaRadiatore and ripartitore height win
                // over the metadata's most recent values.
                if (condominio.radiatoreDefault !=null)
                    tipoPotenzaRadiatore = condominio.radiatoreDefault.tipoPotenzaRadiatore;
                else
                    tipoPotenzaRadiatore = condominio.metadata.tipoPotenzaRadiatoreRecente;
                if (condominio.radiatoreDefault !=null)
                    ripartitore.altezzaPosizionamentoSuRadiatore = condominio.radiatoreDefault.ripartitore.altezzaPosizionamentoSuRadiatore;
                else
                    ripartitore.altezzaPosizionamentoSuRadiatore = condominio.metadata.altezzaPosizionamentoRipartitoreSuRadiatoreRecente;
                // The rating method decides which identification fields are filled. The
                // dimensional method uses tipoUni10200 and leaves marca/serie/modello empty. UNI
                // EN 442-2 fills marca/serie/modello and clears tipoUni10200.
                switch (tipoPotenzaRadiatore)
                {
                    case TipoPotenzaRadiatore.MetodoDimensionale:
                        marca = new CodiceDescrizione();
                        serie = new CodiceDescrizione();
                        modello = new CodiceDescrizione();
                        // Reuses the most recent UNI 10200 type from the metadata. When none is
                        // stored, it takes the first entry of TipiUni10200 from a new
                        // TipoUni10200ViewModel.
                        tipoUni10200 = condominio.metadata.tipoUni10200Recente;
                        if (tipoUni10200 == null)
                        {
                            var model = new TipoUni10200ViewModel();
                            tipoUni10200 = model.TipiUni10200[0];
                        }
                        break;

                    case TipoPotenzaRadiatore.MetodoUNIEN4422:
                        // Each level is built from the one above it: serie receives marca and
                        // modello receives serie. Their order must be kept.
                        marca = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.MarcaRadiatore, null);
                        serie = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.SerieRadiatore, marca);
                        modello = new CodiceDescrizione(condominio.metadata, MarcaSerieModelloViewModel.ModalitaOperative.ModelloRadiatore, serie);
                        tipoUni10200 = null;
                        break;
                }

                // No material has been set at this point, so both materials are Fe (value 0). Each
                // diameter therefore becomes the first Fe size, "3/8\"". A material outside the
                // enum would make diametriTubazione throw FormatException. The catch only logs it,
                // and any of these four fields not yet set keeps its default.
                try
                {
                    diametroTubazioneMandata = diametriTubazione(materialeTubazioneMandata)[0];
                    diametroTubazioneRitorno = diametriTubazione(materialeTubazioneRitorno)[0];
                    lunghezzaTubazioneMandata = condominio.metadata.lunghezzaTubazioneMandataRecente;
                    lunghezzaTubazioneRitorno = condominio.metadata.lunghezzaTubazioneRitornoRecente;
                }
                catch (FormatException e)
                {
                    LogManager.AddRow("Radiatore error: " + e.Message);
                }
            }

            // A survey of type diVerifica starts with accessories and ripartitore marked as
            // present. Any other survey type starts with both false. A default radiator overrides
            // both values below.
            accessoriInstallati = condominio.rilievo == Condominio.tipoRilievo.diVerifica;
            ripartitorePresente = condominio.rilievo == Condominio.tipoRilievo.diVerifica;
            ripartitoreNo       = false;

            try
            {
                // Copies every recorded value of radiatoreDefault onto this radiator, overwriting
                // what the first block set. Sub-objects are filled field by field into this
                // radiator's own instances instead of being assigned by reference, so editing the
                // new radiator does not change the default's marca, valves or ripartitore.
                if (condominio.radiatoreDefault != null)
                {
                    accessoriInstallati = condominio.radiatoreDefault.accessoriInstallati;
                    diametroTubazioneMandata  = condominio.radiatoreDefault.diametroTubazioneMandata;
                    diametroTubazioneRitorno  = condominio.radiatoreDefault.diametroTubazioneRitorno;
                    lunghezzaTubazioneMandata = condominio.radiatoreDefault.lunghezzaTubazioneMandata;
                    lunghezzaTubazioneRitorno = condominio.radiatoreDefault.lunghezzaTubazioneRitorno;
                    materiale = condominio.radiatoreDefault.materiale;
                    materialeTubazioneMandata = condominio.radiatoreDefault.materialeTubazioneMandata;
                    materialeTubazioneRitorno = condominio.radiatoreDefault.materialeTubazioneRitorno;
                    numColonnePerElemento     = condominio.radiatoreDefault.numColonnePerElemento;
                    numElementi = condominio.radiatoreDefault.numElementi;
                    ripartitoreNo = condominio.radiatoreDefault.ripartitoreNo;
                    ripartitorePresente = condominio.radiatoreDefault.ripartitorePresente;
                    tubazioneRitornoBloccati = condominio.radiatoreDefault.tubazioneRitornoBloccati;
                    detentoreBloccato = condominio.radiatoreDefault.detentoreBloccato;
                    tipoPotenzaRadiatore = condominio.radiatoreDefault.tipoPotenzaRadiatore;
                    // These null checks cover the path where the first block was skipped: this
                    // constructor creates marca, serie and modello only inside that block.
                    if (marca == null)
                        marca = new CodiceDescrizione();
                    marca.codice      = condominio.radiatoreDefault.marca.codice;
                    marca.descrizione = condominio.radiatoreDefault.marca.descrizione;
                    marca.extraData   = condominio.radiatoreDefault.marca.extraData;
                    if (modello == null)
                        modello = new CodiceDescrizione();
                    modello.codice      = condominio.radiatoreDefault.modello.codice;
                    modello.descrizione = condominio.radiatoreDefault.modello.descrizione;
                    modello.extraData   = condominio.radiatoreDefault.modello.extraData;
                    if (serie == null)
                        serie = new CodiceDescrizione();
                    serie.codice      = condominio.radiatoreDefault.serie.codice;
                    serie.descrizione = condominio.radiatoreDefault.serie.descrizione;
                    serie.extraData   = condominio.radiatoreDefault.serie.extraData;
                    // detentore and valvolaMandata were created earlier in this constructor, so
                    // only their nested descrizione, marca and modello are written here. The copy
                    // assumes those nested objects exist on both sides.
                    detentore.descrizione.codice      = condominio.radiatoreDefault.detentore.descrizione.codice;
                    detentore.descrizione.descrizione = condominio.radiatoreDefault.detentore.descrizione.descrizione;
                    detentore.descrizione.extraData   = condominio.radiatoreDefault.detentore.descrizione.extraData;
                    detentore.diametroAttacco   = condominio.radiatoreDefault.detentore.diametroAttacco;
                    detentore.marca.codice      = condominio.radiatoreDefault.detentore.marca.codice;
                    detentore.marca.descrizione = condominio.radiatoreDefault.detentore.marca.descrizione;
                    detentore.marca.extraData   = condominio.radiatoreDefault.detentore.marca.extraData;
                    detentore.modello.codice      = condominio.radiatoreDefault.detentore.modello.codice;
                    detentore.modello.descrizione = condominio.radiatoreDefault.detentore.modello.descrizione;
                    detentore.modello.extraData   = condominio.radiatoreDefault.detentore.modello.extraData;
                    detentore.posizione = condominio.radiatoreDefault.detentore.posizione;
                    detentore.tipologia = condominio.radiatoreDefault.detentore.tipologia;
                    ripartitore.altezzaDaTerra  = condominio.radiatoreDefault.ripartitore.altezzaDaTerra;
                    ripartitore.distanzaDaRadiatore = condominio.radiatoreDefault.ripartitore.distanzaDaRadiatore;
                    ripartitore.latoInstallazione = condominio.radiatoreDefault.ripartitore.latoInstallazione;
                    ripartitore.numeroDiSerie = condominio.radiatoreDefault.ripartitore.numeroDiSerie;
                    ripartitore.posizioneInstallazione = condominio.radiatoreDefault.ripartitore.posizioneInstallazione;
                    ripartitore.tipoInstallazione = condominio.radiatoreDefault.ripartitore.tipoInstallazione;
                    ripartitore.tipoRadiatoreSecondoManualeCostruttore = condominio.radiatoreDefault.ripartitore.tipoRadiatoreSecondoManualeCostruttore;
                    // Copies the underscore member directly, while the first block wrote through
                    // the altezzaPosizionamentoSuRadiatore property.
                    ripartitore._altezzaPosizionamentoSuRadiatore = condominio.radiatoreDefault.ripartitore._altezzaPosizionamentoSuRadiatore;
                    testaTermostatica.altezzaDaTerra  = condominio.radiatoreDefault.testaTermostatica.altezzaDaTerra;
                    testaTermostatica.descrizione = condominio.radiatoreDefault.testaTermostatica.descrizione;
                    testaTermostatica.distanzaDaRadiatore = condominio.radiatoreDefault.testaTermostatica.distanzaDaRadiatore;
                    testaTermostatica.marca   = condominio.radiatoreDefault.testaTermostatica.marca;
                    testaTermostatica.modello = condominio.radiatoreDefault.testaTermostatica.modello;
                    testaTermostatica.posizioneInstallazioneSondaADistanza = condominio.radiatoreDefault.testaTermostatica.posizioneInstallazioneSondaADistanza;
                    testaTermostatica.tipoMontaggioTestaTermostatica = condominio.radiatoreDefault.testaTermostatica.tipoMontaggioTestaTermostatica;
                    // Only a default with a UNI 10200 type changes this field. Otherwise whatever
                    // the first block chose stays, or null when the first block did not run.
                    if (condominio.radiatoreDefault.tipoUni10200 != null)
                    {
                        // When a type is already set, for example the metadata's most recent type,
                        // its fields are overwritten in place rather than the object being
                        // replaced.
                        if (tipoUni10200 != null)
                        {
                            tipoUni10200.capacita    = condominio.radiatoreDefault.tipoUni10200.capacita;
                            tipoUni10200.codice      = condominio.radiatoreDefault.tipoUni10200.codice;
                            tipoUni10200.descrizione = condominio.radiatoreDefault.tipoUni10200.descrizione;
                            tipoUni10200.gruppo      = condominio.radiatoreDefault.tipoUni10200.gruppo;
                            tipoUni10200.materiale   = condominio.radiatoreDefault.tipoUni10200.materiale;
                        }
                        else
                            tipoUni10200 = new TipoUni10200(condominio.radiatoreDefault.tipoUni10200.gruppo, condominio.radiatoreDefault.tipoUni10200.codice, condominio.radiatoreDefault.tipoUni10200.capacita, condominio.radiatoreDefault.tipoUni10200.descrizione, condominio.radiatoreDefault.tipoUni10200.materiale);
                        // summary is copied on both branches because the TipoUni10200 constructor
                        // call above does not take it.
                        tipoUni10200.summary = condominio.radiatoreDefault.tipoUni10200.summary;
                    }
                    valvolaMandata.descrizione.codice       = condominio.radiatoreDefault.valvolaMandata.descrizione.codice;
                    valvolaMandata.descrizione.descrizione  = condominio.radiatoreDefault.valvolaMandata.descrizione.descrizione;
                    valvolaMandata.descrizione.extraData    = condominio.radiatoreDefault.valvolaMandata.descrizione.extraData;
                    valvolaMandata.diametroAttacco = condominio.radiatoreDefault.valvolaMandata.diametroAttacco;
                    valvolaMandata.marca.codice       = condominio.radiatoreDefault.valvolaMandata.marca.codice;
                    valvolaMandata.marca.descrizione  = condominio.radiatoreDefault.valvolaMandata.marca.descrizione;
                    valvolaMandata.marca.extraData    = condominio.radiatoreDefault.valvolaMandata.marca.extraData;
                    valvolaMandata.modello.codice     = condominio.radiatoreDefault.valvolaMandata.modello.codice;
                    valvolaMandata.modello.descrizione= condominio.radiatoreDefault.valvolaMandata.modello.descrizione;
                    valvolaMandata.modello.extraData  = condominio.radiatoreDefault.valvolaMandata.modello.extraData;
                    valvolaMandata.posizione = condominio.radiatoreDefault.valvolaMandata.posizione;
                    valvolaMandata.tipologia = condominio.radiatoreDefault.valvolaMandata.tipologia;
                }
            }
            catch (FormatException e)
            {
                LogManager.AddRow("Radiatore error: " + e.Message);
            }
            // The radiator joins the apartment only after it is fully initialised. sync then saves
            // the condominium including the new entry.
            if (appartamento != null) appartamento.radiatori.Add(this);
            condominio.sync();
        }

        /// <summary>
        /// Renames a radiatore
        /// </summary>
        /// <param name="condominio">The condominio where the radiatore is</param>
        /// <param name="appartamento">The appartment where the radiatore is</param>
        /// <param name="newName">The new name</param>
        public void rename(Condominio condominio, Appartamento appartamento, string newName)
        {
            // Applies the same rules as the constructor, except that the radiator itself is
            // skipped in the duplicate check. Renaming to its current name is therefore allowed
            // and still calls sync.
            if (newName.Length == 0)
                throw new RadiatoriException("Inserire un nome per il radiatore");
            if (appartamento!=null)
            foreach (Radiatore r in appartamento.radiatori)
            {
                if (r != this && r.nome.Equals(newName))
                    throw new RadiatoriException("Esiste già un radiatore di nome \"" + newName + "\" in questo appartamento");
            }
            nome = newName;
            condominio.sync();
        }

        /// <summary>
        /// Deletes the radiatore
        /// </summary>
        /// <param name="condominio">The condominio where the radiatore is</param>
        /// <param name="appartamento">The appartment where the radiatore is</param>
        public void elimina(Condominio condominio, Appartamento appartamento)
        {
            // The radiator leaves the apartment list first. Each photo file is then deleted
            // through condominio.eliminaFoto, and the list is emptied and set to null before the
            // final sync.
            appartamento.radiatori.Remove(this);
            if (foto != null)
            {
                for (int i = 0; i < foto.Count; i++)
                {
                    condominio.eliminaFoto(foto[i]);
                }
                foto.Clear();
                foto = null;
            }
            condominio.sync();
        }

        /// <summary>
        /// Duplicates the radiatore
        /// </summary>
        /// <param name="condominio">The condominio where the radiatore is</param>
        /// <param name="appartamento">The appartment where the radiatore is</param>
        public void duplica(Condominio condominio, Appartamento appartamento)
        {
            // The copy comes from NamedObject's generic duplica, given the apartment's list. Its
            // photo list is then reset, so it ends up holding only the files copied below, or
            // none.
            Radiatore r = (Radiatore)duplica<Radiatore>(appartamento.radiatori);
            if (r.foto != null)
            {
                r.foto.Clear();
            }
            else
                r.foto = new List<string>();
            // Photos are copied only when the condominium's duplicaFotoRadiatore setting is on.
            // Each copy gets a new file name, so the two radiators never share a photo file and
            // elimina on one cannot delete the other's images.
            if (condominio.duplicaFotoRadiatore && foto != null)
            {
                using IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
                for (int i = 0; i < foto.Count; i++)
                {
                    // A name whose file no longer exists in storage is skipped, not copied.
                    if (!storage.FileExists(foto[i]))
                        continue;
                    string ext = Path.GetExtension(foto[i]);
                    //Salva tempo corrente per utilizzarlo per le foto
                    DateTime unixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
                    // The new name is the current number of milliseconds since the Unix epoch plus
                    // the original extension. If that name is taken, the number is increased by
                    // one until a free name appears. For example, with "1000.jpg" taken and
                    // "1001.jpg" free, the photo is copied to "1001.jpg".
                    long millis = (long)(DateTime.UtcNow - unixEpoch).TotalMilliseconds;
                    string s = millis.ToString() + ext;
                    while (storage.FileExists(s))
                        s = (++millis).ToString() + ext;
                    storage.CopyFile(foto[i], s);
                    r.foto.Add(s);
                }
            }
            
            // The duplicate is added only after its photos are in place, then the condominium is
            // saved.
            appartamento.radiatori.Add(r);
            condominio.sync();
        }

        /// <summary>
        /// Generates the list of possible names for a radiatore
        /// </summary>
        /// <returns>An array of possible names</returns>
        public static string[] nomiRadiatore()
        {
            // Room names offered as choices for a radiator's name. Every call returns a new array,
            // so callers may change it freely.
            return new string[]{
                "ATRIO",
                "AUTORIMESSA",
                "BAGNO",
                "BIBLIOTECA",
                "BOX",
                "CAMERA",
                "CAMERETTA",
                "CANTINA",
                "CAPANNONE",
                "CORRIDOIO",
                "CUCINA",
                "DEPOSITO",
                "DISIMPEGNO",
                "DOCCIA",
                "GARAGE",
                "GUARDAROBA",
                "HALL",
                "INGRESSO",
                "LAVANDERIA",
                "LOCALE",
                "MAGAZZINO",
                "MANSARDA",
                "MENSA",
                "OFFICINA",
                "PALESTRA",
                "PRANZO",
                "RIPOSTIGLIO",
                "SALOTTO",
                "SCALA",
                "SERVIZI",
                "SOGGIORNO",
                "SPOGLIATOIO",
                "STIRERIA",
                "STUDIO",
                "TAVERNA",
                "TINELLO",
                "UFFICIO",
                "W.C."
                };
        }
        /// <summary>
        /// Generates the list of possible diameters for tubes
        /// </summary>
        /// <returns>An array of possible diameters</returns>
        public static string[] diametriTubazione()
        {
            // The four Fe sizes followed by the five sizes used for Cu and MP, in the same order
            // as diametriTubazione(material) returns them.
            return new string[]  {
                 "3/8\"",
                 "1/2\"",
                 "3/4\"",
                 "1\"",
                 "10",
                 "12",
                 "14", 
                 "16",
                 "18"
                 };
        }
        /// <summary>
        /// Returns the diameters valid for one pipe material. The constructor takes element [0] as
        /// the starting value: "3/8\"" for Fe, "10" for Cu and MP.
        /// </summary>
        public static string[] diametriTubazione(Radiatore.MaterialiTubazione materiale)
        {
            switch (materiale)
            {
                case MaterialiTubazione.Fe:
                    return new string[]  {
                        "3/8\"",
                        "1/2\"",
                        "3/4\"",
                        "1\""
                        };
                case MaterialiTubazione.Cu:
                case MaterialiTubazione.MP:
                    return new string[]  {
                        "10",
                        "12",
                        "14", 
                        "16",
                        "18"
                        };
            }
            // Reached only for an integer cast to MaterialiTubazione that matches no declared
            // member. The constructor catches this FormatException and logs it.
            throw new FormatException();
        }

        /// <summary>
        /// Adds this radiator's photos to a shared list for export. The ec710v3 mode includes every
        /// photo. Every other mode includes only the first one, because count stays 1.
        /// </summary>
        public void addPictures(List<string> pictures, Condominio.tipoEsportazione modalitaEsportazione)
        {

            if (foto != null && foto.Count > 0)
            {
                int count = 1;
                if (modalitaEsportazione == Condominio.tipoEsportazione.ec710v3)
                {
                    count = foto.Count;
                }
                using IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
                for (int i = 0; i < count; i++)
                {
                    // A photo is skipped when its entry is null, when another radiator has already
                    // added the same name, or when the file no longer exists in isolated storage.
                    if (foto[i] != null && !pictures.Contains(foto[i]) && storage.FileExists(foto[i]))
                    {
                        pictures.Add(foto[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Same filter as the overload above, but it always includes every photo regardless of
        /// export mode.
        /// </summary>
        public void addPictures(List<string> pictures)
        {

            if (foto != null && foto.Count > 0)
            {
                using IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
                for (int i = 0; i < foto.Count; i++)
                {
                    if (foto[i] != null && !pictures.Contains(foto[i]) && storage.FileExists(foto[i]))
                    {
                        pictures.Add(foto[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Column titles in the order csvString writes the values. The bracketed prefixes mark
        /// where each group starts: radiatore, valvola, detentore, testina termostatica,
        /// ripartitore, foto, note and altro. Adding or moving a column here requires the same
        /// change in csvString.
        /// </summary>
        public static string csvHeaderString()
        {
            return
            /*Radiatore*/ " [radiatore] nome" + CSVUtils.fieldDelimiter +
            "larghezza [mm]" + CSVUtils.fieldDelimiter +
            "altezza [mm]" + CSVUtils.fieldDelimiter +
            "profondita [mm]" + CSVUtils.fieldDelimiter +
            "materiale" + CSVUtils.fieldDelimiter + 
            "tipo potenza" + CSVUtils.fieldDelimiter + 
            "marca" + CSVUtils.fieldDelimiter + 
            "serie" + CSVUtils.fieldDelimiter + 
            "modello" + CSVUtils.fieldDelimiter + 
            "tipo UNI 10200" + CSVUtils.fieldDelimiter + 
            "numero elementi" + CSVUtils.fieldDelimiter + 
            "numero colonne per elemento" + CSVUtils.fieldDelimiter + 

            /*Valvola Mandata*/ " [valvola] materiale tubazione mandata" + CSVUtils.fieldDelimiter + 
            "diametro tubazione mandata" + CSVUtils.fieldDelimiter + 
            "lunghezza tubazione mandata [mmm]" + CSVUtils.fieldDelimiter + 
            "marca valvola" + CSVUtils.fieldDelimiter + 
            "modello valvola" + CSVUtils.fieldDelimiter + 
            "descrizione valvola" + CSVUtils.fieldDelimiter + 
            "diametro attacco valvola mandata" + CSVUtils.fieldDelimiter + 
            "tipologia valvola mandata" + CSVUtils.fieldDelimiter + 
            "posizione valvola mandata" + CSVUtils.fieldDelimiter + 

            /*Ritorno tubazioni*/ "materiale tubazione ritorno" + CSVUtils.fieldDelimiter + 
            "diametro tubazione ritorno" + CSVUtils.fieldDelimiter + 
            "lunghezza tubazione ritorno [mm]" + CSVUtils.fieldDelimiter + 
            
            /*Detentore*/ " [detentore] marca detentore" + CSVUtils.fieldDelimiter + 
            "modello detentore" + CSVUtils.fieldDelimiter + 
            "descrizione detentore" + CSVUtils.fieldDelimiter + 
            "diametro attacco detentore" + CSVUtils.fieldDelimiter + 
            "tipologia detentore" + CSVUtils.fieldDelimiter + 
            "posizione detentore" + CSVUtils.fieldDelimiter + 

            /*Testa termostatica*/" [testina termostatica] tipo montaggio testina termostatica" + CSVUtils.fieldDelimiter + 
            "posizione installazione sonda a distanza" + CSVUtils.fieldDelimiter + 
            "altezza da terra [mm]" + CSVUtils.fieldDelimiter + 
            "distanza dal radiatore [mm]" + CSVUtils.fieldDelimiter + 

            /*Ripartitore*/" [ripartitore] tipo radiatore secondo manuale costruttore" + CSVUtils.fieldDelimiter + 
            "numero di serie" + CSVUtils.fieldDelimiter + 
            "tipo installazione ripartitore" + CSVUtils.fieldDelimiter + 
            "altezza di posizionamento sul radiatore [%]" + CSVUtils.fieldDelimiter + 
            "posizione installazione ripartitore con sonda a distanza" + CSVUtils.fieldDelimiter + 
            "lato installazione ripartitore con sonda a distanza" + CSVUtils.fieldDelimiter + 
            "distanza dal radiatore [mm]" + CSVUtils.fieldDelimiter + 
            "altezza da terra [mm]" + CSVUtils.fieldDelimiter + 

            /*Foto*/" [foto] foto" + CSVUtils.fieldDelimiter + 
            
            /*Note*/" [note] note" + CSVUtils.fieldDelimiter + 
            /*Già installati*/" [altro] valvola, testa termost. e detentore già installati" + CSVUtils.fieldDelimiter + 
            "Ripartitore non installabile"+ CSVUtils.fieldDelimiter + 
            "Ripartitore già presente" + CSVUtils.fieldDelimiter 
            ;
        }

        /// <summary>
        /// Writes one export row in the column order of csvHeaderString. Text and enum labels go
        /// through CSVUtils.quotedString and integers through CSVUtils.intOrEmpty. Enum values are
        /// turned into readable titles with EnumUtils.titleForItem.
        /// </summary>
        public string csvString()
        {

            StringBuilder output = new StringBuilder();
            output.Append(CSVUtils.quotedString(nome));
            output.Append(CSVUtils.fieldDelimiter);
            output.Append(CSVUtils.intOrEmpty(larghezza));
            output.Append(CSVUtils.fieldDelimiter);
            output.Append(CSVUtils.intOrEmpty(altezza));
            output.Append(CSVUtils.fieldDelimiter);
            output.Append(CSVUtils.intOrEmpty(profondita));
            output.Append(CSVUtils.fieldDelimiter);
            output.Append(CSVUtils.quotedString(materiale));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(EnumUtils.titleForItem(tipoPotenzaRadiatore)));
            output.Append(CSVUtils.fieldDelimiter);
            // Both cases write exactly four fields for the marca, serie, modello and tipo UNI
            // 10200 columns, so later columns stay aligned. With MetodoDimensionale, three empty
            // fields come first, then the UNI 10200 codice. With MetodoUNIEN4422, the three
            // descriptions come first, then an empty UNI field.
            switch (tipoPotenzaRadiatore)
            {
                // This branch reads tipoUni10200.codice, so the dimensional method relies on
                // tipoUni10200 being set.
                case TipoPotenzaRadiatore.MetodoDimensionale:
                    output.Append(CSVUtils.fieldDelimiter);
                    output.Append(CSVUtils.fieldDelimiter);
                    output.Append(CSVUtils.fieldDelimiter);
                    output.Append(CSVUtils.quotedString(tipoUni10200.codice));
                    output.Append(CSVUtils.fieldDelimiter);
                    break;
                case TipoPotenzaRadiatore.MetodoUNIEN4422:
                    output.Append(CSVUtils.quotedString(marca.descrizione));
                    output.Append(CSVUtils.fieldDelimiter);
                    output.Append(CSVUtils.quotedString(serie.descrizione));
                    output.Append(CSVUtils.fieldDelimiter);
                    output.Append(CSVUtils.quotedString(modello.descrizione));
                    output.Append(CSVUtils.fieldDelimiter);
                    output.Append(CSVUtils.fieldDelimiter);
                    break;
            }
            
            output.Append(CSVUtils.intOrEmpty(numElementi));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.intOrEmpty(numColonnePerElemento));
            output.Append(CSVUtils.fieldDelimiter);


            output.Append(CSVUtils.quotedString(EnumUtils.titleForItem(materialeTubazioneMandata)));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(diametroTubazioneMandata));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.intOrEmpty(lunghezzaTubazioneMandata));
            output.Append(CSVUtils.fieldDelimiter);

            // Only the descriptions of the valve's marca, modello and descrizione are exported.
            // Their codes and extraData are not.
            output.Append(CSVUtils.quotedString(valvolaMandata.marca.descrizione));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(valvolaMandata.modello.descrizione));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(valvolaMandata.descrizione.descrizione));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(valvolaMandata.diametroAttacco));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(EnumUtils.titleForItem(valvolaMandata.tipologia)));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(EnumUtils.titleForItem(valvolaMandata.posizione)));
            output.Append(CSVUtils.fieldDelimiter);


            output.Append(CSVUtils.quotedString(EnumUtils.titleForItem(materialeTubazioneRitorno)));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(diametroTubazioneRitorno));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.intOrEmpty(lunghezzaTubazioneRitorno));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(detentore.marca.descrizione));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(detentore.modello.descrizione));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(detentore.descrizione.descrizione));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(detentore.diametroAttacco));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(EnumUtils.titleForItem(detentore.tipologia)));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(EnumUtils.titleForItem(detentore.posizione)));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(EnumUtils.titleForItem(testaTermostatica.tipoMontaggioTestaTermostatica)));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(EnumUtils.titleForItem(testaTermostatica.posizioneInstallazioneSondaADistanza)));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.intOrEmpty(testaTermostatica.altezzaDaTerra));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.intOrEmpty(testaTermostatica.distanzaDaRadiatore));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(ripartitore.tipoRadiatoreSecondoManualeCostruttore));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(ripartitore.numeroDiSerie));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(EnumUtils.titleForItem(ripartitore.tipoInstallazione)));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.intOrEmpty(ripartitore.altezzaPosizionamentoSuRadiatore));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(EnumUtils.titleForItem(ripartitore.posizioneInstallazione)));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(EnumUtils.titleForItem(ripartitore.latoInstallazione)));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.intOrEmpty(ripartitore.distanzaDaRadiatore));
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.intOrEmpty(ripartitore.altezzaDaTerra));
            output.Append(CSVUtils.fieldDelimiter);

            // All photo names share one column, each quoted and separated by commas. A null or
            // empty list still writes the column's delimiter, so the columns after it keep their
            // positions.
            if (foto != null)
            for (int i = 0; i < foto.Count; i++)
            {
                if (i > 0)
                    output.Append(",");
                output.Append(CSVUtils.quotedString(foto[i]));
            }
            output.Append(CSVUtils.fieldDelimiter);

            output.Append(CSVUtils.quotedString(note));
            output.Append(CSVUtils.fieldDelimiter);
            // The last three columns hold the flags that JSON serialization ignores, converted to
            // text by CSVUtils.boolToStr and quoted. No delimiter follows the last one.
            output.Append(CSVUtils.quotedString(CSVUtils.boolToStr(accessoriInstallati)));
            output.Append(CSVUtils.fieldDelimiter);
            output.Append(CSVUtils.quotedString(CSVUtils.boolToStr(ripartitoreNo)));
            output.Append(CSVUtils.fieldDelimiter);
            output.Append(CSVUtils.quotedString(CSVUtils.boolToStr(ripartitorePresente)));

            return output.ToString();
        }
    }
}
