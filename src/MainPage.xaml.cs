using System.ComponentModel;
using Xamarin.Forms;

namespace AppDramevex
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            BackgroundColor = Color.Gainsboro;//Fondo del contenedor principal

            InitializeComponent();

            // btnToPage2 exists only after InitializeComponent has run, so subscribing before it
            // would throw a NullReferenceException.
            btnToPage2.Clicked += (sender, e) =>
            {
                // Not awaited, so the handler returns before the transition ends. Each click
                // pushes a new Page2 onto the stack.
                Navigation.PushAsync(new Page2
                {
                    Title = "Calculadora" //Aplicar títulos en cada página para navegar por páginas
                }); //Cambia el texto de la siguiente vista
            };
            btnToPage1.Clicked += (sender, e) =>
            {
                // Page1 throws on a null bib, so an empty entry opens an empty one.
                Navigation.PushAsync(new Page1(txtDorsal.Text ?? "")
                {
                    Title = "Dorsal"
                });
            };
        }
    }
}
