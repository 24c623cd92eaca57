/*
 * Shows the given dorsal value in a page label and shifts the label to the right, further for
 * shorter values.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDramevex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page1 : ContentPage
    {
        public Page1(string dorsal)
        {
            InitializeComponent();
            DorsalPag1.Text = dorsal;
            // Each extra character shifts the label 7 units left (1 gives 47, 3 gives 33); empty
            // or longer values keep the offset set elsewhere.
            switch (dorsal.Length)
            {
                case 1:
                    DorsalPag1.TranslationX = 47;
                    break;
                case 2:
                    DorsalPag1.TranslationX = 40;
                    break;
                case 3:
                    DorsalPag1.TranslationX = 33;
                    break;
                default:
                    break;
            }
        }
    }
}
