/*
 * Modal list of radiator types bound to a TipoUni10200ViewModel; a tap passes the type to the
 * ListaTipiRadiatoreResult given at construction and then closes the modal, while cancel closes it
 * without a result.
 */
using Xamarin.Forms;

namespace Radiatori
{
    public partial class ListaTipiRadiatore : MyContentPage
    {
        public ListaTipiRadiatore(ListaTipiRadiatoreResult editRadiatore)
        {
            this.editRadiatore = editRadiatore;
            InitializeComponent();

            BindingContext = new TipoUni10200ViewModel();

            cancelToolbarItem.Command = new Command(() => AnnullaButtonClicked());
        }


        public ListaTipiRadiatoreResult editRadiatore { get; set; }


        void AnnullaButtonClicked()
        {
            Navigation.PopModalAsync();
        }

        public void OnItemSelected(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            TipoUni10200 obj = (TipoUni10200)e.Item;

            editRadiatore.setTipoRadiatoreResult(obj);

            Navigation.PopModalAsync();
        }
    }
}
