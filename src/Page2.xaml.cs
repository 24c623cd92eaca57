/*
 * Works out one of a trip's start time, arrival time, distance in kilometres and speed in km/h
 * from the others, using four entry boxes. Typing in a box can move focus on to the next one.
 * Leaving a box fills an empty value and normalises or checks it, and a bad value shows an alert
 * and puts focus back. The calculate button runs Calcula, which checks all four values again,
 * picks a case from which values are non-zero and writes the result into the missing box. The
 * shared field c_Err chooses which alert text MensajeError shows.
 */
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AppDramevex
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Page2 : ContentPage
    {
        /// <summary>
        /// Chooses the alert text in MensajeError: 0 gives the generic "check data" message and 1
        /// gives the start-after-arrival message. Each error path sets it just before calling
        /// MensajeError.
        /// </summary>
        public int c_Err;
        public Page2()
        {
            InitializeComponent();

            BackgroundColor = Color.Gainsboro;
            // Each eraser button empties only its own box. The all-fields eraser, goma, is wired
            // below.
            gomaSalida.Clicked += (sender, e) => {
                Salida.Text = "";
            };
            gomaLlegada.Clicked += (sender, e) => {
                Llegada.Text = "";
            };
            gomaDistancia.Clicked += (sender, e) => {
                Distancia.Text = "";
            };
            gomaVelocidad.Clicked += (sender, e) => {
                Velocidad.Text = "";
            };
            btnCalcula.Clicked += (sender, e) => {
                Calcula();
            };

            Reset();
            goma.Clicked += (sender, e) => {
                Reset();
                Salida.Focus();
            };


            // Selecting on focus lets new typing replace the old value instead of adding to it.
            Salida.Focused += (sender, e) => {
                Salida.SelectionLength = 14;
            };
            Llegada.Focused += (sender, e) => {
                Llegada.SelectionLength = 14;
            };
            Distancia.Focused += (sender, e) => {
                Distancia.SelectionLength = 10;
            };
            Velocidad.Focused += (sender, e) => {
                Velocidad.SelectionLength = 10;
            };
            // Six characters with no colon are treated as raw hhmmss digits, so focus moves on.
            // That fires Unfocused, which inserts the colons.
            Salida.TextChanged += (sender, e) => {
                if (Salida.Text.Length == 6 && !Salida.Text.Contains(":")) { Llegada.Focus(); }
            };
            Llegada.TextChanged += (sender, e) => {
                if (Llegada.Text.Length == 6 && !Llegada.Text.Contains(":")) { Distancia.Focus(); }
            };
            // Distance moves on at five characters only if they include a decimal separator, e.g.
            // "12,50". The speed box does the same and wraps back to Salida.
            Distancia.TextChanged += (sender, e) => {
                if (Distancia.Text.Length == 5)
                {
                    if (Distancia.Text.Contains(",") || Distancia.Text.Contains("."))
                    {
                        Velocidad.Focus();
                    }
                }
            };
            Velocidad.TextChanged += (sender, e) => {
                if (Velocidad.Text.Length == 5)
                {
                    if (Velocidad.Text.Contains(",") || Velocidad.Text.Contains("."))
                    {
                        Salida.Focus();
                    }
                }
            };

            Salida.Unfocused += (sender, e) => {
                try
                {
                    if (Salida.Text.Length == 0)
                    { Salida.Text = "00:00:00"; }

                    // Turns raw digits into clock form, e.g. "073015" becomes "07:30:15".
                    if (Salida.Text.Length == 6)
                    { Salida.Text = Salida.Text.Substring(0, 2) + ":" + Salida.Text.Substring(2, 2) + ":" + Salida.Text.Substring(4, 2); }

                    // Text shorter than six characters makes Substring throw, e.g. "12:3". The
                    // catch below handles that as the same error.
                    if (Salida.Text.Substring(2, 1) != ":" || Salida.Text.Substring(5, 1) != ":")
                    {
                        c_Err = 0;
                        MensajeError();
                        Salida.Focus();
                    }
                    else
                    {
                        // The parsed value is thrown away. The call only checks ranges, e.g.
                        // "25:00:00" throws and lands in the catch.
                        TimeSpan.ParseExact(Salida.Text, @"hh\:mm\:ss", CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                    c_Err = 0;
                    MensajeError();
                    Salida.Focus();
                }
            };
            Llegada.Unfocused += (sender, e) => {
                try
                {
                    if (Llegada.Text.Length == 0)
                    { Llegada.Text = "00:00:00"; }

                    if (Llegada.Text.Length == 6)
                    { Llegada.Text = Llegada.Text.Substring(0, 2) + ":" + Llegada.Text.Substring(2, 2) + ":" + Llegada.Text.Substring(4, 2); }

                    if (Llegada.Text.Substring(2, 1) != ":" || Llegada.Text.Substring(5, 1) != ":")
                    {
                        c_Err = 0;
                        MensajeError();
                        Llegada.Focus();
                    }
                    else
                    {
                        TimeSpan.ParseExact(Llegada.Text, @"hh\:mm\:ss", CultureInfo.InvariantCulture);
                    }
                }
                catch
                {
                    c_Err = 0;
                    MensajeError();
                    Llegada.Focus();
                }
            };
            Distancia.Unfocused += (sender, e) => {

                try
                {
                    if (Distancia.Text.Length == 0)
                    { Distancia.Text = "0,000"; }

                    // Both comma and dot are accepted: "12,5" becomes "12.5" and parses to 12.5.
                    // The rewrite gives "12.500", with the current culture's separator.
                    var km = Convert.ToDouble(Distancia.Text.Replace(",","."), CultureInfo.InvariantCulture);
                    Distancia.Text = km.ToString("0.000");
                }
                catch
                {
                    c_Err = 0;
                    MensajeError();
                    Distancia.Focus();
                }
            };
            Velocidad.Unfocused += (sender, e) => {

                try
                {
                    if (Velocidad.Text.Length == 0)
                    { Velocidad.Text = "0,000"; }

                    var kmh = Convert.ToDouble(Velocidad.Text.Replace(",","."), CultureInfo.InvariantCulture);
                    Velocidad.Text = kmh.ToString("0.000");
                }
                catch
                {
                    c_Err = 0;
                    MensajeError();
                    Velocidad.Focus();
                }

            };

        }

        /// <summary>
        /// Callers don't wait for the alert to close, because this method is async void. Their
        /// Focus and return calls run while it is still showing. Any c_Err value other than 0 or 1
        /// shows nothing.
        /// </summary>
        private async void MensajeError()
        {
            switch (c_Err)
            {
                case 0:
                    await DisplayAlert("Hípica Ejemplo S.L.", "Revise datos introducidos", "OK");
                    break;
                case 1:
                    await DisplayAlert("Hípica Ejemplo S.L.", "La hora de Salida no puede ser superior a la de Llegada", "OK");
                    break;
            }
        }

        void Reset()
        {
            Salida.Text = string.Empty;
            Llegada.Text = string.Empty;
            Distancia.Text = string.Empty;
            Velocidad.Text = string.Empty;
            Salida.Focus();
        }

        void Calcula()
        {
            // Empty boxes get zero defaults so the checks below have text to work on. Distance and
            // speed get "0" here, not "0,000".
            if (Salida.Text.Length == 0)
            { Salida.Text = "00:00:00"; }


            if (Llegada.Text.Length == 0)
            { Llegada.Text = "00:00:00"; }

            if (Distancia.Text.Length == 0)
            { Distancia.Text = "0"; }

            if (Velocidad.Text.Length == 0)
            { Velocidad.Text = "0"; }

            // Reset so that every early error below shows the generic message.
            c_Err = 0;
            int ind = 0;
            TimeSpan s, l;
            TimeSpan t = TimeSpan.Zero;
            double d, v;
            try
            {
                if (Salida.Text.Substring(2, 1) != ":" || Salida.Text.Substring(5, 1) != ":")
                {
                    MensajeError();
                    Salida.Focus();
                    return;
                }

                if (Llegada.Text.Substring(2, 1) != ":" || Llegada.Text.Substring(5, 1) != ":")
                {
                    MensajeError();
                    Llegada.Focus();
                    return;
                }

                // ParseExact throws on out-of-range parts. That exception and any conversion
                // failure all end in the generic alert.
                s = TimeSpan.ParseExact(Salida.Text, @"hh\:mm\:ss", CultureInfo.InvariantCulture);
                l = TimeSpan.ParseExact(Llegada.Text, @"hh\:mm\:ss", CultureInfo.InvariantCulture);
                d = Convert.ToDouble(Distancia.Text.Replace(",", "."), CultureInfo.InvariantCulture);
                v = Convert.ToDouble(Velocidad.Text.Replace(",", "."), CultureInfo.InvariantCulture);
            }
            catch
            {
                MensajeError();
                return;
            }


            // When all four values are set, arrival is cleared so that case 3 recomputes it from
            // start, distance and speed. Since l is then zero, the order check below is also
            // skipped.
            if (s > TimeSpan.Zero && l > TimeSpan.Zero && d > 0 && v > 0)
            { l = TimeSpan.Zero; }

            // An arrival earlier than the start is an error: nothing is worked out.
            if (l > TimeSpan.Zero && s > l)
            {
                c_Err = 1;
                MensajeError();
                Salida.Focus();
                return;
            }

            // t is negative when only the start is set. Cases 1 and 2 need t > 0, so they then do
            // nothing.
            t = l - s;

            // Later matches override earlier ones. For example, d > 0, v > 0 and s zero with l > 0
            // ends as 4, not 3. If ind stays 0, nothing is computed.
            if (d > 0 && v == 0 && t > TimeSpan.Zero) { ind = 1; }
            if (d == 0 && v > 0 && t > TimeSpan.Zero) { ind = 2; }
            if (d > 0 && v > 0) { ind = 3; }
            if (s == TimeSpan.Zero && l > TimeSpan.Zero && d > 0 && v > 0) { ind = 4; }

            switch (ind)
            {
                case 1:
                    //calcula v
                    var hD = t.Hours + t.Minutes / 60.0 + t.Seconds / 3600.0;
                    // Speed is distance over elapsed hours. For example, t = 01:30:00 gives hD =
                    // 1.5, so d = 12 gives 8.000 km/h.
                    v = d / hD;
                    Velocidad.Text = v.ToString("0.000");
                    break;

                case 2:
                    //calcula d
                    var hV = t.Hours + t.Minutes / 60.0 + t.Seconds / 3600.0;
                    // Distance is speed times elapsed hours. For example, v = 10 and t = 00:45:00
                    // give 0.75 h and 7.500 km.
                    d = v * hV;
                    Distancia.Text = d.ToString("0.000");
                    break;

                case 3:
                    //calcula l
                    var vms = v * 5 / 18;
                    // v * 5 / 18 converts km/h to m/s. For example, 20 km/h is about 5.556 m/s, so
                    // 10 km takes 10000 / 5.556 = 1800 s, and a start of 10:00:00 gives 10:30:00.
                    var time = TimeSpan.FromSeconds((d * 1000) / vms);
                    time = time + s;
                    // The hh format shows only the hours part, so a sum past 24 hours loses its
                    // days.
                    Llegada.Text = time.ToString(@"hh\:mm\:ss");
                    break;

                case 4:
                    //calcula s
                    var vms2 = v * 5 / 18;
                    // The travel time is found the same way as in case 3, and the arrival is then
                    // subtracted from it to give the value written to Salida.
                    var time2 = TimeSpan.FromSeconds((d * 1000) / vms2);
                    time2 = time2 - l;
                    Salida.Text = time2.ToString(@"hh\:mm\:ss");
                    break;
            }

        }
    }
}
