using Xamarin.Forms;

namespace Radiatori
{
    /// <summary>
    /// Root application object. It builds the navigation stack with the condominio list as the
    /// first page.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// Static so that any page can push onto the stack. It is replaced each time App is
        /// constructed.
        /// </summary>
        public static NavigationPage navigationPage;

        public App()
        {
            navigationPage = new NavigationPage(new ListaCondomini());
            MainPage = navigationPage;
        }
    }
}
