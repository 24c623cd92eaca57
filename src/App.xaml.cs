/*
 * Starts the app by loading its XAML and setting a main page inside a navigation stack; the start,
 * sleep and resume hooks are empty.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDramevex
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // The NavigationPage lets pages be pushed onto its stack and shows each page's Title
            // in its bar.
            MainPage = new NavigationPage(new MainPage
            {
                Title = "Empresa Ejemplo S.L."
            });//creamos el navegador

            var etiqueta = new Label();
            etiqueta.AnchorX = 10;
            etiqueta.Text = "Pueba de label";
        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
