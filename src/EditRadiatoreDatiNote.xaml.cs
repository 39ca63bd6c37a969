/*
 * Notes page for a radiator: it keeps the three objects for XAML binding, and every text change in
 * noteEntry calls condominio.sync, so edits are saved as the user types.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Radiatori
{
    public partial class EditRadiatoreDatiNote : PrevNextContentPage
    {
        public Radiatore radiatore { get; set; }
        public Condominio condominio { get; set; }
        public Appartamento appartamento { get; set; }

        public EditRadiatoreDatiNote(Condominio condominio, Appartamento appartamento, Radiatore radiatore)
        {
            this.condominio = condominio;
            this.appartamento = appartamento;
            this.radiatore = radiatore;

            Icon = "tb_icon_note.png";

            InitializeComponent();

            BindingContext = this;

             // Subscribed after InitializeComponent, because noteEntry only exists from then on.
             noteEntry.TextChanged += DatiRadiatoreChanged;
        }

        private void DatiRadiatoreChanged(object sender, TextChangedEventArgs e)
        {
            condominio.sync();
        }
    }
}
