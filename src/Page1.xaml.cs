namespace AppDramevex {
    
    
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Page1 : global::Xamarin.Forms.ContentPage {
        
        public Page1(string n) {
            this.InitializeComponent();
            // InitializeComponent must run first: it creates the DorsalPag1 label from the XAML,
            // so setting its text before this call would fail.
            DorsalPag1.Text = n;
            // A null bib throws here. Lengths 1 to 3 move left by 7 per character; four or more
            // keep the XAML offset of 45.
            switch (n.Length)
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
