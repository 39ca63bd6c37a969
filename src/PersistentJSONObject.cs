using System;
using System.IO;
using System.IO.IsolatedStorage;
using Newtonsoft.Json;

namespace Radiatori
{
    public abstract class PersistentJSONObject : NamedObject
    {
        // il file conserva anche le proprietà [JsonIgnore]; lo stato dell'oggetto (non pubblico) resta fuori
        static JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new IgnoreJsonAttributesResolver(),
            Error = (sender, args) => args.ErrorContext.Handled = true
        };

        protected bool renameOnFileSystem;
        protected bool syncOnChangeNome;
        /// <summary>
        /// True only while the constructor runs, so the nome setter neither renames the file nor
        /// syncs while the object is being filled.
        /// </summary>
        bool loading;

        public DateTime syncDate { get; set; }

        public string fileName
        {
            get { return nome + ".json"; }
        }

        protected PersistentJSONObject(string nome) : this(nome, true, true)
        {
        }

        protected PersistentJSONObject(string nome, bool renameOnFileSystem, bool syncOnChangeNome)
        {
            this.renameOnFileSystem = renameOnFileSystem;
            this.syncOnChangeNome = syncOnChangeNome;
            loading = true;
            IsolatedStorageFile storage = IsolatedStorageFile.GetUserStoreForApplication();
            if (storage.FileExists(nome + ".json"))
            {
                using (StreamReader reader = new StreamReader(storage.OpenFile(nome + ".json", FileMode.Open, FileAccess.Read)))
                {
                    JsonConvert.PopulateObject(reader.ReadToEnd(), this, settings);
                }
            }
            // Assigned after populating, so the constructor argument wins over any nome stored in
            // the file; loading is still true here.
            this.nome = nome;
            loading = false;
        }

        public override string nome
        {
            get
            {
                return base.nome;
            }
            set
            {
                // Taken before base.nome changes because fileName is derived from nome: renaming
                // "A" to "B" moves "A.json" to "B.json".
                string oldFileName = fileName;
                base.nome = value;
                if (loading)
                {
                    return;
                }
                if (renameOnFileSystem && oldFileName != fileName)
                {
                    IsolatedStorageFile.GetUserStoreForApplication().MoveFile(oldFileName, fileName);
                }
                if (syncOnChangeNome)
                {
                    sync();
                }
            }
        }

        public void sync()
        {
            // Stamped before writing so the saved file carries it; FileMode.Create replaces the
            // whole previous content.
            syncDate = DateTime.Now;
            using (StreamWriter writer = new StreamWriter(IsolatedStorageFile.GetUserStoreForApplication().OpenFile(fileName, FileMode.Create, FileAccess.Write)))
            {
                writer.Write(JsonConvert.SerializeObject(this, Formatting.Indented, settings));
            }
            OnPropertyChanged("syncDate");
        }
    }
}
