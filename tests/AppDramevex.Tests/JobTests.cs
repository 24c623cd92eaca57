/*
 * Drives the app end to end through PhoneHost with the same Tap, Type and Back calls its command
 * loop uses. Each test then checks the current page's named fields, the Alerts the host collected
 * and the view it reports as focused. xUnit builds a new JobTests for every test, so each test
 * gets its own host and a newly created App, with the culture set first. Fill taps an Entry so it
 * takes focus and then types into it. OpenDorsal does the same on the main page before tapping
 * Dorsal.
 */
using System.Globalization;
using System.IO;
using AppDramevex.Host;
using Xamarin.Forms;
using Xunit;

// Xamarin.Forms keeps global state (Device, DependencyService, MessagingCenter, Application.Current).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppDramevex.Tests
{
    /// <summary>The app's jobs, driven through the phone stand-in as a user drives them.</summary>
    public class JobTests
    {
        readonly StringWriter screen = new StringWriter();
        readonly PhoneHost host;

        public JobTests()
        {
            // Reset in every constructor before the app starts, so the dotted texts the tests
            // expect hold and the comma culture one test sets doesn't carry into the next.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            host = new PhoneHost(screen);
        }

        /// <summary>
        /// Searches whichever page is on top at the moment of the call, so it must come after the
        /// navigation it depends on.
        /// </summary>
        Entry Field(string name) => host.CurrentPage.FindByName<Entry>(name);

        void OpenCalculadora() => host.Tap("Calculadora");

        /// <summary>
        /// Tapping the Entry makes the host move focus to it, which also lets the field left behind
        /// run its leave handling before any key arrives.
        /// </summary>
        void Fill(string name, string text)
        {
            host.Tap(name);
            host.Type(text);
        }

        [Fact]
        public void StartShowsMainPageWithItsCalculadoraButton()
        {
            host.PrintScreen();

            Assert.IsType<MainPage>(host.CurrentPage);
            Assert.Contains("== Empresa Ejemplo S.L. ==", screen.ToString());
            Assert.Contains("[Calculadora]", screen.ToString());
        }

        [Fact]
        public void CalculadoraOpensPage2AndBackReturns()
        {
            OpenCalculadora();
            Assert.IsType<Page2>(host.CurrentPage);
            Assert.Equal("Calculadora", host.CurrentPage.Title);

            host.Back();
            Assert.IsType<MainPage>(host.CurrentPage);
        }

        Label OpenDorsal(string bib)
        {
            host.Tap("txtDorsal");
            host.Type(bib);
            host.Tap("Dorsal");
            return host.CurrentPage.FindByName<Label>("DorsalPag1");
        }

        [Fact]
        public void DorsalOpensTheBibAndBackReturns()
        {
            var bib = OpenDorsal("7");
            Assert.IsType<Page1>(host.CurrentPage);
            Assert.Equal("Dorsal", host.CurrentPage.Title);
            Assert.Equal("7", bib.Text);
            Assert.Equal(47, bib.TranslationX);

            host.Back();
            Assert.IsType<MainPage>(host.CurrentPage);
        }

        /// <summary>
        /// With the one-digit case above (47), the offset follows the bib's length: 45 for empty
        /// and for four digits, 40 for two, 33 for three.
        /// </summary>
        [Theory]
        [InlineData("", 45)]
        [InlineData("12", 40)]
        [InlineData("123", 33)]
        [InlineData("1234", 45)]
        public void BibIsPlacedByItsLength(string number, double translationX)
        {
            var bib = OpenDorsal(number);
            Assert.Equal(number, bib.Text);
            Assert.Equal(translationX, bib.TranslationX);
        }

        [Fact]
        public void TimeIsExpandedAndFocusMovesOn()
        {
            OpenCalculadora();
            Fill("Salida", "093000");

            Assert.Equal("09:30:00", Field("Salida").Text);
            Assert.Same(Field("Llegada"), host.Focused);
        }

        [Fact]
        public void EmptyTimeBecomesMidnightWhenLeft()
        {
            OpenCalculadora();
            host.Tap("Salida");
            host.Tap("Llegada");

            Assert.Equal("00:00:00", Field("Salida").Text);
            Assert.Empty(host.Alerts);
        }

        [Theory]
        [InlineData("0930")]
        [InlineData("09:75:00")]
        [InlineData("25:00:00")]
        public void WrongTimeShowsAlertAndTakesFocusBack(string time)
        {
            OpenCalculadora();
            Fill("Salida", time);
            // Leaving the field is what checks it: too few digits, minute 75 and hour 25 each give
            // the same alert, and focus goes back to Salida.
            host.Tap("Llegada");

            Assert.Equal(new[] { "Revise datos introducidos" }, host.Alerts);
            Assert.Same(Field("Salida"), host.Focused);
        }

        [Fact]
        public void DistanceIsFormattedAndFocusMovesOn()
        {
            OpenCalculadora();
            Fill("Distancia", "40,00");

            // The typed comma is read as the decimal mark, and the text is rewritten with the
            // invariant culture's dot and three decimals.
            Assert.Equal("40.000", Field("Distancia").Text);
            Assert.Same(Field("Velocidad"), host.Focused);
        }

        [Fact]
        public void SpeedThatIsNoNumberShowsAlertAndTakesFocusBack()
        {
            OpenCalculadora();
            Fill("Velocidad", "abc");
            host.Tap("Salida");

            Assert.Equal(new[] { "Revise datos introducidos" }, host.Alerts);
            Assert.Same(Field("Velocidad"), host.Focused);
        }

        /// <summary>
        /// Each row leaves one field to work out: 09:30 to 11:30 is 2 h, so 40 / 2 gives 20.000 and
        /// 20 × 2 gives 40.000; the last row fills all four with Salida after Llegada and still
        /// gets Llegada as 12:00 + 40 / 20 h = 14:00, without an alert.
        /// </summary>
        [Theory]
        [InlineData("093000", "113000", "40", "", "Velocidad", "20.000")]
        [InlineData("093000", "113000", "", "20", "Distancia", "40.000")]
        [InlineData("093000", "", "40", "20", "Llegada", "11:30:00")]
        [InlineData("", "113000", "40", "20", "Salida", "09:30:00")]
        [InlineData("120000", "100000", "40", "20", "Llegada", "14:00:00")]
        public void CalculaFillsTheMissingField(string salida, string llegada, string distancia, string velocidad, string field, string expected)
        {
            OpenCalculadora();
            if (salida != "") { Fill("Salida", salida); }
            if (llegada != "") { Fill("Llegada", llegada); }
            if (distancia != "") { Fill("Distancia", distancia); }
            if (velocidad != "") { Fill("Velocidad", velocidad); }
            host.Tap("Calcula");

            Assert.Equal(expected, Field(field).Text);
            Assert.Empty(host.Alerts);
        }

        [Fact]
        public void CalculaWithNothingToWorkOutChangesNoTime()
        {
            OpenCalculadora();
            Fill("Salida", "093000");
            Fill("Llegada", "113000");
            host.Tap("Calcula");

            Assert.Equal("09:30:00", Field("Salida").Text);
            Assert.Equal("11:30:00", Field("Llegada").Text);
            // Empty distance and speed are written back as 0 when only the two times are known.
            Assert.Equal("0", Field("Distancia").Text);
            Assert.Equal("0", Field("Velocidad").Text);
        }

        [Fact]
        public void CalculaWithStartAfterArrivalShowsItsMessageAndWorksOutNothing()
        {
            OpenCalculadora();
            Fill("Salida", "120000");
            Fill("Llegada", "100000");
            Fill("Distancia", "40");
            host.Tap("Calcula");

            // With no speed given, times out of order give their own message, speed keeps its 0
            // and focus returns to Salida; the theory's last row, which has a speed, gets no
            // alert.
            Assert.Equal(new[] { "La hora de Salida no puede ser superior a la de Llegada" }, host.Alerts);
            Assert.Equal("0", Field("Velocidad").Text);
            Assert.Same(Field("Salida"), host.Focused);
        }

        [Theory]
        [InlineData("09:30")]
        [InlineData("09:75:00")]
        [InlineData("25:00:00")]
        public void CalculaWithWrongTimeStillFocusedShowsTheGeneralMessage(string time)
        {
            OpenCalculadora();
            Fill("Salida", time);
            // Tapping Calcula moves no focus in the host, so Salida is never left and Calcula
            // itself meets the raw text, giving the general message and leaving the text as typed.
            host.Tap("Calcula");

            Assert.Equal(new[] { "Revise datos introducidos" }, host.Alerts);
            Assert.Equal(time, Field("Salida").Text);
        }

        [Fact]
        public void CalculaReadsTheCommaOfASpeedStillFocused()
        {
            OpenCalculadora();
            Fill("Salida", "090000");
            Fill("Distancia", "40,00");
            // Velocidad took focus once Distancia was filled, so these keys go there and stay
            // unformatted when Calcula reads them: 40 / 12.5 = 3.2 h, and 3 h 12 min after 09:00
            // is 12:12:00.
            host.Type("12,5");
            host.Tap("Calcula");

            Assert.Equal("12:12:00", Field("Llegada").Text);
        }

        [Fact]
        public void CalculaReadsDecimalCommasInACommaCulture()
        {
            CultureInfo.CurrentCulture = new CultureInfo("es-ES");
            OpenCalculadora();
            Fill("Salida", "090000");
            Fill("Distancia", "40,00");
            host.Type("12,5");
            // Leaving Velocidad formats it with the culture's comma before Calcula runs.
            host.Tap("Salida");
            host.Tap("Calcula");

            Assert.Equal(new[] { "40,000", "12,500", "12:12:00" }, new[] { Field("Distancia").Text, Field("Velocidad").Text, Field("Llegada").Text });
        }

        void FillAllAndFocusSalida()
        {
            OpenCalculadora();
            Fill("Salida", "093000");
            Fill("Llegada", "113000");
            Fill("Distancia", "40,00");
            Fill("Velocidad", "20");
            // Ending on Salida means Velocidad has been left, and so checked, before any goma is
            // tapped.
            host.Tap("Salida");
        }

        [Fact]
        public void GomaEmptiesAllFields()
        {
            FillAllAndFocusSalida();
            host.Tap("goma");

            Assert.All(new[] { "Salida", "Llegada", "Distancia", "Velocidad" }, name => Assert.Equal("", Field(name).Text));
        }

        [Fact]
        public void EachSmallGomaEmptiesOnlyItsOwnField()
        {
            FillAllAndFocusSalida();
            // Clearing runs from the last field back to the first, checking after each tap that
            // the fields before it keep their values.
            host.Tap("gomaVelocidad");
            Assert.Equal(new[] { "09:30:00", "11:30:00", "40.000", "" }, new[] { Field("Salida").Text, Field("Llegada").Text, Field("Distancia").Text, Field("Velocidad").Text });
            host.Tap("gomaDistancia");
            Assert.Equal(new[] { "09:30:00", "11:30:00", "" }, new[] { Field("Salida").Text, Field("Llegada").Text, Field("Distancia").Text });
            host.Tap("gomaLlegada");
            Assert.Equal(new[] { "09:30:00", "" }, new[] { Field("Salida").Text, Field("Llegada").Text });
            host.Tap("gomaSalida");
            Assert.Equal("", Field("Salida").Text);
        }
    }
}
